/*
 * Turns rows of the reference-instrument section into instrument objects. The caller checks the
 * header, maps each column header to an index with sortColumnHeader, then passes each cell to
 * setData, which hands it to a per-column setter. setModel creates the instrument by reflection,
 * appends it to the shared list and makes it the current object that every later setter of the row
 * writes into, so the model cell must come first. Duplicates are found by scanning that list and a
 * per-function flag array, and once a voltage and a current instance of the dual-capable model
 * exist, an image name is chosen from their interfaces.
 */
using System;
using CalibrationClassLibrary;
using System.Linq;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace CalibrationClassLibrary
{
    /// <summary>
    /// Reference Instrument解析クラス
    /// </summary>
    class cReferenceInstrumentAnalyzer
    {
        internal const int NO_ERROR = 0;                                                                //正常終了

        internal const int INTERNAL_ERROR = -15;                                                        //内部エラー

        private const int INVALID_PARAMETER = -704;                                                     //パラメーターエラー

        private const int SETTING_CONFLICT = -706;                                                      //設定競合エラー

        private const int ILLEGAL_PARAMETER = -708;                                                     //パラメーエラー:指定の方法がおかしい

        #region 定数宣言

        private enum eHeader
        {
            HEADER                                                                                      //0:ヘッダ行

        }

        internal enum eColumn
        {
            MODEL,                                                                                  //0:機種名
            FUNCTION,                                                                               //1:機能(信号列)
            SERIAL_NUMBER,                                                                          //2:シリアル番号
            REMOTE_INTER_FACE,                                                                      //3:リモートインタフェース
            ADDRESS                                                                                 //4:アドレス
        }

        /// <summary>
        /// Header text per column without brackets; makeColumnHeader wraps it, so a header cell
        /// must read exactly &lt;Model&gt;, &lt;Function&gt;, &lt;SerialNumber&gt;,
        /// &lt;RemoteInterface&gt; or &lt;Address&gt;, case-sensitive.
        /// </summary>
        private readonly Dictionary<eColumn, string> COLUMN_CONVERTER = new Dictionary<eColumn, string>()
        {
            {eColumn.MODEL,COLUMN_MODEL },                                                          //0:機種名
            {eColumn.FUNCTION,COLUMN_FUNCTION },                                                    //1:機能(信号列)
            {eColumn.SERIAL_NUMBER,COLUMN_SERIAL_NUMBER },                                          //2:シリアル番号(IGNOREの場合は,同一機種のReference Instrumentのシリアル番号等が一致しない場合でもエラ〜にならない)
            {eColumn.REMOTE_INTER_FACE,COLUMN_REMOTE_INTER_FACE },                                  //3:リモートインタフェース
            {eColumn.ADDRESS,COLUMN_ADDRESS }                                                       //4:リモートインタフェース上のアドレス
        };

        private const int MAX_AC_REFERENCE_COUNT = 1;                                               //ACリファレンス機器の最大数

        private const int MAX_DC_REFERENCE_COUNT = 2;                                               //DCリファレンス機器の最大数

        private const int MAX_REFERENCE_COUNT = MAX_AC_REFERENCE_COUNT + MAX_DC_REFERENCE_COUNT;    //リファレンス機器の最大数

        #endregion 定数宣言

        #region 定数定義

        private const string HEADER = "# Reference Instruments #";

        private const string COLUMN_MODEL = "Model";

        private const string COLUMN_FUNCTION = "Function";

        private const string COLUMN_SERIAL_NUMBER = "SerialNumber";

        private const string COLUMN_REMOTE_INTER_FACE = "RemoteInterface";

        private const string COLUMN_ADDRESS = "Address";

        /// <summary>
        /// Only these exact, case-sensitive strings can be turned into objects; each must also
        /// match a class named 'c' plus the model in this namespace, which makeModel2Object looks
        /// up.
        /// </summary>
        private string[] enabledModel = { "LS3300", "2560A" };
        /// <summary>
        /// Keys are upper case because setRemoteInterface upper-cases the cell before the lookup,
        /// so 'usb', 'Usb-Tmc' and 'USB' all give USBTMC; each interface has two accepted
        /// spellings.
        /// </summary>
        private readonly Dictionary<string, cInstrument.eRemoteInterface> ENABLED_REMOTE_INTERFACE_CONVERT_TABLE = new Dictionary<string, cInstrument.eRemoteInterface>()
        {
            {"USB" , cInstrument.eRemoteInterface.USBTMC },
            {"USB-TMC" , cInstrument.eRemoteInterface.USBTMC },
            {"GPIB" , cInstrument.eRemoteInterface.GPIB },
            {"GP-IB" , cInstrument.eRemoteInterface.GPIB },
            {"ETHERNET" , cInstrument.eRemoteInterface.VXI11 },
            {"VXI-11" , cInstrument.eRemoteInterface.VXI11 },
        };

        private const string PATTERN_FUNCTION_VOLTAGE_REGEX = "V";

        private const string PATTERN_FUNCTION_CURRENT_REGEX = "A";

        private const string PATTERN_FUNCTION_DUAL_FUNCTION_REGEX = "VA";

        private const string IGNORED_REFERENCE_PREFIX = "#";

        /// <summary>
        /// Matches a first cell that begins with '#'; checkIgnoredReference reports such a row as
        /// ignored.
        /// </summary>
        private const string IGNORED_REFERENCE_REGEX = "^#";

        /// <summary>
        /// One serial number per unit in a single cell, e.g. 'S1;S2' gives unit 0 'S1' and unit 1
        /// 'S2'.
        /// </summary>
        private const char SERIAL_NUMBER_SPLITTER = ';';

        /// <summary>
        /// A unit given this word is stored, marked defined and ignored, and is exempt from the
        /// duplicate serial-number check.
        /// </summary>
        private const string IGNORED_SERIAL_NUMBER = "IGNORE";

        #endregion 定数定義

        #region Variable
        /// <summary>
        /// Every instrument created by makeModel2Object, in row order; the model and serial-number
        /// duplicate checks and the image selection all scan it.
        /// </summary>
        private List<cReferenceInstrument> referenceInstrumentList = new List<cReferenceInstrument>();

        /// <summary>
        /// The instrument of the row being parsed; every setter except setModel dereferences it, so
        /// they throw NullReferenceException if no model cell has been handled yet.
        /// </summary>
        private cReferenceInstrument referenceInstrument = null;

        private bool[] definedReferenceAC = Enumerable.Repeat(false, Enum.GetValues(typeof(cReferenceInstrument.eFunction)).Length).ToArray();

        /// <summary>
        /// One flag per function, indexed by the enum value; setFunction sets it when an instance
        /// of the dual-capable model claims that function, so a second claim fails until
        /// initializeAnalyzerProperty resets it.
        /// </summary>
        private bool[] definedReferenceDC = Enumerable.Repeat(false, Enum.GetValues(typeof(cReferenceInstrument.eFunction)).Length).ToArray();

        /// <summary>
        /// Image names used when the voltage instrument is on USBTMC, keyed by the current
        /// instrument's interface; the GPIB and VXI11 tables below follow the same scheme.
        /// </summary>
        private readonly Dictionary<cInstrument.eRemoteInterface, string> REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_USBTMC = new Dictionary<cInstrument.eRemoteInterface, string>()
        {
            {cInstrument.eRemoteInterface.USBTMC,  "2560A_USB_USB.png"},
            {cInstrument.eRemoteInterface.GPIB,     "2560A_USB_GPIB.png"},
            {cInstrument.eRemoteInterface.VXI11,    "2560A_USB_ETHERNET.png"},
        };
        private readonly Dictionary<cInstrument.eRemoteInterface, string> REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_GPIB = new Dictionary<cInstrument.eRemoteInterface, string>()
        {
            {cInstrument.eRemoteInterface.USBTMC,  "2560A_GPIB_USB.png"},
            {cInstrument.eRemoteInterface.GPIB,     "2560A_GPIB_GPIB.png"},
            {cInstrument.eRemoteInterface.VXI11,    "2560A_GPIB_ETHERNET.png"},
        };
        private readonly Dictionary<cInstrument.eRemoteInterface, string> REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_ETHERNET = new Dictionary<cInstrument.eRemoteInterface, string>()
        {
            {cInstrument.eRemoteInterface.USBTMC,  "2560A_ETHERNET_USB.png"},
            {cInstrument.eRemoteInterface.GPIB,     "2560A_ETHERNET_GPIB.png"},
            {cInstrument.eRemoteInterface.VXI11,    "2560A_ETHERNET_ETHERNET.png"},
        };
        #endregion Variable

        #region getter/setter
        /// <summary>
        /// Reference Instrumentの取得
        /// </summary>
        /// <returns>referenceInstrument</returns>
        internal cReferenceInstrument getReferenceInstrument()
        {
            return this.referenceInstrument;
        }

        /// <summary>
        /// Reference Instrumentの複数分の情報リストを取得
        /// </summary>
        /// <returns>referenceInstrumentList</returns>
        internal cReferenceInstrument[] getReferenceInstrumentList()
        {
            // ToArray copies the references into a new array, so changing the returned array
            // leaves the list alone, though the instrument objects are shared.
            return this.referenceInstrumentList.ToArray();
        }

        internal int getReferenceInstrumentListLength()
        {
            return this.referenceInstrumentList.Count;
        }
        #endregion getter/setter

        #region Clear Instrument's object
        /// <summary>
        /// Reference Instrumentの情報のクリア
        /// </summary>
        internal void clearReferenceInstrument()
        {
            // Drops only the current-row reference; the instrument stays in the list and still
            // counts in later duplicate checks.
            this.referenceInstrument = null;
        }

        internal void clearReferenceInstrumentList()
        {
            this.referenceInstrumentList.Clear();
        }
        #endregion Clear Instrument's object

        /// <summary>
        /// プロパティの初期化
        /// </summary>
        internal void initializeAnalyzerProperty()
        {
            // Rebuilds both flag arrays with one false entry per function value so a new parse can
            // claim functions again; the instrument list is emptied separately by
            // clearReferenceInstrumentList.
            this.definedReferenceAC = Enumerable.Repeat(false, Enum.GetValues(typeof(cReferenceInstrument.eFunction)).Length).ToArray();
            this.definedReferenceDC = Enumerable.Repeat(false, Enum.GetValues(typeof(cReferenceInstrument.eFunction)).Length).ToArray();
        }

        #region Setting Instrument's property
        /// <summary>
        /// ヘッダーの形を確認
        /// </summary>
        /// <param name="data">確認する文字列</param>
        /// <returns>True or False</returns>
        internal bool checkHeader(string[] data)
        {
            // Exact, case-sensitive comparison of the first cell only; data must hold at least one
            // element or indexing throws.
            return data[0].Equals(HEADER);
        }

        internal int getMaxColumnLength()
        {
            return Enum.GetValues(typeof(eColumn)).Length;
        }

        private string makeColumnHeader(eColumn column)
        {
            return "<" + COLUMN_CONVERTER[column] + ">";
        }

        /// <summary>
        /// Scans the columns in enum order and writes the index of the first header that matches,
        /// e.g. '&lt;Address&gt;' gives 4; on no match sortNumber keeps its old value and false is
        /// returned.
        /// </summary>
        internal bool sortColumnHeader(string data, ref int sortNumber)
        {
            for (int col = 0; col < Enum.GetValues(typeof(eColumn)).Length; col++)
            {
                if (data.Equals(makeColumnHeader((eColumn)col)))
                {
                    sortNumber = col;
                    return true;
                }
            }
            return false;
        }

        internal bool isSerialNumberColumn(string data)
        {
            return data.Equals(makeColumnHeader(eColumn.SERIAL_NUMBER));
        }

        private delegate int pSetter(string data);

        /// <summary>
        /// Rejects negative indexes. The dictionary is rebuilt on each call, and an index that has
        /// no entry in it returns NO_ERROR without touching the instrument.
        /// </summary>
        internal int setData(int column, string data)
        {
            if ((column < 0) || (Enum.GetValues(typeof(eColumn)).Length < column))
            {
                return INTERNAL_ERROR;
            }

            Dictionary<eColumn, pSetter> columnSetter = new Dictionary<eColumn, pSetter>()
            {
                {eColumn.MODEL , setModel },                                                            //機種名
                {eColumn.FUNCTION , setFunction },                                                      //機能
                {eColumn.SERIAL_NUMBER , setSerialNumber },                                             //シリアル番号
                {eColumn.REMOTE_INTER_FACE , setRemoteInterface },                                      //リモートインタフェース
                {eColumn.ADDRESS , setAddress },                                                        //リモートインタフェース上のアドレス
            };

            if (!columnSetter.TryGetValue((eColumn)column, out pSetter setter))
            {
                return NO_ERROR;
            }
            return setter(data);
        }

        private int makeModel2Object(string model)
        {
            //有効範囲外の場合はスルー
            if (Array.IndexOf(this.enabledModel, model) < 0)
            {
                return ILLEGAL_PARAMETER;
            }

            //ModelObject作成
            Type objType = Type.GetType(typeof(cTargetInstrument).Namespace + ".c" + model);
            // The type name is the cTargetInstrument namespace plus 'c' and the model;
            // Type.GetType with no assembly name searches only the calling assembly and mscorlib,
            // so an unfound class gives null and INTERNAL_ERROR.
            if (objType == null)
            {
                return INTERNAL_ERROR;
            }
            // Reflection calls the public parameterless constructor; the cast throws
            // InvalidCastException if the class found is not a cReferenceInstrument.
            this.referenceInstrument = (cReferenceInstrument)objType.InvokeMember(null, System.Reflection.BindingFlags.CreateInstance, null, null, null);
            if (this.referenceInstrument == null)
            {
                return INTERNAL_ERROR;
            }

            //リファレンス機器リストへの追加
            this.referenceInstrumentList.Add(this.referenceInstrument);

            return NO_ERROR;
        }

        private int setModel(string data)
        {
            if (data.Equals(string.Empty))
            {
                return INVALID_PARAMETER;
            }
            // The dual-capable model may be defined twice: the loop counts earlier instances and
            // fails when the count reaches two, so a third such row gets ILLEGAL_PARAMETER. Every
            // other model may appear only once.
            if (data.Equals("2560A"))
            {
                //2560Aは2台まで定義可能
                int definedCount = 0;
                foreach (cReferenceInstrument reference in this.referenceInstrumentList)
                {
                    if (data.Equals(reference.getDefinedModel()))
                    {
                        definedCount++;
                        if (definedCount >= 2)
                        {
                            return ILLEGAL_PARAMETER;
                        }
                    }
                }
            }
            else
            {
                foreach (cReferenceInstrument reference in this.referenceInstrumentList)
                {
                    if (data.Equals(reference.getDefinedModel()))
                    {
                        return ILLEGAL_PARAMETER;
                    }
                }
            }

            return this.makeModel2Object(data);
        }

        private int setFunction(string data)
        {
            // For the dual-capable model the cell must be exactly V, A or VA, which sets voltage,
            // current or both; for any other model the cell must be empty and every function is
            // set.
            if (this.referenceInstrument.getDefinedModel().Equals("2560A"))
            {
                if (data.Equals(string.Empty))
                {
                    return INVALID_PARAMETER;
                }

                if (data.Equals(PATTERN_FUNCTION_VOLTAGE_REGEX))
                {
                    this.referenceInstrument.setFunction(cReferenceInstrument.eFunction.VOLTAGE, true);
                }
                else if (data.Equals(PATTERN_FUNCTION_CURRENT_REGEX))
                {
                    this.referenceInstrument.setFunction(cReferenceInstrument.eFunction.CURRENT, true);
                }
                else if (data.Equals(PATTERN_FUNCTION_DUAL_FUNCTION_REGEX))
                {
                    this.referenceInstrument.setFunction(cReferenceInstrument.eFunction.VOLTAGE, true);
                    this.referenceInstrument.setFunction(cReferenceInstrument.eFunction.CURRENT, true);
                }
                else
                { 
                    return ILLEGAL_PARAMETER;
                }

                //既に他のインスタンスで使われていれば設定値に問題ありと判定
                foreach (cReferenceInstrument.eFunction flag in Enum.GetValues(typeof(cReferenceInstrument.eFunction)))
                {
                    if (this.referenceInstrument.hasFunction(flag))
                    {
                        if (this.definedReferenceDC[(int)flag])
                        {
                            return ILLEGAL_PARAMETER;
                        }
                        this.definedReferenceDC[(int)flag] = true;
                    }
                }
            }
            else
            {
                if (!data.Equals(string.Empty))
                {
                    return INVALID_PARAMETER;
                }
                foreach (cReferenceInstrument.eFunction flag in Enum.GetValues(typeof(cReferenceInstrument.eFunction)))
                {
                    this.referenceInstrument.setFunction(flag, true);
                }
            }
            
            return NO_ERROR;
        }

        private int setSerialNumber(string data)
        {
            // Trim removes only the outer spaces, so spaces around a ';' stay part of each serial
            // number; an empty cell yields a single empty entry.
            string[] serialNumbers = data.Trim().Split(SERIAL_NUMBER_SPLITTER);
            //ユニット数を超えた場合は,不正と判定
            if (serialNumbers.Length > this.referenceInstrument.getMaxUnit())
            {
                return INVALID_PARAMETER;
            }

            for (int unit = 0; unit < serialNumbers.Length; unit++)
            {
                //値に指定がない場合スルー
                if (!serialNumbers[unit].Equals(string.Empty) && !serialNumbers[unit].Equals(IGNORED_SERIAL_NUMBER))
                {
                    //ReferenceInstrumentに設定に問題ないかチェック
                    foreach (cReferenceInstrument reference in this.referenceInstrumentList)
                    {
                        for (int unCheckedData = 0; unCheckedData < reference.getMaxUnit(); unCheckedData++)
                        {
                            //既に他のインスタンスで使われていれば設定値に問題ありと判定
                            if (serialNumbers[unit].Equals(reference.getDefinedSerialNumber(unCheckedData)))
                            {
                                return ILLEGAL_PARAMETER;
                            }
                        }
                    }
                }

                // Empty entries still reach here and mark the unit undefined, while IGNORE marks
                // the unit both defined and ignored.
                this.referenceInstrument.setDefinedSerialNumber(unit, serialNumbers[unit]);
                this.referenceInstrument.setDefined(unit, !serialNumbers[unit].Equals(string.Empty));
                this.referenceInstrument.setIgnored(unit, serialNumbers[unit].Equals(IGNORED_SERIAL_NUMBER));
            }
            return NO_ERROR;
        }

        private int setRemoteInterface(string data)
        {
            if (data.Equals(string.Empty))
            {
                return INVALID_PARAMETER;
            }

            cInstrument.eRemoteInterface remoteInterface = cInstrument.eRemoteInterface.NONE;
            //有効範囲外ならばスルー
            if (!this.ENABLED_REMOTE_INTERFACE_CONVERT_TABLE.TryGetValue(data.ToUpper(), out remoteInterface))
            {
                return ILLEGAL_PARAMETER;
            }

            this.referenceInstrument.setRemoteInterface(remoteInterface);

            // The image choice is made again each time an instance of the dual-capable model gets
            // its interface, because only the second such row supplies the partner interface.
            if (this.referenceInstrument.getDefinedModel() == "2560A")
            {
                this.convert2560AWattageFunctionImageFileName();
            }
            return NO_ERROR;
        }
        /// <summary>
        /// Takes the last instance holding VOLTAGE and the last holding CURRENT but not VOLTAGE, so
        /// an instrument with both functions counts only as the voltage one. Nothing changes until
        /// both are present.
        /// </summary>
        private void convert2560AWattageFunctionImageFileName()
        { 
            cReferenceInstrument voltFunction = null;
            cReferenceInstrument ampFunction = null;
            foreach (cReferenceInstrument reference in this.referenceInstrumentList)
            {
                if (reference.getDefinedModel() == "2560A")
                { 
                    if(reference.hasFunction(cReferenceInstrument.eFunction.VOLTAGE))
                    {
                        voltFunction = reference;
                    }
                    else if(reference.hasFunction(cReferenceInstrument.eFunction.CURRENT))
                    {
                        ampFunction = reference;
                    }
                }
            }

            //VとAのプロパティチェック
            if (voltFunction == null || ampFunction == null)
            {
                return;
            }

            //VとAのRemoteInterfaceの組み合わせに応じて画像ファイル名を設定
            string fileName = string.Empty;

            cInstrument.eRemoteInterface voltRemoteInterface = voltFunction.getRemoteInterface();
            cInstrument.eRemoteInterface ampRemoteInterface = ampFunction.getRemoteInterface();

            // The voltage instrument's interface selects the table and the current instrument's
            // interface selects the entry, e.g. voltage on GPIB and current on USBTMC gives the
            // GPIB table's USBTMC entry. Both instruments then receive the same name.
            if (voltRemoteInterface == cInstrument.eRemoteInterface.USBTMC)
            {
                fileName = REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_USBTMC[ampRemoteInterface];
            }
            else if (voltRemoteInterface == cInstrument.eRemoteInterface.GPIB)
            {
                fileName = REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_GPIB[ampRemoteInterface];
            }
            else if (voltRemoteInterface == cInstrument.eRemoteInterface.VXI11)
            {
                fileName = REMOTE_INTERFACE_2_IMAGE_FILE_NAME_TABLE_FOR_2560A_VOLTAGE_DEFINED_ETHERNET[ampRemoteInterface];
            }

            ((c2560A)(object)voltFunction).setImageFileName(fileName);
            ((c2560A)(object)ampFunction).setImageFileName(fileName);
        }

        private int setAddress(string data)
        {
            //USBTMCなら勝手に設定
            if (this.referenceInstrument.getRemoteInterface() == cInstrument.eRemoteInterface.USBTMC)
            {
                // For USBTMC the cell is not read: the unit-0 serial number becomes the remote
                // parameter and its result is returned, so the serial-number cell must be handled
                // before this one.
                return this.referenceInstrument.setRemoteParameter(this.referenceInstrument.getDefinedSerialNumber(0));
            }

            //リモートインターフェイスの種類と整合性がとれていない場合スルー
            if (!this.referenceInstrument.checkRemoteParameter(data))
            {
                // The address is judged against the interface set earlier in the row, so the
                // interface cell must come before the address cell.
                return INVALID_PARAMETER;
            }

            this.referenceInstrument.setRemoteParameter(data);

            return NO_ERROR;
        }

        internal bool checkIgnoredReference(string[] data)
        {
            // Only the first cell is tested, so '#' at the start of any other cell has no effect;
            // data must not be empty.
            return Regex.IsMatch(data[0], IGNORED_REFERENCE_REGEX);
        }
        #endregion Setting Instrument's property

    }
}
