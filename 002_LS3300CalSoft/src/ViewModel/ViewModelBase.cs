/*
 * Holds the display, layout, interface and message state that the application's view models bind
 * to, with change notification raised through BindableBase. When a view model is built with a
 * MainWindowViewModel, nearly every property reads and writes the matching field on that object
 * instead of its own. All view models sharing that instance therefore see one common set of
 * settings. Without it, each instance keeps its own copy with the defaults declared here.
 * InstructionMessage and ReportMessage are the exception and always stay per instance. The virtual
 * lifecycle methods return true or do nothing here, giving subclasses defaults to override, while
 * the helpers at the end filter typed text, match start-up options and look up values in
 * int-to-string tables.
 */
using CalibrationClassLibrary;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace LS3300CalSoft.ViewModel
{
    /// <summary>
    /// Every setter calls RaisePropertyChanged, which comes from BindableBase since it is not
    /// defined in this class.
    /// </summary>
    public class ViewModelBase : BindableBase
    {
        /// <summary>
        /// When non-null, this is the store every delegating property reads from and writes to. It
        /// is public, so assigning another object later switches all those properties to that
        /// object's values at once.
        /// </summary>
        public MainWindowViewModel mainViewModel;

        /// <summary>
        /// Sizes the pattern column width arrays; PatternColumnWidth1 to 3 index them 0 to 2, so
        /// the count and those properties must change together.
        /// </summary>
        private const int NumberOfPatternColumn = 3;

        /// <summary>
        /// Sizes the point column width arrays; PointColumnWidthN uses index N-1, so a property for
        /// a column beyond this count would throw IndexOutOfRangeException.
        /// </summary>
        private const int NumberOfPointColumn = 9;

        /// <summary>
        /// Connection states of the reference device; referenceConnectedString maps each of the
        /// three to a display title.
        /// </summary>
        public enum eReferenceConnect
        {
            Reference_Disconnect,
            Reference_Mismatch,
            Reference_Match
        }

        /// <summary>操作方法</summary>
        public enum eReferenceDefine
        {
            Reference_Ignore,       // ポートリストを無視
            Reference_Null,         // ポートリストにない、あるいは通信では接続できない場合Nullに戻す
            Reference_Define        // ポートリストで指定されたポートにする
        }

        public enum eFileNameConfirmationDialogShowMode {
            /// <summary>解析開始のたびに表示</summary>
            ShownEveryTime,
            /// <summary>解析開始時に一度だけ表示</summary>
            ShownOnce,
            /// <summary>「Analysising will not start」で固定</summary>
            UnshownAndAlwaysNo,
            /// <summary>「Analysising start」で固定</summary>
            UnshownAndAlwaysYes
        }

        /// <summary>
        /// Per-instance map from connection state to resource title, read by
        /// GetReferenceConnectedString; a state without an entry yields an empty string there.
        /// </summary>
        protected Dictionary<eReferenceConnect, string> referenceConnectedString = new Dictionary<eReferenceConnect, string> {
            { eReferenceConnect.Reference_Disconnect, Properties.Resources.titleOfMissing },
            { eReferenceConnect.Reference_Mismatch, Properties.Resources.titleOfUnmatch },
            { eReferenceConnect.Reference_Match, Properties.Resources.titleOfMatched }
        };

        /// <summary>
        /// Used only while mainViewModel is null; otherwise the flag stored on mainViewModel is the
        /// one read and written.
        /// </summary>
        private bool isDemoMode = false;

        /// <summary>
        /// Same pattern as all delegating properties below: getter and setter pick mainViewModel's
        /// field when it exists, otherwise this instance's own field. The setter raises
        /// PropertyChanged only on this instance, so other view models bound to the same shared
        /// value are not notified by this call.
        /// </summary>
        public virtual bool IsDemoMode
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.isDemoMode;
                else return isDemoMode;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.isDemoMode = value;
                else isDemoMode = value;

                RaisePropertyChanged("IsDemoMode");
            }
        }

        // フォントサイズ
        private double fontsize = 18;
        /// <summary>
        /// The default of 18 applies only to a view model with no mainViewModel; with one, the
        /// shared value is used even if this field was never set.
        /// </summary>
        public virtual double FontSize
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.fontsize;
                else return fontsize;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.fontsize = value;
                else fontsize = value;

                RaisePropertyChanged("FontSize");

            }
        }

        // 校正エラー：有効
        private bool calibrationErrorValueView = true;
        /// <summary>
        /// Besides its own bindings, this flag gates CalibrationVisibilityPercentOfSpec and
        /// CalibrationVisibilityErrorValue when a mainViewModel exists. Setting it raises only its
        /// own change, so views bound to those two visibilities re-read them only when their own
        /// notifications fire.
        /// </summary>
        public virtual bool CalibrationErrorValueView
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.calibrationErrorValueView;
                else return calibrationErrorValueView;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationErrorValueView = value;
                else calibrationErrorValueView = value;

                RaisePropertyChanged("CalibrationErrorValueView");
            }
        }

        // 校正エラー：しきい値停止
        private bool calibrationErrorStop = false;
        public virtual bool CalibrationErrorStop
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.calibrationErrorStop;
                else return calibrationErrorStop;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationErrorStop = value;
                else calibrationErrorStop = value;

                RaisePropertyChanged("CalibrationErrorStop");
            }
        }

        // 校正エラー：しきい値値
        private int calibrationErrorThreshold = 70;
        /// <summary>
        /// Stored as given with no range check; the default of 70 holds only without a
        /// mainViewModel.
        /// </summary>
        public virtual int CalibrationErrorThreshold
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.calibrationErrorThreshold;
                else return calibrationErrorThreshold;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationErrorThreshold = value;
                else calibrationErrorThreshold = value;

                RaisePropertyChanged("CalibrationErrorThreshold");
            }
        }

        // 校正エラー表示：Tolerance
        private Visibility calibrationVisibilityTolerance = Visibility.Hidden;
        /// <summary>
        /// Hidden keeps the element's layout space, unlike the Collapsed that the PercentOfSpec and
        /// ErrorValue getters force.
        /// </summary>
        public virtual Visibility CalibrationVisibilityTolerance
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.calibrationVisibilityTolerance;
                else return calibrationVisibilityTolerance;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationVisibilityTolerance = value;
                else calibrationVisibilityTolerance = value;

                RaisePropertyChanged("CalibrationVisibilityTolerance");
            }
        }

        // 校正エラー表示：% of Spec
        private Visibility calibrationVisibilityPercentOfSpec = Visibility.Hidden;
        /// <summary>
        /// With a mainViewModel, the getter returns Collapsed whenever CalibrationErrorValueView is
        /// false, whatever is stored; e.g. stored Visible with the flag false gives Collapsed.
        /// Without a mainViewModel this rule does not apply and the stored value is returned as is.
        /// The setter still stores the value, so it shows again once the flag is true.
        /// </summary>
        public virtual Visibility CalibrationVisibilityPercentOfSpec
        {
            get
            {
                if (mainViewModel != null) 
                {
                    // パラメータ表示の場合は強制的に非表示
                    if (!CalibrationErrorValueView) return Visibility.Collapsed;
                    return mainViewModel.calibrationVisibilityPercentOfSpec;
                }
                else return calibrationVisibilityPercentOfSpec;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationVisibilityPercentOfSpec = value;
                else calibrationVisibilityPercentOfSpec = value;

                RaisePropertyChanged("CalibrationVisibilityPercentOfSpec");
            }
        }

        // 校正エラー表示：Judge
        private Visibility calibrationVisibilityJudge = Visibility.Hidden;
        public virtual Visibility CalibrationVisibilityJudge
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.calibrationVisibilityJudge;
                else return calibrationVisibilityJudge;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationVisibilityJudge = value;
                else calibrationVisibilityJudge = value;

                RaisePropertyChanged("CalibrationVisibilityJudge");
            }
        }

        // 校正エラー表示：Error值
        private Visibility calibrationVisibilityErrorValue = Visibility.Hidden;
        /// <summary>
        /// Same rule as CalibrationVisibilityPercentOfSpec: with a mainViewModel and
        /// CalibrationErrorValueView false the result is Collapsed regardless of the stored value,
        /// which comes back when the flag is true.
        /// </summary>
        public virtual Visibility CalibrationVisibilityErrorValue
        {
            get
            {
                if (mainViewModel != null) 
                {
                    // グラフ表示の場合は強制的に非表示
                    if (!CalibrationErrorValueView) return Visibility.Collapsed;
                    return mainViewModel.calibrationVisibilityErrorValue;
                }
                else return calibrationVisibilityErrorValue;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.calibrationVisibilityErrorValue = value;
                else calibrationVisibilityErrorValue = value;

                RaisePropertyChanged("CalibrationVisibilityErrorValue");
            }
        }
        
        /// <summary>
        /// Two slots, read by GridSplitterHeight1 at index 0 and GridSplitterHeight2 at index 1;
        /// writes replace an element of whichever array is in use, the one on mainViewModel or this
        /// one.
        /// </summary>
        private GridLength[] gridSplitterHeight = new GridLength[2];

        /// <summary>
        /// GridLength is a struct, so the getter hands out a copy and a new size only reaches the
        /// store through the setter.
        /// </summary>
        public virtual GridLength GridSplitterHeight1
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.gridSplitterHeight[0];
                else return gridSplitterHeight[0];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.gridSplitterHeight[0] = value;
                else gridSplitterHeight[0] = value;

                RaisePropertyChanged("GridSplitterHeight1");
            }
        }

        public virtual GridLength GridSplitterHeight2
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.gridSplitterHeight[1];
                else return gridSplitterHeight[1];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.gridSplitterHeight[1] = value;
                else gridSplitterHeight[1] = value;

                RaisePropertyChanged("GridSplitterHeight2");
            }
        }

        /// <summary>
        /// Same two-slot layout as gridSplitterHeight, for GridSplitterWidth1 and
        /// GridSplitterWidth2.
        /// </summary>
        private GridLength[] gridSplitterWidth = new GridLength[2];

        public virtual GridLength GridSplitterWidth1
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.gridSplitterWidth[0];
                else return gridSplitterWidth[0];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.gridSplitterWidth[0] = value;
                else gridSplitterWidth[0] = value;

                RaisePropertyChanged("GridSplitterWidth1");
            }
        }

        public virtual GridLength GridSplitterWidth2
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.gridSplitterWidth[1];
                else return gridSplitterWidth[1];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.gridSplitterWidth[1] = value;
                else gridSplitterWidth[1] = value;

                RaisePropertyChanged("GridSplitterWidth2");
            }
        }

        /// <summary>
        /// One element per pattern column, holding the struct default until a setter stores a
        /// width; PatternColumnWidth1 to 3 read and write elements 0 to 2 in place.
        /// </summary>
        private DataGridLength[] patternColumnWidth = new DataGridLength[NumberOfPatternColumn];

        public virtual DataGridLength PatternColumnWidth1
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.patternColumnWidth[0];
                else return patternColumnWidth[0];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.patternColumnWidth[0] = value;
                else patternColumnWidth[0] = value;

                RaisePropertyChanged("PatternColumnWidth1");
            }
        }

        public virtual DataGridLength PatternColumnWidth2
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.patternColumnWidth[1];
                else return patternColumnWidth[1];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.patternColumnWidth[1] = value;
                else patternColumnWidth[1] = value;

                RaisePropertyChanged("PatternColumnWidth2");
            }
        }

        public virtual DataGridLength PatternColumnWidth3
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.patternColumnWidth[2];
                else return patternColumnWidth[2];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.patternColumnWidth[2] = value;
                else patternColumnWidth[2] = value;

                RaisePropertyChanged("PatternColumnWidth3");
            }
        }

        /// <summary>
        /// Kept apart from patternColumnWidth; nothing in this class fills it, and it is exposed
        /// whole through RecalcuratedPatternColumnWidth.
        /// </summary>
        private DataGridLength[] recalcuratedPatternColumnWidth = new DataGridLength[NumberOfPatternColumn];

        /// <summary>
        /// Returns the array reference itself, so a caller writing an element changes the store
        /// directly and no PropertyChanged is raised. The setter swaps the whole reference, also
        /// without notification.
        /// </summary>
        public virtual DataGridLength[] RecalcuratedPatternColumnWidth
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.recalcuratedPatternColumnWidth;
                else return recalcuratedPatternColumnWidth;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.recalcuratedPatternColumnWidth = value;
                else recalcuratedPatternColumnWidth = value;
            }
        }

        /// <summary>
        /// One element per point column; PointColumnWidthN uses element N-1.
        /// </summary>
        private DataGridLength[] pointColumnWidth = new DataGridLength[NumberOfPointColumn];

        public virtual DataGridLength PointColumnWidth1
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[0];
                else return pointColumnWidth[0];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[0] = value;
                else pointColumnWidth[0] = value;

                RaisePropertyChanged("PointColumnWidth1");
            }
        }

        public virtual DataGridLength PointColumnWidth2
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[1];
                else return pointColumnWidth[1];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[1] = value;
                else pointColumnWidth[1] = value;

                RaisePropertyChanged("PointColumnWidth2");
            }
        }

        public virtual DataGridLength PointColumnWidth3
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[2];
                else return pointColumnWidth[2];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[2] = value;
                else pointColumnWidth[2] = value;

                RaisePropertyChanged("PointColumnWidth3");
            }
        }

        public virtual DataGridLength PointColumnWidth4
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[3];
                else return pointColumnWidth[3];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[3] = value;
                else pointColumnWidth[3] = value;

                RaisePropertyChanged("PointColumnWidth4");
            }
        }

        public virtual DataGridLength PointColumnWidth5
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[4];
                else return pointColumnWidth[4];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[4] = value;
                else pointColumnWidth[4] = value;

                RaisePropertyChanged("PointColumnWidth5");
            }
        }

        public virtual DataGridLength PointColumnWidth6
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[5];
                else return pointColumnWidth[5];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[5] = value;
                else pointColumnWidth[5] = value;

                RaisePropertyChanged("PointColumnWidth6");
            }
        }

        public virtual DataGridLength PointColumnWidth7
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[6];
                else return pointColumnWidth[6];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[6] = value;
                else pointColumnWidth[6] = value;

                RaisePropertyChanged("PointColumnWidth7");
            }
        }

        public virtual DataGridLength PointColumnWidth9
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.pointColumnWidth[8];
                else return pointColumnWidth[8];
            }

            set
            {
                if (mainViewModel != null) mainViewModel.pointColumnWidth[8] = value;
                else pointColumnWidth[8] = value;

                RaisePropertyChanged("PointColumnWidth9");
            }
        }

        /// <summary>
        /// Exposed whole through RecalcuratedPointColumnWidth, with the same reference behaviour as
        /// the pattern version.
        /// </summary>
        private DataGridLength[] recalcuratedPointColumnWidth = new DataGridLength[NumberOfPointColumn];

        /// <summary>
        /// Like RecalcuratedPatternColumnWidth, the getter hands out the live array, and neither
        /// element writes nor whole replacement raise PropertyChanged.
        /// </summary>
        public virtual DataGridLength[] RecalcuratedPointColumnWidth
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.recalcuratedPointColumnWidth;
                else return recalcuratedPointColumnWidth;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.recalcuratedPointColumnWidth = value;
                else recalcuratedPointColumnWidth = value;
            }
        }

        /// <summary>
        /// Stored without any character check, unlike the port, GPIB and Ethernet parameters below.
        /// </summary>
        private string targetInterfaceParameter = "";

        public virtual string TargetInterfaceParameter
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetInterfaceParameter;
                else return targetInterfaceParameter;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.targetInterfaceParameter = value;
                else targetInterfaceParameter = value;

                RaisePropertyChanged("TargetInterfaceParameter");
            }
        }

        private string targetRs232PortNo = "";

        /// <summary>
        /// インターフェイスポート番号
        /// </summary>
        public virtual string TargetRs232PortNo
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetRs232PortNo;
                else return targetRs232PortNo;
            }

            set
            {
                // Accepts only strings made entirely of ASCII digits, including the empty string;
                // e.g. "3" and "" are stored, "COM3" is dropped. PropertyChanged fires either way,
                // so a bound control re-reads and shows the unchanged value after a rejected
                // entry. A null value makes Regex.IsMatch throw ArgumentNullException.
                if(Regex.IsMatch(value, @"^[0-9]*$"))
                {
                    if (mainViewModel != null) mainViewModel.targetRs232PortNo = value;
                    else targetRs232PortNo = value;
                }

                RaisePropertyChanged("TargetRs232PortNo");
            }
        }

        /// <summary>
        /// Defaults to "1" rather than empty, but only for a view model without a mainViewModel.
        /// </summary>
        private string targetGpibParameter = "1";

        public virtual string TargetGpibParameter
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetGpibParameter;
                else return targetGpibParameter;
            }

            set
            {
                // Same digit-only filter as TargetRs232PortNo: "12" is kept, "12a" is dropped, and
                // the old value is announced again.
                if(Regex.IsMatch(value, @"^[0-9]*$"))
                {
                    if (mainViewModel != null) mainViewModel.targetGpibParameter = value;
                    else targetGpibParameter = value;
                }

                RaisePropertyChanged("TargetGpibParameter");
            }
        }

        private string targetEthernetParameter = "";

        public virtual string TargetEthernetParameter
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetEthernetParameter;
                else return targetEthernetParameter;
            }

            set
            {
                if(Regex.IsMatch(value, @"^[0-9.]*$"))
                {
                    if (mainViewModel != null) mainViewModel.targetEthernetParameter = value;
                    else targetEthernetParameter = value;
                }

                RaisePropertyChanged("TargetEthernetParameter");
            }
        }

        private string targetGpibTerminator = "";

        public virtual string TargetGpibTerminator
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetGpibTerminator;
                else return targetGpibTerminator;
            }

            set
            {
                // Stored as given; this terminator and the RS-232 settings below accept any
                // string.
                if (mainViewModel != null) mainViewModel.targetGpibTerminator = value;
                else targetGpibTerminator = value;

                RaisePropertyChanged("TargetGpibTerminator");
            }
        }

        private string targetRs232Baudrate = "";

        public virtual string TargetRs232Baudrate
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetRs232Baudrate;
                else return targetRs232Baudrate;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.targetRs232Baudrate = value;
                else targetRs232Baudrate = value;

                RaisePropertyChanged("TargetRs232Baudrate");
            }
        }

        private string targetRs232Format = "";

        public virtual string TargetRs232Format
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetRs232Format;
                else return targetRs232Format;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.targetRs232Format = value;
                else targetRs232Format = value;

                RaisePropertyChanged("TargetRs232Format");
            }
        }

        private string targetRs232Handshake = "";

        public virtual string TargetRs232Handshake
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetRs232Handshake;
                else return targetRs232Handshake;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.targetRs232Handshake = value;
                else targetRs232Handshake = value;

                RaisePropertyChanged("TargetRs232Handshake");
            }
        }

        private string targetRs232Terminator = "";

        public virtual string TargetRs232Terminator
        {
            get
            {
                if (mainViewModel != null) return mainViewModel.targetRs232Terminator;
                else return targetRs232Terminator;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.targetRs232Terminator = value;
                else targetRs232Terminator = value;

                RaisePropertyChanged("TargetRs232Terminator");
            }
        }

        /// <summary>
        /// 解析開始時のファイル名の確認ダイアログの表示モード
        /// </summary>
        private eFileNameConfirmationDialogShowMode fileNameConfirmationDialogShowMode = eFileNameConfirmationDialogShowMode.ShownEveryTime;

        /// <summary>
        /// 解析開始時のファイル名の確認ダイアログの表示モード
        /// </summary>
        public eFileNameConfirmationDialogShowMode FileNameConfirmationDialogShowMode
        {
            // Not virtual, unlike the other delegating properties, so subclasses cannot override
            // it. It follows the same mainViewModel-or-own rule and starts at ShownEveryTime when
            // stored locally.
            get
            {
                if (mainViewModel != null) return mainViewModel.fileNameConfirmationDialogShowMode;
                else return fileNameConfirmationDialogShowMode;
            }

            set
            {
                if (mainViewModel != null) mainViewModel.fileNameConfirmationDialogShowMode = value;
                else fileNameConfirmationDialogShowMode = value;

                RaisePropertyChanged("FileNameConfirmationDialogShowMode");
            }
        }

        /// <summary>
        /// Never delegated to mainViewModel, so each view model keeps its own instruction text.
        /// </summary>
        private string instructionMessage = "";

        public virtual string InstructionMessage
        {
            get
            {
                return instructionMessage;
            }

            set
            {
                instructionMessage = value;
                RaisePropertyChanged("InstructionMessage");
            }
        }

        /// <summary>
        /// Per instance like instructionMessage; setReportMessage builds on it.
        /// </summary>
        private string reportMessage = "";

        public virtual string ReportMessage
        {
            get
            {
                return reportMessage;
            }

            set
            {
                reportMessage = value;
                RaisePropertyChanged("ReportMessage");
            }
        }

        /// <summary>
        /// 数値入力チェック
        /// </summary>
        public virtual void textBoxOfResultValuePreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // 半角の数値と.以外は無効
            Regex regex = new Regex("^[0-9|.|+|-]+$");
            // Only the text typed in this event is checked, not the box's full contents. Setting
            // Handled to true cancels the input, so "5", "." or "-" get through, while "a" or a
            // full-width digit is blocked.
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>
        /// 文字入力チェック
        /// </summary>
        public virtual void textBoxOfSerialNumberPreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allows character codes 0x20 to 0x7F, that is the space, printable ASCII and 0x7F. A
            // typed "A" passes, while Japanese or full-width characters are cancelled.
            Regex regex = new Regex(@"^[\x20-\x7F]+$");
            e.Handled = !regex.IsMatch(e.Text);
        }

        /// <summary>コンストラクタ</summary>
        public ViewModelBase()
        {
            // Null selects the local backing fields for every delegating property.
            mainViewModel = null;
        }

        /// <summary>コンストラクタ</summary>
        public ViewModelBase(MainWindowViewModel main)
        {
            // Passing a MainWindowViewModel makes this instance read and write that object's
            // settings; passing null behaves like the parameterless constructor.
            mainViewModel = main;
        }

        /// <summary>
        /// The default activation succeeds unconditionally. Subclasses can override this,
        /// CanActive, Continue, Update, initialize, finalize and EndExecute to add behaviour.
        /// </summary>
        public virtual bool Active()
        {
            return true;
        }

        public virtual bool CanActive()
        {   
            return true;
        }

        public virtual void Continue()
        {
        }

        public virtual void Update()
        {
        }

        protected virtual void initialize()
        {
        }

        protected virtual void finalize()
        {
        }

        internal virtual bool EndExecute()
        {
            return true;
        }

        /// <summary>
        /// Lowercases each argument but not key, so key must already be lowercase to match; e.g.
        /// key "/demo" with args {"/DEMO"} returns true, key "/Demo" never does. Null lineArgs
        /// returns false, a null element would throw NullReferenceException at ToLower, and the
        /// loop stops at the first hit.
        /// </summary>
        public virtual bool IsStartUpOption(string key, string[] lineArgs)
        {
            bool ret = false;
            if (lineArgs == null)
            {
                return ret;
            }

            foreach (string s in lineArgs)
            {
                if (key == s.ToLower())
                {
                    ret = true;
                    break;
                }
            }

            return ret;
        }

        /// <summary>
        /// The default returns null for every state, meaning no instruction text, so callers need
        /// to handle null.
        /// </summary>
        protected virtual String getInstructionString(int state)
        {
            return null;
        }

        protected string GetReferenceConnectedString(eReferenceConnect status)
        {
            // status値が範囲外であればNull文字列を返却
            string _ret = "";

            // TryGetValue leaves _ret null on a miss, so the explicit "" below is what keeps the
            // result non-null, e.g. for an int cast to the enum outside its three values.
            if (referenceConnectedString.TryGetValue(status, out _ret))
            {
                return _ret;
            }

            return "";
        }

        protected void setInstructionMessage(string message)
        {
            InstructionMessage = message;
        }

        /// <summary>
        /// With add true, message is appended, preceded by CRLF unless the report is empty: "" then
        /// "A" gives "A", then "B" gives "A\r\nB". With add false the report is replaced. Each path
        /// assigns ReportMessage once, raising one PropertyChanged.
        /// </summary>
        protected void setReportMessage(string message, bool add = false)
        {
            if(add)
            {
                if (ReportMessage == "")
                {
                    ReportMessage += message;
                }
                else
                {
                    ReportMessage += "\r\n" + message;
                }
            }
            else
            {
                ReportMessage = message;
            }

        }

        /// <summary>テーブルから指定した値を取得する</summary>
        public virtual string getValue(int s, Dictionary<int, string> table)
        {
            string _s = "";

            // Returns null, not "", for a missing key; e.g. table {1:"A"} with s 2 gives null. A
            // null table throws at TryGetValue.
            if (table.TryGetValue(s, out _s))
            {
                return _s;
            }

            return null;
        }

        /// <summary>テーブルから指定した物理設定番号取得する</summary>
        public virtual int getKey(String s, Dictionary<int, string> table)
        {
            // -1 marks not found, so a table that really uses -1 as a key cannot be told apart
            // from a miss.
            int key = -1;

            // Linear search by value using ordinal string equality; e.g. {3:"B", 5:"C"} with "C"
            // gives 5. If several keys share the value, the first one enumerated wins, and
            // Dictionary does not guarantee that order.
            foreach (var item in table)
            {
                if (item.Value == s)
                {
                    // 見つかったら、キーを渡して抜ける
                    key = item.Key;
                    break;
                }
            }

            return key;
        }
    }
}
