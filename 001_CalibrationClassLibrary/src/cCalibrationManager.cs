/*
 * Runs one calibration of the selected calibration point and grades the result. runCalibration
 * starts calibrate on a thread-pool task, guarded by an Interlocked flag. calibrate chooses the
 * reference sources that fit the point and configures the target instrument and those sources. It
 * then switches output on, waits for stable output, and gets a reading, either typed in during a
 * pause or polled from the target. Finally it grades the reading against the tolerance band and
 * switches output off. The volatile aborted and releasedPaused flags let other threads steer the
 * worker loops. The remaining members read and format data from the calibrationPoint array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// Keeps a single observer and user number. notifyObserver hands the user number back to that
    /// observer with every notice.
    /// </summary>
    public class cCalibrationManager : iLibrarySubject
    {
        /**
        * @~Japanese
        * @brief　正常終了を表す数値
        * @details　callback関数の戻り値に使用する。
        */
        /**
        * @~English
        * @brief　return value means success
        * @details　use for callback function.
        */
        internal const int NO_ERROR = 0;

        /// <summary>
        /// waitOutputStable returns this when output has not settled after 10000 ms of polling.
        /// </summary>
        internal const int TIMEOUT_ERROR = -13; // 時間切れ

        internal const int NOT_SUPPORTED = -14;

        /// <summary>
        /// runCalibration returns this when Task.Run gives back no task.
        /// </summary>
        internal const int INTERNAL_ERROR = -15; // カリブレータ内部の環境異常

        internal const int OUT_OF_INDEX = -40; // 指定された要素が存在しない

        internal const int NOT_EXECUTION = -1026; // 実行中でない

        /// <summary>
        /// The worker task stores this in calibrationReturnValue when another run holds the
        /// calibrating flag. calibrate returns it when the state is not IDLE.
        /// </summary>
        internal const int ALREADY_EXECUTION = -1027; // 既に実行中

        /// <summary>
        /// abort returns this while an earlier abort is still set and has not been handled.
        /// </summary>
        internal const int ALREADY_ABORTED = -1028; // すでにaborted

        /// <summary>
        /// Each poll point that finds aborted set clears the flag and returns this code. An abort
        /// is therefore reported only once.
        /// </summary>
        internal const int ABORT_PROCESSING = -19; // abort processing

        /// <summary>
        /// waitOutputStable and waitSampleUpdating return this when any reference reports a voltage
        /// trip.
        /// </summary>
        internal const int VOLTAGE_TRIPPED = -1063; // 電圧トリップ

        /// <summary>
        /// Returned like VOLTAGE_TRIPPED, but for a current trip. When both trips are reported in
        /// the same poll, the voltage trip is checked first and wins.
        /// </summary>
        internal const int CURRENT_TRIPPED = -1064; // 電流トリップ

        /// <summary>
        /// checkCorrectedConfig and both wait loops return this when any reference reports the flag
        /// it sets for isNotCorrectedConfig.
        /// </summary>
        internal const int NOT_CORRECTED_CONFIG = -1155; // 補正機能の状態

        /// <summary>
        /// calibrate returns this when selectReference yields no instrument for the current point.
        /// </summary>
        internal const int NO_REFERENCE = -1156; // 校正器が見つからない

        /// <summary>
        /// calibrate returns this when the target manager has no target instrument.
        /// </summary>
        internal const int NO_TARGET = -1157; // 校正対象器が見つからない

        private readonly Dictionary<cCalibrationPoint.eAcDc, cReferenceInstrument.eAcDc> POINT_AC_DC_2_REFERENCE_AC_DC_TABLE =
            new Dictionary<cCalibrationPoint.eAcDc, cReferenceInstrument.eAcDc>()
            {
                { cCalibrationPoint.eAcDc.AC, cReferenceInstrument.eAcDc.AC },
                { cCalibrationPoint.eAcDc.DC, cReferenceInstrument.eAcDc.DC },
            };

        /// <summary>
        /// sendReferenceSetting uses this to pick the reference wiring for every function other
        /// than V and A. The T and S variants of a function share one wiring.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, cReferenceInstrument.eWiringType> POINT_FUNCTION_2_REFERENCE_WIRING_TABLE =
            new Dictionary<cCalibrationPoint.eFunction, cReferenceInstrument.eWiringType>()
            {
                { cCalibrationPoint.eFunction.V, cReferenceInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.A, cReferenceInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.P1W2, cReferenceInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.P1W3T, cReferenceInstrument.eWiringType.P1W3 },
                { cCalibrationPoint.eFunction.P1W3S, cReferenceInstrument.eWiringType.P1W3 },
                { cCalibrationPoint.eFunction.P3W3T, cReferenceInstrument.eWiringType.P3W3 },
                { cCalibrationPoint.eFunction.P3W3S, cReferenceInstrument.eWiringType.P3W3 },
                { cCalibrationPoint.eFunction.P3W4, cReferenceInstrument.eWiringType.P3W4 },
            };


        /// <summary>
        /// sendReferenceSetting passes this to selectOutput together with the wiring. The T
        /// variants map to 1 and every other function maps to 2.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, int> POINT_FUNCTION_2_PRIORITY_INDEX_TABLE =
            new Dictionary<cCalibrationPoint.eFunction, int>()
            {
                { cCalibrationPoint.eFunction.V, 2 },
                { cCalibrationPoint.eFunction.A, 2 },
                { cCalibrationPoint.eFunction.P1W2, 2 },
                { cCalibrationPoint.eFunction.P1W3T, 1 },
                { cCalibrationPoint.eFunction.P1W3S, 2 },
                { cCalibrationPoint.eFunction.P3W3T, 1 },
                { cCalibrationPoint.eFunction.P3W3S, 2 },
                { cCalibrationPoint.eFunction.P3W4, 2 },
            };


        /// <summary>
        /// sendTargetSetting uses this for the target wiring. Its result also decides whether a
        /// sigma measurement can be selected.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, cTargetInstrument.eWiringType> POINT_FUNCTION_2_TARGET_WIRING_TABLE =
            new Dictionary<cCalibrationPoint.eFunction, cTargetInstrument.eWiringType>()
            {
                { cCalibrationPoint.eFunction.V, cTargetInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.A, cTargetInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.P1W2, cTargetInstrument.eWiringType.P1W2 },
                { cCalibrationPoint.eFunction.P1W3T, cTargetInstrument.eWiringType.P1W3 },
                { cCalibrationPoint.eFunction.P1W3S, cTargetInstrument.eWiringType.P1W3 },
                { cCalibrationPoint.eFunction.P3W3T, cTargetInstrument.eWiringType.P3W3 },
                { cCalibrationPoint.eFunction.P3W3S, cTargetInstrument.eWiringType.P3W3 },
                { cCalibrationPoint.eFunction.P3W4, cTargetInstrument.eWiringType.P3W4 },
            };


        /// <summary>
        /// Merges the T and S variants into the public eFunction, so getTargetWiring reports, for
        /// example, both P3W3T and P3W3S as P3W3.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, eFunction> POINT_FUNCTION_CONVERTER =
            new Dictionary<cCalibrationPoint.eFunction, eFunction>()
            {
                { cCalibrationPoint.eFunction.V, eFunction.V },
                { cCalibrationPoint.eFunction.A, eFunction.A },
                { cCalibrationPoint.eFunction.P1W2, eFunction.P1W2 },
                { cCalibrationPoint.eFunction.P1W3T, eFunction.P1W3 },
                { cCalibrationPoint.eFunction.P1W3S, eFunction.P1W3 },
                { cCalibrationPoint.eFunction.P3W3T, eFunction.P3W3 },
                { cCalibrationPoint.eFunction.P3W3S, eFunction.P3W3 },
                { cCalibrationPoint.eFunction.P3W4, eFunction.P3W4 },
            };

        /// <summary>
        /// Turns the point's power-factor direction into the reference enum for
        /// sendSourcePFactorDirection.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.ePFDirection, cReferenceInstrument.ePFDirection> PF_DIRECTION_CONVERTER =
            new Dictionary<cCalibrationPoint.ePFDirection, cReferenceInstrument.ePFDirection>()
            {
                { cCalibrationPoint.ePFDirection.LAG, cReferenceInstrument.ePFDirection.LAG },
                { cCalibrationPoint.ePFDirection.LEAD, cReferenceInstrument.ePFDirection.LEAD },
            };

        /// <summary>
        /// Maps the point's measurement unit onto the target enum. It is used by the
        /// sendTargetSetting measurement selection and by getTargetConfigurationMeasuredUnit.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eMeasurementUnit, cTargetInstrument.eMeasurementUnit> MEASUREMENT_UNIT_CONVERTER =
            new Dictionary<cCalibrationPoint.eMeasurementUnit, cTargetInstrument.eMeasurementUnit>()
            {
                { cCalibrationPoint.eMeasurementUnit.VOLTAGE, cTargetInstrument.eMeasurementUnit.VOLTAGE },
                { cCalibrationPoint.eMeasurementUnit.CURRENT, cTargetInstrument.eMeasurementUnit.CURRENT },
                { cCalibrationPoint.eMeasurementUnit.ACTIVE_POWER, cTargetInstrument.eMeasurementUnit.ACTIVE_POWER },
                { cCalibrationPoint.eMeasurementUnit.REACTIVE_POWER, cTargetInstrument.eMeasurementUnit.REACTIVE_POWER },
                { cCalibrationPoint.eMeasurementUnit.APPARENT_POWER, cTargetInstrument.eMeasurementUnit.APPARENT_POWER },
                { cCalibrationPoint.eMeasurementUnit.PHASE_DIFFERENCE, cTargetInstrument.eMeasurementUnit.PHASE_DIFFERENCE },
            };

        /// <summary>
        /// Maps the point's measurement item onto the target enum, for the same callers as
        /// MEASUREMENT_UNIT_CONVERTER.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eMeasurementItem, cTargetInstrument.eMeasurementItem> MEASUREMENT_ITEM_CONVERTER =
            new Dictionary<cCalibrationPoint.eMeasurementItem, cTargetInstrument.eMeasurementItem>()
            {
                { cCalibrationPoint.eMeasurementItem.RMS, cTargetInstrument.eMeasurementItem.RMS },
                { cCalibrationPoint.eMeasurementItem.MEAN, cTargetInstrument.eMeasurementItem.MEAN },
                { cCalibrationPoint.eMeasurementItem.DC, cTargetInstrument.eMeasurementItem.DC },
            };

        /// <summary>
        /// Lets getResult expose a point's grade through the public eResult enum.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eResult, eResult> RESULT_CONVERTER =
            new Dictionary<cCalibrationPoint.eResult, eResult>()
            {
                { cCalibrationPoint.eResult.NONE, eResult.NONE },
                { cCalibrationPoint.eResult.GOOD, eResult.GOOD },
                { cCalibrationPoint.eResult.WARNING, eResult.WARNING },
                { cCalibrationPoint.eResult.FAIL, eResult.FAIL },
            };

        /// <summary>
        /// calibrate steps through these in order. A run goes IDLE, REFERENCE_UNSTABLED,
        /// REFERENCE_STABLED, then PAUSE or TARGET_READING, then TARGET_UPDATED, and back to IDLE.
        /// Failure paths after output is switched on jump back to IDLE. Every change goes through
        /// setCalibrationState, which sends a CHANGE_STATE notice.
        /// </summary>
        public enum eCalibrationState
        {
            /** 校正を実行していない状態 */
            IDLE,
            /** 校正器の出力オン後、出力が安定する前の状態 */
            REFERENCE_UNSTABLED,
            /** 校正器の出力が安定した後の状態 */
            REFERENCE_STABLED,
            /** 校正対象器の測定値を取得している状態 */
            TARGET_READING,
            /** 校正対象器の測定値が更新された後の状態 */
            TARGET_UPDATED,
            /** 測定値の手入力を待っている一時停止状態 */
            PAUSE,
        }

        /// <summary>
        /// This is the public wiring view of a point. The T and S function variants are not told
        /// apart here.
        /// </summary>
        public enum eFunction
        {
            V,
            A,
            P1W2,
            P1W3,
            P3W3,
            P3W4,
        }

        /// <summary>
        /// This mirrors cCalibrationPoint.eResult one to one through RESULT_CONVERTER.
        /// </summary>
        public enum eResult
        {
            NONE,
            GOOD,
            WARNING,
            FAIL,
        }

        /// <summary>
        /// These are the factor values given to notifyObserver. CHANGE_STATE is sent on every state
        /// change. PAUSE follows entry into the PAUSE state. COMPLETE is sent once when the worker
        /// task finishes, whatever the return value.
        /// </summary>
        public enum eNoticeFactor
        {
            CHANGE_STATE,
            PAUSE,
            COMPLETE,
        }

        /// <summary>
        /// Each polling loop sleeps this long before every query. 10000 ms of stabilizing time is
        /// therefore 50 polls, and 1000 ms of wiring check is 5 polls.
        /// </summary>
        private const int CONDITION_QUERY_CYCLE_MILI_SEC = 200; // 状態確認間隔
        private const int REFERENCE_STABILIZING_TIMEOUT_MILI_SEC = 10000; // 校正器の出力安定化のタイムアウト
        private const int REFERENCE_WIRING_TIMEOUT_MILI_SEC = 1000; // 補正機能の確認のタイムアウト

        /// <summary>
        /// makeResult writes this, followed by "%", as the error rate when the generated value is
        /// too close to zero to divide by.
        /// </summary>
        private const string ERROR_RATE_INF_SIMBOL = "*.**"; // 誤差率の∞の表記

        private cReferenceManager referenceManager = null;
        private cTargetManager targetManager = null;
        private iLibraryObserver calibrationObserver = null;
        /// <summary>
        /// This is only stored and handed back in each observer notice. This class never reads it
        /// for any other purpose.
        /// </summary>
        private UInt32 userNumber = 0;
        /// <summary>
        /// The worker task writes this, while getCalibrationState and waitIdling read it from other
        /// threads. Being volatile, each read sees the latest write.
        /// </summary>
        private volatile eCalibrationState calibrationState = eCalibrationState.IDLE;
        /// <summary>
        /// This holds the result code of the last run. Read it after the COMPLETE notice, because
        /// runCalibration itself returns before calibrate has finished.
        /// </summary>
        private Int32 calibrationReturnValue = 0;
        /// <summary>
        /// This is 0 when free and 1 while a worker task owns a run. It covers the configuration
        /// phase, when calibrationState is still IDLE.
        /// </summary>
        private Int32 calibrating = 0; // 校正実行中（設定中で状態がIDLEの間も含む）
        /// <summary>
        /// releasePaused sets this and calibrate clears it just before each PAUSE.
        /// waitMeasuredValueInput loops until it is true.
        /// </summary>
        private volatile Boolean releasedPaused = false;
        /// <summary>
        /// abort sets this. calibrate clears it at the start of a run. Any poll point that sees it
        /// set also clears it.
        /// </summary>
        private volatile Boolean aborted = false;
        /// <summary>
        /// This index is not range-checked. calibrate and most getters index calibrationPoint with
        /// it directly, so it must lie within 0 to getCalibrationPointCount()-1.
        /// </summary>
        private Int32 selectedCalibrationPointIndex = 0;
        /// <summary>
        /// This starts empty, so getCalibrationPointCount returns 0 until setCalibrationPointTable
        /// is called.
        /// </summary>
        private cCalibrationPoint[] calibrationPoint = new cCalibrationPoint[0];
        private String masterDirectoryPath = String.Empty;
        /// <summary>
        /// This holds the relative image name last found by getImageFilePath. isDisplayedImageFile
        /// compares against it.
        /// </summary>
        private String currentImageFileName = String.Empty;
        /// <summary>
        /// This is the percent-of-spec limit, with a default of 70. makeResult grades an in-band
        /// reading GOOD when |percentOfSpec| is at most this value, and WARNING otherwise.
        /// </summary>
        private Int32 percentOfSpecThreshold = 70;

        internal cCalibrationManager()
        {
        }

        /// <summary>
        /// Call this before any run. calibrate, selectReference and getReferenceInstrument
        /// dereference both managers without checking them.
        /// </summary>
        internal void setManager(cReferenceManager reference, cTargetManager target)
        {
            this.referenceManager = reference;
            this.targetManager = target;
        }

        internal void setDirectoryPath(String master)
        {
            this.masterDirectoryPath = master;
        }

        /// <summary>
        /// This keeps the caller's array itself. selectedCalibrationPointIndex is not reset, so it
        /// may point past the end of a shorter table.
        /// </summary>
        internal void setCalibrationPointTable(cCalibrationPoint[] table)
        {
            this.calibrationPoint = table;
        }

        public Int32 getCalibrationPointCount()
        {
            return this.calibrationPoint.Length;
        }

        /// <summary>
        /// The value is stored without a bounds check. An out-of-range index fails later, when
        /// calibrate or a getter reads the array.
        /// </summary>
        public void setSelectedCalibrationPointIndex(Int32 index)
        {
            this.selectedCalibrationPointIndex = index;
        }

        public Int32 getSelectedCalibrationPointIndex()
        {
            return this.selectedCalibrationPointIndex;
        }

        public void setObserver(iLibraryObserver observer, UInt32 n)
        {
            this.calibrationObserver = observer;
            this.userNumber = n;
        }

        /// <summary>
        /// Only the observer reference is dropped. userNumber keeps its last value.
        /// </summary>
        public void clearObserver()
        {
            this.calibrationObserver = null;
        }

        public void notifyObserver(Int32 factor)
        {
            // The field is copied to a local first. A clearObserver call on another thread between
            // the null test and the call then cannot leave a null reference to call through.
            iLibraryObserver observer = this.calibrationObserver;
            if (observer != null)
            {
                observer.notify(factor, this.userNumber);
            }
        }

        private void setCalibrationState(eCalibrationState s)
        {
            // The state is written before the notice goes out, so an observer that calls
            // getCalibrationState inside notify already sees the new state.
            this.calibrationState = s;

            this.notifyObserver((int)eNoticeFactor.CHANGE_STATE);
        }

        public eCalibrationState getCalibrationState()
        {
            return this.calibrationState;
        }

        public Boolean getAborted()
        {
            return this.aborted;
        }

        public Int32 getCalibrationReturnValue()
        {
            return this.calibrationReturnValue;
        }

        /// <summary>
        /// This returns as soon as the task is queued. NO_ERROR here means only that the run was
        /// started. The run's own result goes to calibrationReturnValue, and COMPLETE is signalled
        /// when it is ready.
        /// </summary>
        public Int32 runCalibration()
        {
            var task = System.Threading.Tasks.Task.Run(() =>
            {
                // 設定中は状態がIDLEのままなので、実行中の校正があれば受け付けない
                if (System.Threading.Interlocked.Exchange(ref this.calibrating, 1) != 0)
                {
                    this.calibrationReturnValue = ALREADY_EXECUTION;
                }
                else
                {
                    try
                    {
                        this.calibrationReturnValue = this.calibrate();
                    }
                    finally
                    {
                        // Releasing the flag in finally lets the next runCalibration go ahead even
                        // if calibrate throws.
                        System.Threading.Interlocked.Exchange(ref this.calibrating, 0);
                    }
                }
                // This notice is sent both after a finished calibrate and after an
                // ALREADY_EXECUTION rejection. The observer must check getCalibrationReturnValue
                // to tell the two apart.
                this.notifyObserver((Int32)eNoticeFactor.COMPLETE);
            });
            if (task == null)
            {
                return INTERNAL_ERROR;
            }
            return NO_ERROR;
        }

        /**
         * @~Japanese
         * @brief　校正機能
         * @details　校正機能を実行する。
         * @return 正常終了を意味する数値（その他エラー）
         */
        /**
         * @~English
         * @brief　calibrate function
         * @details　execute calibrate function.
         * @return return value means success
         */
        private Int32 calibrate()
        {
            if (this.getCalibrationState() != eCalibrationState.IDLE)
            {
                return ALREADY_EXECUTION;
            }
            // This clears any abort left over from before. Otherwise the first poll point of this
            // run would treat it as a new abort.
            this.aborted = false;

            // This reads the array without a bounds check, so selectedCalibrationPointIndex must
            // already be valid.
            var currentPoint = this.calibrationPoint[this.selectedCalibrationPointIndex];

            var referenceInstrument = this.selectReference(currentPoint);
            if (referenceInstrument == null)
            {
                return NO_REFERENCE;
            }
            // An empty array means no reference matches the point's AC/DC and function. An example
            // is a DC point whose function is not V, A or P1W2.
            if (referenceInstrument.Length == 0)
            {
                return NO_REFERENCE;
            }

            var targetInstrument = this.targetManager.getTargetInstrument();
            if (targetInstrument == null)
            {
                return NO_TARGET;
            }


            Int32 returnValue = NO_ERROR;

            // 出力を止める
            returnValue = this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
            if (returnValue != NO_ERROR)
            {
                return returnValue;
            }

            // A target with no remote interface gets no setup at all. A supported target gets the
            // full structured settings. An unsupported target gets only the point's raw user
            // command.
            if (targetInstrument.getRemoteInterface() != cInstrument.eRemoteInterface.NONE)
            {
                if (targetInstrument.isSupported() == true)
                {
                    // 校正対象器の設定
                    returnValue = this.sendTargetSetting(currentPoint, targetInstrument);
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }
                else
                {
                    returnValue = this.sendTargetUserCommand(currentPoint, targetInstrument);
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }
            }

            // 校正器の設定
            returnValue = this.sendReferenceSetting(currentPoint, referenceInstrument);
            if (returnValue != NO_ERROR)
            {
                // Output is still off at this point. Only the levels are driven to zero, to undo
                // any partial reference settings.
                this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                return returnValue;
            }

            // 出力を始める
            returnValue = this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.ON);
            if (returnValue != NO_ERROR)
            {
                this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                return returnValue;
            }
            this.setCalibrationState(eCalibrationState.REFERENCE_UNSTABLED);

            // 校正器の出力が安定するまで待つ
            returnValue = this.waitOutputStable(targetInstrument, referenceInstrument);
            if (returnValue != NO_ERROR)
            {
                // 出力を止める
                this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
                this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                this.setCalibrationState(eCalibrationState.IDLE);
                return returnValue;
            }
            this.setCalibrationState(eCalibrationState.REFERENCE_STABLED);

            // This is the same condition as the remote-and-supported test in
            // receiveInstrumentCondition, inverted. Targets that cannot be polled take the
            // manual-entry path.
            if (targetInstrument.getRemoteInterface() == cInstrument.eRemoteInterface.NONE || targetInstrument.isSupported() == false)
            {
                // for human interface
                this.releasedPaused = false;
                this.setCalibrationState(eCalibrationState.PAUSE);

                // The observer receives a CHANGE_STATE notice and then a PAUSE notice. The user is
                // expected to enter the value through setDisplayedMeasuredValue and then call
                // releasePaused.
                this.notifyObserver((int)eNoticeFactor.PAUSE);

                returnValue = this.waitMeasuredValueInput();
                if (returnValue != NO_ERROR)
                {
                    // 出力を止める
                    this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
                    this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                    this.setCalibrationState(eCalibrationState.IDLE);
                    return returnValue;
                }

                // This grades the double that setDisplayedMeasuredValue stored. A non-numeric
                // entry leaves that double at its previous value.
                this.makeResult(currentPoint);

                this.setCalibrationState(eCalibrationState.TARGET_UPDATED);
            }
            else
            {
                // for computer interface
                this.setCalibrationState(eCalibrationState.TARGET_READING);

                // 校正対象器のサンプル数分ループし、測定値が更新されるまで待つ
                returnValue = this.waitSampleUpdating(targetInstrument, referenceInstrument);
                if (returnValue != NO_ERROR)
                {
                    // 出力を止める
                    this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
                    this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                    this.setCalibrationState(eCalibrationState.IDLE);
                    return returnValue;
                }

                // 測定値を取得する
                returnValue = this.saveMeasuredValue(currentPoint, targetInstrument);
                if (returnValue != NO_ERROR)
                {
                    // 出力を止める
                    this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
                    this.sendReferenceOutputZero(currentPoint, referenceInstrument);
                    this.setCalibrationState(eCalibrationState.IDLE);
                    return returnValue;
                }

                this.makeResult(currentPoint);

                this.setCalibrationState(eCalibrationState.TARGET_UPDATED);
            }

            // 出力を止める
            returnValue = this.changeOutputState(referenceInstrument, (int)cReferenceInstrument.eOutputState.OFF);
            if (returnValue != NO_ERROR)
            {
                this.setCalibrationState(eCalibrationState.IDLE);
                return returnValue;
            }

            // 校正器の初期化
            returnValue = this.sendReferenceOutputZero(currentPoint, referenceInstrument);

            this.setCalibrationState(eCalibrationState.IDLE);
            return returnValue;
        }

        /**
         * @~Japanese
         * @brief　校正器の選定
         * @details　注目する校正ポイントに配置可能な校正器を選択する。
         * @param currentPoint 注目する校正ポイント
         * @return 校正器の選択結果
         */
        /**
         * @~English
         * @brief　select reference instrument
         * @details　select reference instruments which can place calibration point.
         * @param currentPoint calibration point to observe
         * @return result of select reference instrument
         */
        private cReferenceInstrument[] selectReference(cCalibrationPoint currentPoint)
        {
            // The references are filtered in referenceManager index order, and null entries are
            // skipped. An AC point accepts any reference with AC capability, whatever its
            // function. A DC point accepts one only for the V, A or P1W2 functions, each with its
            // own capability test. Any other DC function yields an empty array.
            cReferenceInstrument[] referenceInstrumentList = null;
            var tmpReferenceInstrumentList = new List<cReferenceInstrument>();

            var referenceInstrumentCount = this.referenceManager.getReferenceInstrumentCount();
            for (var i = 0; i < referenceInstrumentCount; i++)
            {
                var referenceInstrument = this.referenceManager.getReferenceInstrument(i);
                if (referenceInstrument == null)
                {
                    continue;
                }

                if (currentPoint.getAcDc() == cCalibrationPoint.eAcDc.AC)
                {
                    if (referenceInstrument.hasAcDc(cReferenceInstrument.eAcDc.AC))
                    {
                        tmpReferenceInstrumentList.Add(referenceInstrument);
                    }
                }
                else if (currentPoint.getAcDc() == cCalibrationPoint.eAcDc.DC)
                {
                    if (currentPoint.getFunction() == cCalibrationPoint.eFunction.V)
                    {
                        if (referenceInstrument.hasAcDc(cReferenceInstrument.eAcDc.DC) &&
                            referenceInstrument.hasFunction(cReferenceInstrument.eFunction.VOLTAGE))
                        {
                            tmpReferenceInstrumentList.Add(referenceInstrument);
                        }
                    }
                    else if (currentPoint.getFunction() == cCalibrationPoint.eFunction.A)
                    {
                        if (referenceInstrument.hasAcDc(cReferenceInstrument.eAcDc.DC) &&
                            referenceInstrument.hasFunction(cReferenceInstrument.eFunction.CURRENT))
                        {
                            tmpReferenceInstrumentList.Add(referenceInstrument);
                        }
                    }
                    else if (currentPoint.getFunction() == cCalibrationPoint.eFunction.P1W2)
                    {
                        if (referenceInstrument.hasAcDc(cReferenceInstrument.eAcDc.DC))
                        {
                            tmpReferenceInstrumentList.Add(referenceInstrument);
                        }
                    }
                }
            }

            // ToArray makes a separate array, so clearing the list afterwards does not empty the
            // returned result.
            referenceInstrumentList = tmpReferenceInstrumentList.ToArray();
            tmpReferenceInstrumentList.Clear();

            return referenceInstrumentList;
        }

        /**
         * @~Japanese
         * @brief　校正対象器の設定
         * @details　校正対象器の設定を行う。
         * @param currentPoint 注目する校正ポイント
         * @param targetInstrument 校正対象器通信インスタンス
         * @return 校正器の設定結果
         */
        /**
         * @~English
         * @brief　send target setting
         * @details　send settings of target interface.
         * @param currentPoint calibration point to observe
         * @param targetInstrument target communication instance
         * @return result of target instrument setting
         */
        private Int32 sendTargetSetting(cCalibrationPoint currentPoint, cTargetInstrument targetInstrument)
        {
            // The steps run in a fixed order: wiring, measurement, voltage range, current range,
            // then sensor ratio. The method returns at the first non-zero code, and later settings
            // are not sent.
            var returnValue = NO_ERROR;

            // 配線を選択する
            var pointFunction = currentPoint.getFunction();
            returnValue = targetInstrument.selectWiring(currentPoint.getElement(), this.POINT_FUNCTION_2_TARGET_WIRING_TABLE[pointFunction]);
            if (returnValue != NO_ERROR)
            {
                return returnValue;
            }

            // 測定項目を選択する
            if ((this.POINT_FUNCTION_2_TARGET_WIRING_TABLE[pointFunction] != cTargetInstrument.eWiringType.P1W2) &&
                currentPoint.isElementSigma())
            {
                returnValue = targetInstrument.selectMeasurementSigma(currentPoint.getElement(), this.MEASUREMENT_UNIT_CONVERTER[currentPoint.getMeasurementUnit()],
                    this.MEASUREMENT_ITEM_CONVERTER[currentPoint.getMeasurementItem()]);
            }
            else
            {
                returnValue = targetInstrument.selectMeasurementElement(currentPoint.getElement(), this.MEASUREMENT_UNIT_CONVERTER[currentPoint.getMeasurementUnit()],
                    this.MEASUREMENT_ITEM_CONVERTER[currentPoint.getMeasurementItem()]);
            }
            if (returnValue != NO_ERROR)
            {
                return returnValue;
            }

            // 入力の電圧レンジを選択する
            if (currentPoint.getTargetVoltageRange() != string.Empty)
            {
                returnValue = targetInstrument.selectInputVoltageRange(currentPoint.getElement(), currentPoint.getTargetVoltageRange());
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }
            }

            // 入力の電流レンジを選択する
            if (currentPoint.getTargetCurrentRange() != string.Empty)
            {
                returnValue = targetInstrument.selectInputCurrentRange(currentPoint.getElement(), currentPoint.getTargetCurrentRange(), currentPoint.isExternalRange());
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }
            }

            // センサ比を入力する
            if (targetInstrument.getSettableScalingConstant() == true)
            {
                if (currentPoint.getScalingConstant() != string.Empty)
                {
                    // 校正対象器に設定を送信する
                    returnValue = targetInstrument.enterSensorRatio(currentPoint.getElement(), currentPoint.getScalingConstantValue().ToString());
                }
            }
            else
            {
                if (currentPoint.getSensorRatio() != string.Empty)
                {
                    // 校正対象器に設定を送信する
                    returnValue = targetInstrument.enterSensorRatio(currentPoint.getElement(), currentPoint.getSensorRatioValue().ToString());
                }
            }
            return returnValue;
        }

        private Int32 sendTargetUserCommand(cCalibrationPoint currentPoint, cTargetInstrument targetInstrument)
        {
            // The command text goes to the target exactly as stored. An empty command sends
            // nothing and counts as success.
            var userCommand = currentPoint.getUserCommand();

            if (userCommand != String.Empty)
            {
                return targetInstrument.send(userCommand);
            }

            return NO_ERROR;
        }

        /**
         * @~Japanese
         * @brief　校正器の設定
         * @details　校正器の設定を行う。
         * @param currentPoint 注目する校正ポイント
         * @param referenceInstrument 校正器通信インスタンス
         * @return 校正器の設定結果
         */
        /**
         * @~English
         * @brief　send reference setting
         * @details　send settings of reference interface.
         * @param currentPoint calibration point to observe
         * @param referenceInstrument reference communication instance
         * @return result of reference instrument setting
         */
        private Int32 sendReferenceSetting(cCalibrationPoint currentPoint, cReferenceInstrument[] referenceInstrument)
        {
            // Each reference goes through the same sequence: select output, voltage range and
            // level, current range and level, the correction check, frequency, then power factor.
            // The first non-zero code stops the loop, so later instruments in the array are not
            // configured.
            var returnValue = NO_ERROR;

            // 出力を選択する
            var pointFunction = currentPoint.getFunction();
            foreach (var instrument in referenceInstrument)
            {
                // V and A select a single voltage or current output with the external-range flag.
                // Every other function selects a wiring plus the priority index from the tables.
                if (pointFunction == cCalibrationPoint.eFunction.V)
                {
                    returnValue = instrument.selectOutput(cReferenceInstrument.eFunction.VOLTAGE, currentPoint.isExternalRange());
                }
                else if (pointFunction == cCalibrationPoint.eFunction.A)
                {
                    returnValue = instrument.selectOutput(cReferenceInstrument.eFunction.CURRENT, currentPoint.isExternalRange());
                }
                else
                {
                    returnValue = instrument.selectOutput(this.POINT_FUNCTION_2_REFERENCE_WIRING_TABLE[pointFunction],
                        this.POINT_FUNCTION_2_PRIORITY_INDEX_TABLE[pointFunction]);
                }

                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }

                // 出力する電圧レンジを選択する
                if ((currentPoint.getVoltageLevel() != string.Empty) &&
                    instrument.hasFunction(cReferenceInstrument.eFunction.VOLTAGE) == true)
                {
                    returnValue = instrument.sendSourceVoltageRange(currentPoint.getReferenceVoltageRange());
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }

                    // 出力する電圧値を設定する
                    returnValue = instrument.sendSourceVoltageLevelValue(currentPoint.getVoltageLevel());
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }

                // 出力する電流レンジを選択する
                if ((currentPoint.getCurrentLevel() != string.Empty) &&
                    instrument.hasFunction(cReferenceInstrument.eFunction.CURRENT) == true)
                {
                    // For an external-range point, the current range goes out as a sensor range
                    // rather than a current range.
                    if (currentPoint.isExternalRange() == true)
                    {
                        returnValue = instrument.sendSourceSensorRange(currentPoint.getReferenceCurrentRange());
                    }
                    else
                    {
                        returnValue = instrument.sendSourceCurrentRange(currentPoint.getReferenceCurrentRange());
                    }
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }

                    // 出力する電流値を設定する
                    returnValue = instrument.sendSourceCurrentLevelValue(currentPoint.getCurrentLevel());
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }

                // 補正機能の有無を確認する
                returnValue = checkCorrectedConfig(instrument);
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }

                // 周波数を設定する
                if (currentPoint.getFrequency() != string.Empty)
                {
                    returnValue = instrument.sendOscillatorFrequency(currentPoint.getFrequency());
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }

                // 位相を設定する
                if (currentPoint.getPFValue() != string.Empty)
                {
                    // 位相の範囲を選択する
                    returnValue = instrument.sendSourcePFactorDirection(this.PF_DIRECTION_CONVERTER[currentPoint.getPFDirection()]);
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }

                    // 出力する位相値を設定する
                    returnValue = instrument.sendSourcePFactorValue(currentPoint.getPFValue());
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }
                }
            }
            return NO_ERROR;
        }

        private Int32 checkCorrectedConfig(cReferenceInstrument instrument)
        {
            // This polls up to 1000/200 = 5 times, sleeping 200 ms before each query. It returns
            // NO_ERROR as soon as one poll shows the flag cleared. If the flag is still set after
            // the fifth poll, it returns NOT_CORRECTED_CONFIG.
            var returnValue = NO_ERROR;
            var isNotCorrectedConfig = false;
            // 1秒間補正機能の有無を確認する（200ミリ秒ごとに補正機能の確認を行う）
            for (var i = 0; i < REFERENCE_WIRING_TIMEOUT_MILI_SEC; i += CONDITION_QUERY_CYCLE_MILI_SEC)
            {
                var isUnknown = false;
                System.Threading.Thread.Sleep(CONDITION_QUERY_CYCLE_MILI_SEC);
                // The same isUnknown variable is passed for three of the ref outputs. Only the
                // isNotCorrectedConfig output is kept from each query.
                returnValue = instrument.checkInstrumentCondition(
                    ref isUnknown, ref isNotCorrectedConfig, ref isUnknown, ref isUnknown);
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }

                // The abort test comes after the query, so an abort raised during the sleep or the
                // query is handled before the next poll.
                if (this.aborted == true)
                {
                    this.aborted = false;
                    return ABORT_PROCESSING;
                }
                if (isNotCorrectedConfig == false)
                {
                    break;
                }
            }
            if (isNotCorrectedConfig == true)
            {
                return NOT_CORRECTED_CONFIG;
            }

            return NO_ERROR;
        }

        /// <summary>
        /// This writes "0.0" to the voltage level unless the function is A, and to the current
        /// level unless the function is V. Each write also needs the capability and a non-empty
        /// level on the point. The results of the sends are discarded, so every instrument is
        /// visited even if one fails, and the method always returns NO_ERROR.
        /// </summary>
        private Int32 sendReferenceOutputZero(cCalibrationPoint currentPoint, cReferenceInstrument[] referenceInstrument)
        {
            var pointFunction = currentPoint.getFunction();
            foreach (var instrument in referenceInstrument)
            {
                if (instrument.hasFunction(cReferenceInstrument.eFunction.VOLTAGE) == true &&
                    currentPoint.getVoltageLevel() != string.Empty && pointFunction != cCalibrationPoint.eFunction.A)
                {
                    instrument.sendSourceVoltageLevelValue("0.0");
                }
                if (instrument.hasFunction(cReferenceInstrument.eFunction.CURRENT) == true &&
                    currentPoint.getCurrentLevel() != string.Empty && pointFunction != cCalibrationPoint.eFunction.V)
                {
                    instrument.sendSourceCurrentLevelValue("0.0");
                }
            }
            return NO_ERROR;
        }

        /// <summary>
        /// The integer state is sent as its decimal text. For OFF, each instrument is queried
        /// first, and a tripped instrument is skipped without any OFF command. The query also
        /// clears any pending abort as a side effect. For ON, the first non-zero send result is
        /// returned and later instruments are not switched on.
        /// </summary>
        private Int32 changeOutputState(cReferenceInstrument[] referenceInstrumentList, Int32 state)
        {
            foreach (var instrument in referenceInstrumentList)
            {
                if (state == (int)cReferenceInstrument.eOutputState.OFF)
                {
                    // The first two outputs of the condition query are not needed here, so one
                    // throwaway variable receives both.
                    var unuseOutputState = false;
                    var isVoltageTripped = false;
                    var isCurrentTripped = false;

                    this.receiveInstrumentCondition(
                        instrument, ref unuseOutputState, ref unuseOutputState, ref isVoltageTripped, ref isCurrentTripped);

                    if (isVoltageTripped == true || isCurrentTripped == true)
                    {
                        continue;
                    }
                }

                var returnValue = instrument.sendOutputState(state.ToString());
                if (state == (int)cReferenceInstrument.eOutputState.ON)
                {
                    if (returnValue != 0)
                    {
                        return returnValue;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The target is polled for an update only when it has a remote interface and is supported.
        /// Otherwise isUpdated is left as the caller set it. The aborted flag is tested both before
        /// and after the target query, so an abort raised during that call is still caught. The
        /// references are then queried through the array overload.
        /// </summary>
        private Int32 receiveInstrumentCondition(cTargetInstrument targetInstrument, cReferenceInstrument[] referenceInstrumentList,
            ref Boolean isUpdated, ref Boolean isOutputStabled,
            ref Boolean isNotCorrectedConfig, ref Boolean isVoltageTripped, ref Boolean isCurrentTripped)
        {
            var returnValue = NO_ERROR;

            if (targetInstrument.getRemoteInterface() != cInstrument.eRemoteInterface.NONE &&
                targetInstrument.isSupported() == true)
            {
                if (this.aborted == true)
                {
                    this.aborted = false;
                    return ABORT_PROCESSING;
                }

                // 校正対象器の状態監視（測定値が更新されたかどうか）を行う
                returnValue = targetInstrument.recvUpdated(ref isUpdated);

                if (this.aborted == true)
                {
                    this.aborted = false;
                    return ABORT_PROCESSING;
                }

                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }
            }

            return this.receiveInstrumentCondition(referenceInstrumentList, ref isOutputStabled,
                ref isNotCorrectedConfig, ref isVoltageTripped, ref isCurrentTripped);
        }

        private Int32 receiveInstrumentCondition(cReferenceInstrument[] referenceInstrumentList, ref Boolean isOutputStabled,
            ref Boolean isNotCorrectedConfig, ref Boolean isVoltageTripped, ref Boolean isCurrentTripped)
        {
            var returnValue = NO_ERROR;
            // Each array holds one slot per reference, and each slot receives that instrument's
            // result from the single-instrument overload. isUnknownList collects the
            // per-instrument isOutputStabled values.
            var isUnknownList = Enumerable.Repeat(false, referenceInstrumentList.Length).ToArray();
            var isNotCorrectedConfigList = Enumerable.Repeat(false, referenceInstrumentList.Length).ToArray();
            var isVoltageTrippedList = Enumerable.Repeat(false, referenceInstrumentList.Length).ToArray();
            var isCurrentTrippedList = Enumerable.Repeat(false, referenceInstrumentList.Length).ToArray();

            for (var i = 0; i < referenceInstrumentList.Length; i++)
            {
                returnValue = this.receiveInstrumentCondition(referenceInstrumentList[i], ref isUnknownList[i], ref isNotCorrectedConfigList[i],
                    ref isVoltageTrippedList[i], ref isCurrentTrippedList[i]);
                // The first failing instrument ends the pass. The caller's ref outputs are then
                // left exactly as they were passed in.
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }
            }

            // Output counts as stable only when every instrument reported stable. Each other flag
            // is set when any instrument raised it. For example, [true,false] has a false at index
            // 1, so the result is not stable. An empty list counts as stable with no flags set.
            isOutputStabled = Array.IndexOf(isUnknownList, false) < 0;
            isNotCorrectedConfig = Array.IndexOf(isNotCorrectedConfigList, true) >= 0;
            isVoltageTripped = Array.IndexOf(isVoltageTrippedList, true) >= 0;
            isCurrentTripped = Array.IndexOf(isCurrentTrippedList, true) >= 0;

            return NO_ERROR;
        }

        /// <summary>
        /// This queries one reference between two abort tests. Each test clears the flag and
        /// returns ABORT_PROCESSING when it is set.
        /// </summary>
        private Int32 receiveInstrumentCondition(cReferenceInstrument referenceInstrument,
            ref Boolean isOutputStabled, ref Boolean isNotCorrectedConfig, ref Boolean isVoltageTripped, ref Boolean isCurrentTripped)
        {
            var returnValue = NO_ERROR;
            var isOutputStable = false;

            if (this.aborted == true)
            {
                this.aborted = false;
                return ABORT_PROCESSING;
            }

            returnValue = referenceInstrument.checkInstrumentCondition(
                ref isOutputStable, ref isNotCorrectedConfig, ref isVoltageTripped, ref isCurrentTripped);

            if (this.aborted == true)
            {
                this.aborted = false;
                return ABORT_PROCESSING;
            }

            if (returnValue != NO_ERROR)
            {
                return returnValue;
            }

            // The value the device reports is inverted before it is passed out. A device value of
            // false makes isOutputStabled true.
            isOutputStabled = !isOutputStable;

            return NO_ERROR;
        }

        private Int32 waitOutputStable(cTargetInstrument targetInstrument,
            cReferenceInstrument[] referenceInstrument)
        {
            if (this.aborted == true)
            {
                this.aborted = false;
                return ABORT_PROCESSING;
            }

            // 同期しないで校正器の状態監視をループし、出力状態を確認する（出力の状態に関わらず、校正機からの未補正のConfig状態も確認する）
            var isOutputStabled = false;
            // elapsedTime grows by 200 ms per poll, so the loop runs at most 50 times.
            var elapsedTime = 0;
            do
            {
                var returnValue = NO_ERROR;
                System.Threading.Thread.Sleep(CONDITION_QUERY_CYCLE_MILI_SEC);
                elapsedTime += CONDITION_QUERY_CYCLE_MILI_SEC;

                var isUpdated = false;
                var isNotCorrectedConfig = false;
                var isVoltageTripped = false;
                var isCurrentTripped = false;

                // Each poll also reads the target's update flag, but this loop does not use it.
                returnValue = this.receiveInstrumentCondition(targetInstrument, referenceInstrument,
                    ref isUpdated, ref isOutputStabled, ref isNotCorrectedConfig, ref isVoltageTripped, ref isCurrentTripped);
                if (returnValue != NO_ERROR)
                {
                    return returnValue;
                }

                // The checks run in a fixed order: query error, correction flag, voltage trip,
                // current trip, then timeout. A poll that reports both a trip and stable output
                // still returns the trip code.
                if (isNotCorrectedConfig == true)
                {
                    return NOT_CORRECTED_CONFIG;
                }
                if (isVoltageTripped == true)
                {
                    return VOLTAGE_TRIPPED;
                }
                if (isCurrentTripped == true)
                {
                    return CURRENT_TRIPPED;
                }
                // The timeout is tested before the loop condition. A stable report on the poll
                // that brings elapsedTime to 10000 therefore still returns TIMEOUT_ERROR.
                if (elapsedTime >= REFERENCE_STABILIZING_TIMEOUT_MILI_SEC)
                {
                    return TIMEOUT_ERROR;
                }
            }
            while (isOutputStabled == false);

            return NO_ERROR;
        }

        /// <summary>
        /// This loops on the two volatile flags until releasePaused or abort sets one. Being
        /// volatile, each pass rereads values written by other threads. If both are set, abort
        /// wins, and the abort flag is cleared on the way out.
        /// </summary>
        private Int32 waitMeasuredValueInput()
        {
            // 一時停止の解除または中断まで待つ
            do
            {
            } while (this.releasedPaused == false && this.aborted == false);

            if (this.aborted == true)
            {
                this.aborted = false;
                return ABORT_PROCESSING;
            }

            return NO_ERROR;
        }

        private Int32 waitSampleUpdating(cTargetInstrument targetInstrument,
            cReferenceInstrument[] referenceInstrument)
        {
            var returnValue = NO_ERROR;

            // getSamplingCount is called again on each pass. With a count of 3, the target must
            // report an update three separate times. A count of 0 returns at once.
            for (var i = 0; i < targetInstrument.getSamplingCount(); i++)
            {
                // 校正対象器のサンプル数分ループし、測定値が更新されるまで待つ
                var isUpdated = false;
                // This inner loop has no time limit. It ends only when the target reports an
                // update, or on abort, an error, a correction flag or a trip.
                do
                {
                    System.Threading.Thread.Sleep(CONDITION_QUERY_CYCLE_MILI_SEC);
                    var isOutputStabled = false;
                    var isNotCorrectedConfig = false;
                    var isVoltageTripped = false;
                    var isCurrentTripped = false;

                    // 校正対象器の状態確認（測定値が更新されたかどうか）を行う。
                    returnValue = this.receiveInstrumentCondition(targetInstrument, referenceInstrument,
                        ref isUpdated, ref isOutputStabled, ref isNotCorrectedConfig, ref isVoltageTripped, ref isCurrentTripped);
                    if (returnValue != NO_ERROR)
                    {
                        return returnValue;
                    }

                    if (isNotCorrectedConfig == true)
                    {
                        return NOT_CORRECTED_CONFIG;
                    }
                    if (isVoltageTripped == true)
                    {
                        return VOLTAGE_TRIPPED;
                    }
                    if (isCurrentTripped == true)
                    {
                        return CURRENT_TRIPPED;
                    }
                }
                while (isUpdated == false);
            }

            return NO_ERROR;
        }

        /**
         * @~Japanese
         * @brief　測定値の取得
         * @details　値を取得する
         * @param currentPoint 値を格納する校正ポイント
         * @param targetInstrument 校正対象器通信インスタンス
         * @return 正常終了を意味する数値（その他エラー）
         */
        /**
         * @~English
         * @brief　capture the measured value
         * @details　capture the measured value
         * @param currentPoint calibration point to save the value
         * @param targetInstrument target communication instance
         * @return return value means success
         */
        private Int32 saveMeasuredValue(cCalibrationPoint currentPoint, cTargetInstrument targetInstrument)
        {
            // This is the last abort check before the reading is taken.
            if (this.aborted == true)
            {
                this.aborted = false;
                return ABORT_PROCESSING;
            }

            var result = String.Empty;
            var returnValue = targetInstrument.queryInputValue(ref result);
            if (returnValue != NO_ERROR)
            {
                return returnValue;
            }

            double v = 0;
            // TryParse uses the current culture, so the instrument's text must match that
            // culture's number format to count as numeric.
            var ret = double.TryParse(result, out v);

            if (ret == false)
            {
                // 数値ではない場合の処理
                currentPoint.setMeasuredValue(result);
            }
            else
            {
                // The display string is the raw reading times 10^-exponent, formatted with
                // resolution decimals, while the double keeps the raw reading. For example, raw
                // 1.2345 with exponent 3 and resolution "4" gives 0.0012345, shown as "0.0012",
                // and the double stays 1.2345.
                currentPoint.setMeasuredValue((v * Math.Pow(10.0, -currentPoint.getExponent())).ToString("F" + currentPoint.getResolution()));
                currentPoint.setMeasuredValueDouble(v);
            }

            return returnValue;
        }


        /// <summary>
        /// Points whose error style is NONE are left untouched, including their result. The error
        /// is scaled against the distance from the generated value to the tolerance limit on the
        /// same side. A reading equal to the generated value scores 0.
        /// </summary>
        private void makeResult(cCalibrationPoint currentPoint)
        {
            if (currentPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE) return;

            var measured = currentPoint.getMeasuredValueDouble();
            var generated = currentPoint.getGeneratedValueDouble();

            var errorRate = 0.0; // 誤差率計算
            if (measured > generated)
            {
                // For example, generated 100, max 101, measured 100.7 gives 0.7 / 1 = 0.7.
                errorRate = (measured - generated) / (currentPoint.getMaxAbsoluteToleranceValueDouble() - generated);
            }
            else if (measured < generated)
            {
                // For a low reading, the divisor is the distance down to the minimum tolerance.
                // Generated 100, min 99, measured 99.5 gives -0.5 / 1 = -0.5.
                errorRate = (measured - generated) / (generated - currentPoint.getMinAbsoluteToleranceValueDouble());
            }

            /** @brief 規定値に対するパーセント */
            Int32 percentOfSpec = 0; // Tolに対する誤差の割合計算
            // The ratio is rounded to five decimals, multiplied by 100000 and then divided by 1000
            // in integer arithmetic, which truncates toward zero. So 0.70567 becomes 70567 and
            // then 70, and -0.5 becomes -50.
            percentOfSpec = (Int32)((Int64)Math.Round(errorRate * 100000, MidpointRounding.AwayFromZero) / 1000);

            var result = cCalibrationPoint.eResult.NONE;
            // Both ends of the band count as inside. Outside the band the result is FAIL, whatever
            // percentOfSpec is.
            if ((currentPoint.getMinAbsoluteToleranceValueDouble() <= measured) &&
                (measured <= currentPoint.getMaxAbsoluteToleranceValueDouble()))
            {
                // minValue <= measValue <= maxValue

                if (Math.Abs(percentOfSpec) <= this.percentOfSpecThreshold)
                {
                    result = cCalibrationPoint.eResult.GOOD; //●絶対許容値●規定値に対するパーセントの条件を見て結果を決める
                }
                else
                {
                    result = cCalibrationPoint.eResult.WARNING;//●絶対許容値●規定値に対するパーセントの条件を見て結果を決める
                }
            }
            else
            {
                result = cCalibrationPoint.eResult.FAIL;
            }

            currentPoint.setResult(result);

            currentPoint.setPercentOfSpec(percentOfSpec.ToString() + "%");

            // This tests |generated| against 10^(exponent − resolution). For example, exponent 0
            // and resolution "3" give 0.001, so a generated 0 shows "*.**%". The resolution text
            // must parse as a number in the current culture.
            if (Math.Abs(generated) < Math.Pow(10, currentPoint.getExponent() - double.Parse(currentPoint.getResolution())))
            {
                currentPoint.setErrorRate(ERROR_RATE_INF_SIMBOL + "%");
            }
            else
            {
                // 誤差率計算
                var er = (measured - generated) / generated * 100.0;
                currentPoint.setErrorRate(er.ToString("F2") + "%");
            }
        }

        /// <summary>
        /// to recalcurate Calibration Result.
        /// </summary>
        public void recalcurateResult()
        {
            // Only points whose measured string is not empty are graded again. This lets a
            // threshold set later through setPercentOfSpecThreshold apply to readings already
            // taken. Points reset by clearResult are skipped.
            foreach (var p in this.calibrationPoint)
            {
                if (p.getMeasuredValue() != string.Empty)
                {
                    this.makeResult(p);
                }

            }
        }

        public Int32 releasePaused()
        {
            // This only matters while waitMeasuredValueInput is looping. calibrate clears the flag
            // again each time it enters PAUSE, so an earlier call has no lasting effect.
            this.releasedPaused = true;

            return NO_ERROR;
        }

        public Int32 abort()
        {
            // This reports ALREADY_ABORTED until a poll point, the start of the next calibrate, or
            // releaseAbort clears the flag.
            if (this.aborted == true)
            {
                return ALREADY_ABORTED;
            }
            this.aborted = true;
            return NO_ERROR;
        }

        /// <summary>
        /// This drops a pending abort before any loop has handled it.
        /// </summary>
        public Int32 releaseAbort()
        {
            this.aborted = false;
            return NO_ERROR;
        }

        /// <summary>
        /// This loops until the state reads IDLE. The state stays IDLE while calibrate sends
        /// settings, so a call made during that phase returns at once.
        /// </summary>
        public void waitIdling()
        {
            // 校正機能処理状態が IDLE のときに、このメソッドが抜ける
            do
            {

            } while (this.getCalibrationState() != eCalibrationState.IDLE);
        }

        /// <summary>
        /// to get Calibration Point content
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Calibration Point content</returns>
        public string getContent(Int32 index)
        {
            // Unlike most getters here, this one checks bounds. Any index outside the table gives
            // an empty string.
            if (index < 0 || index >= this.calibrationPoint.Length)
            {
                return String.Empty;
            }

            return this.calibrationPoint[index].getContents();
        }

        /// <summary>
        /// The selected point's function is passed through POINT_FUNCTION_CONVERTER, so the T and S
        /// variants come back as one wiring.
        /// </summary>
        public eFunction getTargetWiring()
        {
            return this.POINT_FUNCTION_CONVERTER[this.calibrationPoint[this.selectedCalibrationPointIndex].getFunction()];
        }

        public string getTargetConfigurationElement()
        {
            return this.calibrationPoint[this.selectedCalibrationPointIndex].getElement();
        }

        public string getTargetConfigurationVoltageRange()
        {
            return this.calibrationPoint[this.selectedCalibrationPointIndex].getTargetVoltageRange();
        }
        public string getTargetConfigurationCurrentRange()
        {
            return this.calibrationPoint[this.selectedCalibrationPointIndex].getTargetCurrentRange();
        }

        public string getTargetConfigurationSensorRatio()
        {
            return this.calibrationPoint[this.selectedCalibrationPointIndex].getSensorRatio();
        }

        public cTargetInstrument.eMeasurementUnit getTargetConfigurationMeasuredUnit()
        {
            return this.MEASUREMENT_UNIT_CONVERTER[this.calibrationPoint[this.selectedCalibrationPointIndex].getMeasurementUnit()];
        }

        public cTargetInstrument.eMeasurementItem getTargetConfigurationMeasuredItem()
        {
            return this.MEASUREMENT_ITEM_CONVERTER[this.calibrationPoint[this.selectedCalibrationPointIndex].getMeasurementItem()];
        }

        public string getTargetConfigurationResolution()
        {
            return this.calibrationPoint[this.selectedCalibrationPointIndex].getResolution();
        }

        /// <summary>
        /// to get SI Prefix, Unit.
        /// </summary>
        /// <returns>SI Prefix, Unit</returns>
        public string getUnit()
        {
            var p = this.calibrationPoint[this.selectedCalibrationPointIndex];

            // This returns the SI prefix followed by the unit, as one string.
            return p.getSiPrefix() + p.getUnit();
        }

        /// <summary>
        /// The value is taken as typed in the point's prefixed units. The string keeps it with
        /// resolution decimals. The double is scaled by 10^exponent, through the "E" text, to match
        /// what saveMeasuredValue stores. For example, "1.5" with exponent 3 and resolution "2" is
        /// stored as "1.50" and 1500.
        /// </summary>
        public Int32 setDisplayedMeasuredValue(string result)
        {
            var p = this.calibrationPoint[this.selectedCalibrationPointIndex];

            double v = 0;
            // A non-numeric entry is stored as text only, and the double keeps its previous value.
            // The method still returns NO_ERROR.
            var ret = double.TryParse(result, out v);

            if (ret == false)
            {
                // 数値ではない場合の処理
                p.setMeasuredValue(result);
            }
            else
            {
                var measuredValueDouble = double.Parse(v.ToString() + "E" + p.getExponent().ToString());
                p.setMeasuredValue(v.ToString("F" + p.getResolution()));
                p.setMeasuredValueDouble(measuredValueDouble);
            }

            return NO_ERROR;
        }

        /// <summary>
        /// to get Element
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Element</returns>
        public string getElement(Int32 index)
        {
            // There is no bounds check. An index outside the table throws.
            return this.calibrationPoint[index].getElement();
        }

        /// <summary>
        /// to get Measured Value with SI Prefix and Unit.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Measured Value with SI Prefix and Unit.</returns>
        public string getDisplayedMeasuredValue(Int32 index)
        {
            // An out-of-range index gives an empty string rather than an exception.
            if (index < 0 || index >= this.calibrationPoint.Length)
            {
                return String.Empty;
            }

            var p = this.calibrationPoint[index];
            var value = p.getMeasuredValue();

            double tmpMeasuredValue = 0;
            var measuredValueDouble = double.TryParse(value, out tmpMeasuredValue);

            // An empty or non-numeric measured string is returned without the prefix and unit.
            if (measuredValueDouble == false)
            {
                // 数値ではない場合の処理
                return value;
            }

            return value + p.getSiPrefix() + p.getUnit();
        }

        internal string getMeasuredValue(Int32 index)
        {
            return this.calibrationPoint[index].getMeasuredValue();
        }

        /// <summary>
        /// to get Generated Value with SI Prefix and Unit.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Generated Value with SI Prefix and Unit.</returns>
        public string getDisplayedGeneratedValue(Int32 index)
        {
            var p = this.calibrationPoint[index];

            // The generated text is joined to the prefix and unit with no check on whether it is
            // numeric.
            return p.getGeneratedValue() + p.getSiPrefix() + p.getUnit();
        }

        public string getGeneratedValue(Int32 index)
        {
            return this.calibrationPoint[index].getGeneratedValue();
        }


        /// <summary>
        /// to get Tolerance with SI Prefix and Unit.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Tolerance with SI Prefix and Unit.</returns>
        public string getTolerance(Int32 index)
        {
            var p = this.calibrationPoint[index];
            // A point with no error style has no tolerance band, so it shows an empty string.
            if (p.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE)
            {
                return String.Empty;
            }
            // The result has the form min, prefix, unit, " ～ ", max, prefix, unit. For example,
            // "9.9mV ～ 10.1mV".
            return p.getMinAbsoluteToleranceValue() + p.getSiPrefix() + p.getUnit() + " ～ " +
                p.getMaxAbsoluteToleranceValue() + p.getSiPrefix() + p.getUnit();
        }

        internal string getMinToreranceValue(Int32 index)
        {
            return this.calibrationPoint[index].getMinAbsoluteToleranceValue();
        }

        internal string getMaxToreranceValue(Int32 index)
        {
            return this.calibrationPoint[index].getMaxAbsoluteToleranceValue();
        }

        /// <summary>
        /// to get Percent Of Spec.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Percent Of Spec</returns>
        public string getPercentOfSpec(Int32 index)
        {
            return this.calibrationPoint[index].getPercentOfSpec();
        }

        public void setPercentOfSpecThreshold(Int32 threshold)
        {
            this.percentOfSpecThreshold = threshold;
        }

        /// <summary>
        /// to get Error Rate.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Error Rate</returns>
        public string getErrorRate(Int32 index)
        {
            return this.calibrationPoint[index].getErrorRate().ToString();
        }

        /// <summary>
        /// to get Calibration Result.
        /// </summary>
        /// <param name="index">Calibration Point index</param>
        /// <returns>Calibration Result</returns>
        public eResult getResult(Int32 index)
        {
            var p = this.calibrationPoint[index];


            // Looking up a result value that RESULT_CONVERTER does not contain would throw
            // KeyNotFoundException.
            return RESULT_CONVERTER[p.getResult()];
        }

        public void setEnabled(Int32 index, bool enabled)
        {
            this.calibrationPoint[index].setEnabled(enabled);
        }

        public bool getEnabled(Int32 index)
        {
            return this.calibrationPoint[index].getEnabled();
        }

        /// <summary>
        /// Here point is the first index still to run. With autoCheck, the result is true when no
        /// point at that index or later is enabled. For example, with 5 points and points 3 and 4
        /// disabled, point 3 gives true. Without autoCheck, the result is true only when point is
        /// at or past the end of the table.
        /// </summary>
        public bool isFinalCalibrationPoint(Int32 point, bool autoCheck)
        {
            if (autoCheck == true)
            {
                for (var i = point; i < this.calibrationPoint.Length; i++)
                {
                    if (this.calibrationPoint[i].getEnabled() == true)
                    {
                        return false;
                    }
                }
            }
            else
            {
                if (point < this.calibrationPoint.Length)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With autoCheck, this returns the first enabled index at or after point, or -1 if there
        /// is none. For example, enabled flags [T,F,F,T] and point 1 give 3, and point 4 gives -1.
        /// Without autoCheck, point is returned unchanged, even past the end.
        /// </summary>
        public Int32 getNextCalibrationPoint(Int32 point, bool autoCheck)
        {
            if (autoCheck == true)
            {
                for (var i = point; i < this.calibrationPoint.Length; i++)
                {
                    if (this.calibrationPoint[i].getEnabled() == true)
                    {
                        return i;
                    }
                }
            }
            else
            {
                return point;
            }
            return -1;
        }

        public cReferenceInstrument getReferenceInstrument(Int32 referenceIndex)
        {
            // The filter is rerun for the selected point each time. referenceIndex counts
            // positions in the filtered list, not in referenceManager.
            var referenceInstrumentList = this.selectReference(this.calibrationPoint[this.selectedCalibrationPointIndex]);
            if (referenceInstrumentList == null)
            {
                return null;
            }

            if (referenceInstrumentList.Length == 0)
            {
                return null;
            }

            if (referenceIndex >= referenceInstrumentList.Length)
            {
                return null;
            }

            return referenceInstrumentList[referenceIndex];
        }

        /// <summary>
        /// check differance file path between beforeImageFilePath and afterImageFilePath
        /// </summary>
        /// <returns>
        /// true : updated imageFilePath
        /// false : not-updated imageFilePath
        /// </returns>
        public bool isDisplayedImageFile()
        {
            var is_update = true;
            // This walks back from the selected point to the nearest point that has an image. It
            // returns false only when that image is the one getImageFilePath last recorded. If no
            // earlier point has an image, it returns true.
            for (var i = this.selectedCalibrationPointIndex; i >= 0; i--)
            {
                var imageFilePath = this.calibrationPoint[i].getImageFilePath();
                if (imageFilePath != string.Empty)
                {
                    if (imageFilePath == this.currentImageFileName)
                    {
                        is_update = false;
                    }
                    break;
                }
            }

            return is_update;
        }

        public string getImageFilePath()
        {
            var imageFilePath = string.Empty;
            // This uses the same backward search as isDisplayedImageFile. Points without their own
            // image therefore inherit the image of the nearest earlier point.
            for (var i = this.selectedCalibrationPointIndex; i >= 0; i--)
            {
                imageFilePath = this.calibrationPoint[i].getImageFilePath();
                if (imageFilePath != string.Empty)
                {
                    break;
                }
            }
            // The relative name is stored before it is combined with the directory, because
            // isDisplayedImageFile compares relative names.
            this.currentImageFileName = imageFilePath;
            if (imageFilePath == string.Empty)
            {
                return string.Empty;
            }
            // The relative name is combined with the master directory that setDirectoryPath set.
            return Path.Combine(this.masterDirectoryPath, imageFilePath);
        }

        public void clearResult()
        {
            // This resets the display strings and the result on every point. Because the measured
            // string is emptied, recalcurateResult skips these points until a new reading arrives.
            foreach (var p in this.calibrationPoint)
            {

                p.setMeasuredValue(string.Empty);
                p.setPercentOfSpec(string.Empty);
                p.setErrorRate(string.Empty);
                p.setResult(cCalibrationPoint.eResult.NONE);
            }
        }

        public void deleteCalibrationPoint()
        {
            // After this, every member that reads the table throws until setCalibrationPointTable
            // supplies a new array.
            this.calibrationPoint = null;
        }
    }
}
