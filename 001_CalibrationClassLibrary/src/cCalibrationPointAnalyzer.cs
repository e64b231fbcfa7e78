/*
 * Turns the cells of a calibration points table into cCalibrationPoint objects, checking each cell
 * against the target instrument and the list of reference instruments, and then derives the
 * expected value and tolerance limits for the current point. Both instrument descriptions are set
 * first, makeCalibrationPoint opens each row, and setData routes each cell by column index to a
 * per-column setter that returns a status code. Setters read values that earlier columns stored on
 * the current point, so the checks only hold when cells are applied in the column enum's order. A
 * pending '#' user command is attached to the next point created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CalibrationClassLibrary
{
    ///===========================================================================
    /// <summary>
    /// 校正用点情報の解析
    /// </summary>
    ///===========================================================================
    internal class cCalibrationPointAnalyzer
    {
        //=====================================================================
        // ■定数
        //=====================================================================
        internal const int NO_ERROR = 0;
        /// <summary>
        /// Returned by setData when the column index has no setter. Like NO_ERROR it is internal,
        /// so callers can compare against it; the codes below stay private and reach callers only
        /// as numbers.
        /// </summary>
        internal const int INTERNAL_ERROR = -15;
        /// <summary>
        /// Returned for a blank cell where a value is required, a cell that fails its format
        /// pattern, or a non-blank cell in a column that the chosen function or AC/DC mode does not
        /// use.
        /// </summary>
        private const int INVALID_PARAMETER = -704;
        /// <summary>
        /// Returned when a value is well formed but clashes with an earlier column or with what the
        /// instruments provide, such as AC with no AC-capable reference instrument.
        /// </summary>
        private const int SETTING_CONFLICT = -706;
        /// <summary>
        /// Returned when a value parses but falls outside a limit: power factor magnitude above 1,
        /// resolution above 9, percent outside 0 to 100, or a level that a reference or target
        /// instrument cannot reach.
        /// </summary>
        private const int PARAMETER_OUT_OF_RANGE = -707;
        /// <summary>
        /// Returned for a keyword missing from a lookup table, or for a range, element or sensor
        /// value that the target instrument does not define.
        /// </summary>
        private const int ILLEGAL_PARAMETER = -708;

        /// <summary>
        /// Compared exactly, case and spaces included, against the first cell by checkHeader.
        /// </summary>
        private const string HEADER = "# Points #";
        private const string COLUMN_ACDC = "ACDC";
        private const string COLUMN_FUNCTION = "Function";
        private const string COLUMN_ELEMENT = "Element";
        private const string COLUMN_VOLTAGE_RANGE = "VoltageRange";
        private const string COLUMN_VOLTAGE_LEVEL = "VoltageLevel";
        private const string COLUMN_CURRENT_RANGE = "CurrentRange";
        private const string COLUMN_CURRENT_LEVEL = "CurrentLevel";
        private const string COLUMN_SENSOR_RATIO = "SensorRatio";
        private const string COLUMN_FREQUENCY = "Frequency";
        private const string COLUMN_PF_DIRECTION = "PowerFactorDirection";
        private const string COLUMN_PF_VALUE = "PowerFactorValue";
        private const string COLUMN_RESOLUTION = "Resolution";
        private const string COLUMN_SI_PREFIX = "SiPrefix";
        private const string COLUMN_UNIT = "Unit";
        private const string COLUMN_ITEM = "Item";
        private const string COLUMN_ERROR_STYLE = "ErrorStyle";
        private const string COLUMN_ERROR_PARAMETER = "ErrorParameter";
        private const string COLUMN_ERROR_PARAMETER_1 = "ErrorParameter1";
        private const string COLUMN_ERROR_PARAMETER_2 = "ErrorParameter2";
        private const string COLUMN_ERROR_PARAMETER_3 = "ErrorParameter3";
        private const string COLUMN_IMAGE_FILE_PATH = "ImagePath";
        private const string COLUMN_GENERATED_VALUE = "GeneratedValue";
        private const string COLUMN_MEASURED_VALUE = "MeasuredValue";
        private const string COLUMN_MIN_TOLERANCE = "MinTolerance";
        private const string COLUMN_MAX_TOLERANCE = "MaxTolerance";
        /// <summary>
        /// The header tag text differs from the constant's name: the percent-of-spec column is
        /// written as &lt;ErrorRatio1&gt; and the error-rate column as &lt;ErrorRatio2&gt;.
        /// </summary>
        private const string COLUMN_PERCENT_OF_SPEC = "ErrorRatio1";
        private const string COLUMN_ERROR_RATE = "ErrorRatio2";
        private const string COLUMN_RESULT = "Result";

        // ユーザコマンド
        private const string USER_COMMAND_PREFIX = "#";
        /// <summary>
        /// TrimStart with this character removes every leading '#', not just the first one.
        /// </summary>
        private const char USER_COMMAND_SYMBOL = '#';

        // Element
        private const int MIN_ELEMENT = 1;
        /// <summary>
        /// A numeric element must lie in 1 to 6 inclusive before the target instrument is asked
        /// whether it defines it.
        /// </summary>
        private const int MAX_ELEMENT = 6;
        /// <summary>
        /// Accepted in the Element column in place of a number. It marks the point as a sum over
        /// elements and switches on the power multipliers in calcurateErrorGeneratedValue.
        /// </summary>
        private const string ELEMENT_SIGMA = "SIGMA";

        // SIプレフィックス
        private const string SI_PREFIX_SYMBOL_EXA   = "E";
        private const string SI_PREFIX_SYMBOL_PETA  = "P";
        private const string SI_PREFIX_SYMBOL_TERA  = "T";
        private const string SI_PREFIX_SYMBOL_GIGA  = "G";
        private const string SI_PREFIX_SYMBOL_MEGA  = "M";
        private const string SI_PREFIX_SYMBOL_KILO  = "k";
        /// <summary>
        /// Stands for no prefix. Its table entry has exponent 0, so a blank SiPrefix cell is
        /// accepted.
        /// </summary>
        private const string SI_PREFIX_SYMBOL_NONE  = "";
        private const string SI_PREFIX_SYMBOL_MILLI = "m";
        private const string SI_PREFIX_SYMBOL_MICRO = "u";
        private const string SI_PREFIX_SYMBOL_NANO  = "n";
        private const string SI_PREFIX_SYMBOL_PICO  = "p";
        private const string SI_PREFIX_SYMBOL_FEMTO = "f";

        // SIプレフィックスの10の乗数
        private const int EXPONENT_EXA   =  18;
        private const int EXPONENT_PETA  =  15;
        private const int EXPONENT_TERA  =  12;
        private const int EXPONENT_GIGA  =   9;
        private const int EXPONENT_MEGA  =   6;
        private const int EXPONENT_KILO  =   3;
        private const int EXPONENT_NONE  =   0;
        private const int EXPONENT_MILLI =  -3;
        private const int EXPONENT_MICRO =  -6;
        private const int EXPONENT_NANO  =  -9;
        private const int EXPONENT_PICO  = -12;
        private const int EXPONENT_FEMTO = -15;

        // 単位
        private const string UNIT_NONE         = "";
        private const string UNIT_VOLTAGE      = "V";
        private const string UNIT_CURRENT      = "A";
        private const string UNIT_WATTAGE      = "W";
        private const string UNIT_VAR          = "var";
        private const string UNIT_VA           = "VA";
        private const string UNIT_DEG          = "DEG";
        private const string UNIT_FREQUENCY    = "Hz";
        // 形状誤差用単位
        private const string UNIT_PERCENT      = "%";

        // 測定量
        private const string ITEM_RMS     = "RMS";
        private const string ITEM_MEAN    = "MEAN";
        private const string ITEM_DC      = "DC";

        // 誤差の表し方
        private const string ERROR_STYLE_NONE     = "";
        private const string ERROR_STYLE_ABSOLUTE = "ABSOLUTE";
        private const string ERROR_STYLE_RELATIVE = "RELATIVE";
        private const string ERROR_STYLE_PERCENT  = "PERCENT";

        // 外部スケーリングモード接頭辞
        private const string EXT_PREFIX_SYMBOL = "EXT";

        // 数値書式
        private const string SIGN_REGEX             = @"[+-]?";                                                                                                                                              // 符号
        /// <summary>
        /// One or more digits, optionally preceded by a dot and more digits. "5", ".5" and "1.25"
        /// match; "5." does not, because a digit must follow the dot. No sign is included.
        /// </summary>
        private const string MANTISSA_REGEX         = @"[0-9]*[.]?[0-9]+";                                                                                                                                   // 仮数
        private const string EXPONENT_REGEX         = @"[+-]?[0-9]+";                                                                                                                                        // 指数
        /// <summary>
        /// The same letter E is also the exa prefix. In the patterns below, an E followed by digits
        /// is taken as an exponent first, so "1E3" reads as 1000, while "1EV" only matches as exa
        /// volts.
        /// </summary>
        private const string EXPONENTIAL_REGEX      = @"[Ee]";                                                                                                                                               // 指数記号
        private const string E_NOTATION_REGEX       = @"([Ee][+-]?[0-9]+)?";                                                                                                                                 // 指数部
        /// <summary>
        /// An optional character class of the single-letter prefixes; the empty no-prefix symbol
        /// adds nothing to the class. Matching is case sensitive, so "m" is milli and "M" is mega.
        /// </summary>
        private const string SI_PREFIX_SYMBOL_REGEX = @"[" + SI_PREFIX_SYMBOL_EXA + SI_PREFIX_SYMBOL_PETA + SI_PREFIX_SYMBOL_TERA + SI_PREFIX_SYMBOL_GIGA + SI_PREFIX_SYMBOL_MEGA + SI_PREFIX_SYMBOL_KILO + SI_PREFIX_SYMBOL_MILLI + SI_PREFIX_SYMBOL_MICRO + SI_PREFIX_SYMBOL_NANO + SI_PREFIX_SYMBOL_PICO + SI_PREFIX_SYMBOL_FEMTO + @"]?"; // SIプレフィックス記号
        /// <summary>
        /// VA is listed before V so that, in the unanchored value pattern, an apparent-power unit
        /// is captured whole. With V first, the trailing A would fall outside the match and be
        /// copied into every group that convertString2Double extracts.
        /// </summary>
        private const string ANY_UNIT_REGEX         = "(" + UNIT_VA + "|" + UNIT_VOLTAGE + "|" + UNIT_CURRENT + "|" + UNIT_WATTAGE + "|" + UNIT_VAR + "|" + UNIT_DEG + "|" + UNIT_FREQUENCY + "|" + UNIT_PERCENT + ")"; // 全単位

        // 置換置換文字列
        private const string SIGN_REPLACEABLE           = @"(?<SIGN>" + SIGN_REGEX + ")";
        private const string MANTISSA_REPLACEABLE       = @"(?<MANTISSA>" + MANTISSA_REGEX + ")";
        private const string E_NOTATION_REPLACEABLE     = @"(" + EXPONENTIAL_REGEX + @"(?<EXPONENT>" + EXPONENT_REGEX + "))?";
        private const string SI_PREFIX_REPLACEABLE      = "(?<SI_PREFIX>" + SI_PREFIX_SYMBOL_REGEX + ")";
        private const string UNIT_REPLACEABLE           = "(?<UNIT>"+ ANY_UNIT_REGEX + ("(" + "/" + ANY_UNIT_REGEX + ")" + "?") + ")?";
        /// <summary>
        /// Unanchored pattern holding the named groups SIGN, MANTISSA, EXPONENT, SI_PREFIX and
        /// UNIT, where UNIT may be a ratio such as V/A. convertString2Double replaces the match by
        /// one group at a time, so "-1.2E3mV" yields "-", "1.2", "3" and "m".
        /// </summary>
        private const string VALUE_REPLACEABLE          = @"(?<SIGN>" + SIGN_REGEX + ")" + @"(?<MANTISSA>" + MANTISSA_REGEX + ")" + @"(" + EXPONENTIAL_REGEX + @"(?<EXPONENT>" + EXPONENT_REGEX + "))?" + "(?<SI_PREFIX>" + SI_PREFIX_SYMBOL_REGEX + ")" + "(?<UNIT>" + ANY_UNIT_REGEX + ("(" + "/" + ANY_UNIT_REGEX + ")" + "?") + ")?";

        // 置換後文字列
        private const string SIGN_REPLACED           = @"${SIGN}";
        private const string MANTISSA_REPLACED       = @"${MANTISSA}";
        private const string EXPONENT_REPLACED       = @"${EXPONENT}";
        private const string SI_PREFIX_REPLACED      = @"${SI_PREFIX}";

        // 電圧正規表現
        private const string VOLTAGE_REGEX = @"^" + SIGN_REGEX + MANTISSA_REGEX + E_NOTATION_REGEX + "(" + SI_PREFIX_SYMBOL_REGEX + UNIT_VOLTAGE + ")?" + @"$";

        // 電流正規表現
        private const string CURRENT_REGEX = @"^" + SIGN_REGEX + MANTISSA_REGEX + E_NOTATION_REGEX + "(" + SI_PREFIX_SYMBOL_REGEX + UNIT_CURRENT + ")?" + @"$";

        // 外部センサモード正規表現
        private const string EXT_REGEX = @"^" + EXT_PREFIX_SYMBOL + " *" + MANTISSA_REGEX + E_NOTATION_REGEX + "(" + SI_PREFIX_SYMBOL_REGEX + UNIT_VOLTAGE + ")?" + @"$";

        // センサ変倍比正規表現
        private const int SENSOR_RATIO_V_2_MV_CONSTANT = 1000;
        /// <summary>
        /// Unsigned mantissa, optional SI prefix and the literal unit V/A, with no exponent form.
        /// "10mV/A" and "2V/A" match; "10mV" does not.
        /// </summary>
        private const string SENSOR_RATIO_REGEX = @"^" + MANTISSA_REGEX + SI_PREFIX_SYMBOL_REGEX + UNIT_VOLTAGE + "/" + UNIT_CURRENT +  @"$";
        /// <summary>
        /// Unsigned mantissa followed directly by A, with no prefix or exponent. "50A" matches;
        /// "50mA" and "50" do not.
        /// </summary>
        private const string SCALING_CONSTAT_REGEX = @"^" + MANTISSA_REGEX + UNIT_CURRENT + @"$";

        // 周波数正規表現
        private const string FREQUENCY_REGEX = @"^" + MANTISSA_REGEX + E_NOTATION_REGEX + "(" + SI_PREFIX_SYMBOL_REGEX + UNIT_FREQUENCY + ")?" + @"$";

        // 力率方向正規表現
        private const string PFPOLARITY_LAG = "LAG";
        private const string PFPOLARITY_LEAD = "LEAD";

        // 力率大きさ正規表現
        private const string POWER_FACTOR_VALUE_REGEX = @"^" + SIGN_REGEX + MANTISSA_REGEX + @"$";
        /// <summary>
        /// Inclusive bound on the absolute power factor. Values inside it keep Math.Acos in
        /// convertPF2PhaseRadian within its domain.
        /// </summary>
        private const double MAX_ABS_POWER_FACTOR_VALUE = 1.0;

        // 分解能
        private const int MIN_RESOLUTION = 0;
        private const int MAX_RESOLUTION = 9; // Double型の有効桁数

        // 誤差パラメータ正規表現
        private const string ERROR_PARAMETER_REGEX = @"^" + MANTISSA_REGEX + "(" + SI_PREFIX_SYMBOL_REGEX + "(" + UNIT_VOLTAGE + "|" + UNIT_CURRENT + "|" + UNIT_WATTAGE + "|" + UNIT_VAR + "|" + UNIT_VA + "|" + UNIT_DEG + "|" + UNIT_FREQUENCY + "|" + UNIT_PERCENT + "))?" + "$";
        /// <summary>
        /// Unsigned mantissa with an optional trailing %, so "0.5" and "0.5%" both match.
        /// </summary>
        private const string ERROR_PERCENT_REGEX = @"^" + MANTISSA_REGEX + UNIT_PERCENT + "?" + "$";
        /// <summary>
        /// Inclusive limits for a percent error parameter, checked after conversion to a number.
        /// </summary>
        private const int MIN_PERCENT_ERROR = 0;
        private const int MAX_PERCENT_ERROR = 100;

        // ユーザコマンド正規表現
        private const string USER_COMMAND_REGEX = @"^" + USER_COMMAND_PREFIX;

        // 文字列ごとの分割子
        private const string STRING_SPLITTER = ",";

        //=====================================================================
        // ■列・ヘッダ・設定処理の定義
        //=====================================================================
        private enum eColumn
        {
            /// <summary>
            /// Member order fixes the column indexes 0 to 26 used by sortColumnHeader, setData and
            /// getMaxColumnLength. It also follows the setters' dependencies, since each setter
            /// reads only values stored by columns listed above it: AC/DC before Function, ranges
            /// before levels, CurrentRange before CurrentLevel and SensorRatio, and SiPrefix, Unit
            /// and ErrorStyle before the error parameters.
            /// </summary>
            ACDC,
            FUNCTION,
            ELEMENT,
            VOLTAGE_RANGE,
            VOLTAGE_LEVEL,
            CURRENT_RANGE,
            CURRENT_LEVEL,
            SENSOR_RATIO,
            FREQUENCY,
            PF_DIRECTION,
            PF_VALUE,
            RESOLUTION,
            SI_PREFIX,
            UNIT,
            ITEM,
            ERROR_STYLE,
            ERROR_PARAMETER_1,
            ERROR_PARAMETER_2,
            ERROR_PARAMETER_3,
            IMAGE_FILE_PATH,
            GENERATED_VALUE,
            MEASURED_VALUE,
            MIN_TOLERANCE,
            MAX_TOLERANCE,
            PERCENT_OF_SPEC,
            ERROR_RATE,
            RESULT,
        }
        private enum eHeader
        {
            /// <summary>
            /// Index of the header text within a row; checkHeader reads cell 0.
            /// </summary>
            HEADER,
        }
        /// <summary>
        /// Signature shared by every per-column setter: it takes the raw cell text and returns one
        /// of the status codes above.
        /// </summary>
        private delegate int pSetter(string data);

        //=====================================================================
        // ■列変換テーブル
        //=====================================================================
        private readonly Dictionary<eColumn, string> COLUMN_CONVERTER = new Dictionary<eColumn, string>
        {
            { eColumn.ACDC,                 COLUMN_ACDC                 },
            { eColumn.FUNCTION,             COLUMN_FUNCTION             },
            { eColumn.ELEMENT,              COLUMN_ELEMENT              },
            { eColumn.VOLTAGE_RANGE,        COLUMN_VOLTAGE_RANGE        },
            { eColumn.VOLTAGE_LEVEL,        COLUMN_VOLTAGE_LEVEL        },
            { eColumn.CURRENT_RANGE,        COLUMN_CURRENT_RANGE        },
            { eColumn.CURRENT_LEVEL,        COLUMN_CURRENT_LEVEL        },
            { eColumn.SENSOR_RATIO,         COLUMN_SENSOR_RATIO         },
            { eColumn.FREQUENCY,            COLUMN_FREQUENCY            },
            { eColumn.PF_DIRECTION,         COLUMN_PF_DIRECTION         },
            { eColumn.PF_VALUE,             COLUMN_PF_VALUE             },
            { eColumn.RESOLUTION,           COLUMN_RESOLUTION           },
            { eColumn.SI_PREFIX,            COLUMN_SI_PREFIX            },
            { eColumn.UNIT,                 COLUMN_UNIT                 },
            { eColumn.ITEM,                 COLUMN_ITEM                 },
            { eColumn.ERROR_STYLE,          COLUMN_ERROR_STYLE          },
            { eColumn.ERROR_PARAMETER_1,    COLUMN_ERROR_PARAMETER_1    },
            { eColumn.ERROR_PARAMETER_2,    COLUMN_ERROR_PARAMETER_2    },
            { eColumn.ERROR_PARAMETER_3,    COLUMN_ERROR_PARAMETER_3    },
            { eColumn.IMAGE_FILE_PATH,      COLUMN_IMAGE_FILE_PATH      },
            { eColumn.GENERATED_VALUE,      COLUMN_GENERATED_VALUE      },
            { eColumn.MEASURED_VALUE,       COLUMN_MEASURED_VALUE       },
            { eColumn.MIN_TOLERANCE,        COLUMN_MIN_TOLERANCE        },
            { eColumn.MAX_TOLERANCE,        COLUMN_MAX_TOLERANCE        },
            { eColumn.PERCENT_OF_SPEC,      COLUMN_PERCENT_OF_SPEC      },
            { eColumn.ERROR_RATE,           COLUMN_ERROR_RATE           },
            { eColumn.RESULT,               COLUMN_RESULT               },
        };

        //=====================================================================
        // ■値変換テーブル
        //=====================================================================
        private readonly Dictionary<string, cCalibrationPoint.eAcDc> AC_DC_CONVERTER = new Dictionary<string, cCalibrationPoint.eAcDc>
        {
            { "AC", cCalibrationPoint.eAcDc.AC },
            { "DC", cCalibrationPoint.eAcDc.DC }
        };
        /// <summary>
        /// Bridges the point's AC/DC enum to the reference instrument's separate enum when the
        /// reference list is searched.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eAcDc, cReferenceInstrument.eAcDc> POINT_AC_DC_2_REFERENCE_AC_DC_TABLE = new Dictionary<cCalibrationPoint.eAcDc, cReferenceInstrument.eAcDc>
        {
            { cCalibrationPoint.eAcDc.AC, cReferenceInstrument.eAcDc.AC },
            { cCalibrationPoint.eAcDc.DC, cReferenceInstrument.eAcDc.DC }
        };

        /// <summary>
        /// Keys must match the cell text exactly, including case; any other text makes setFunction
        /// return ILLEGAL_PARAMETER.
        /// </summary>
        private readonly Dictionary<string, cCalibrationPoint.eFunction> FUNCTION_CONVERTER = new Dictionary<string, cCalibrationPoint.eFunction>
        {
            { "V", cCalibrationPoint.eFunction.V },
            { "A", cCalibrationPoint.eFunction.A },
            { "1P2W", cCalibrationPoint.eFunction.P1W2 },
            { "1P3WT", cCalibrationPoint.eFunction.P1W3T },
            { "1P3WS", cCalibrationPoint.eFunction.P1W3S },
            { "3P3WT", cCalibrationPoint.eFunction.P3W3T },
            { "3P3WS", cCalibrationPoint.eFunction.P3W3S },
            { "3P4W", cCalibrationPoint.eFunction.P3W4 }
        };
        /// <summary>
        /// Only the difference between 1 and other counts is used here. setFunction allows DC only
        /// for functions whose count is 1, namely V, A and 1P2W.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, int> FUNCTION_2_PHASE_TABLE = new Dictionary<cCalibrationPoint.eFunction, int>
        {
            { cCalibrationPoint.eFunction.V, 1},
            { cCalibrationPoint.eFunction.A, 1},
            { cCalibrationPoint.eFunction.P1W2, 1},
            { cCalibrationPoint.eFunction.P1W3T, 2},
            { cCalibrationPoint.eFunction.P1W3S, 2},
            { cCalibrationPoint.eFunction.P3W3T, 2},
            { cCalibrationPoint.eFunction.P3W3S, 2},
            { cCalibrationPoint.eFunction.P3W4, 3}
        };
        /// <summary>
        /// With the next two tables, says which of the reference instrument's three outputs
        /// (indexes 0, 1 and 2) a function needs in AC mode. setFunction refuses a function when a
        /// needed output is marked ignored. Output 0 is needed by every function.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, bool> FUNCTION_2_UNIT1_DEFINED_TABLE = new Dictionary<cCalibrationPoint.eFunction, bool>
        {
            { cCalibrationPoint.eFunction.V, true},
            { cCalibrationPoint.eFunction.A, true},
            { cCalibrationPoint.eFunction.P1W2, true},
            { cCalibrationPoint.eFunction.P1W3T, true},
            { cCalibrationPoint.eFunction.P1W3S, true},
            { cCalibrationPoint.eFunction.P3W3T, true},
            { cCalibrationPoint.eFunction.P3W3S, true},
            { cCalibrationPoint.eFunction.P3W4, true}
        };
        /// <summary>
        /// Output 1 is needed by 1P3WT, 3P3WT and 3P4W.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, bool> FUNCTION_2_UNIT2_DEFINED_TABLE = new Dictionary<cCalibrationPoint.eFunction, bool>
        {
            { cCalibrationPoint.eFunction.V, false},
            { cCalibrationPoint.eFunction.A, false},
            { cCalibrationPoint.eFunction.P1W2, false},
            { cCalibrationPoint.eFunction.P1W3T, true},
            { cCalibrationPoint.eFunction.P1W3S, false},
            { cCalibrationPoint.eFunction.P3W3T, true},
            { cCalibrationPoint.eFunction.P3W3S, false},
            { cCalibrationPoint.eFunction.P3W4, true}
        };
        /// <summary>
        /// Output 2 is needed by 1P3WS, 3P3WS and 3P4W. So 3P4W needs all three outputs, while
        /// 1P3WT needs only 0 and 1.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, bool> FUNCTION_2_UNIT3_DEFINED_TABLE = new Dictionary<cCalibrationPoint.eFunction, bool>
        {
            { cCalibrationPoint.eFunction.V, false},
            { cCalibrationPoint.eFunction.A, false},
            { cCalibrationPoint.eFunction.P1W2, false},
            { cCalibrationPoint.eFunction.P1W3T, false},
            { cCalibrationPoint.eFunction.P1W3S, true},
            { cCalibrationPoint.eFunction.P3W3T, false},
            { cCalibrationPoint.eFunction.P3W3S, true},
            { cCalibrationPoint.eFunction.P3W4, true}
        };

        /// <summary>
        /// Keys are upper case; the lookup is done on the upper-cased cell.
        /// </summary>
        private readonly Dictionary<string, cCalibrationPoint.ePFDirection> PF_DIRECTION_CONVERTER = new Dictionary<string, cCalibrationPoint.ePFDirection>
        {
            { PFPOLARITY_LAG, cCalibrationPoint.ePFDirection.LAG },
            { PFPOLARITY_LEAD, cCalibrationPoint.ePFDirection.LEAD }
        };

        /// <summary>
        /// Maps a prefix symbol to its power of ten, e.g. "k" to 3 and "u" to -6. Used both to
        /// validate the SiPrefix column and to scale numbers in convertString2Double.
        /// </summary>
        private readonly Dictionary<string,int> SI_PREFIX_SYMBOL_2_EXPONENT_TABLE = new Dictionary<string, int>
        {
            { SI_PREFIX_SYMBOL_EXA,   EXPONENT_EXA    },
            { SI_PREFIX_SYMBOL_PETA,  EXPONENT_PETA   },
            { SI_PREFIX_SYMBOL_TERA,  EXPONENT_TERA   },
            { SI_PREFIX_SYMBOL_GIGA,  EXPONENT_GIGA   },
            { SI_PREFIX_SYMBOL_MEGA,  EXPONENT_MEGA   },
            { SI_PREFIX_SYMBOL_KILO,  EXPONENT_KILO   },
            { SI_PREFIX_SYMBOL_NONE,  EXPONENT_NONE   },
            { SI_PREFIX_SYMBOL_MILLI, EXPONENT_MILLI  },
            { SI_PREFIX_SYMBOL_MICRO, EXPONENT_MICRO  },
            { SI_PREFIX_SYMBOL_NANO,  EXPONENT_NANO   },
            { SI_PREFIX_SYMBOL_PICO,  EXPONENT_PICO   },
            { SI_PREFIX_SYMBOL_FEMTO, EXPONENT_FEMTO  }
        };
        /// <summary>
        /// Hz and % have no entry, so setUnit rejects them even though the value patterns accept
        /// them.
        /// </summary>
        private readonly Dictionary<string, cCalibrationPoint.eMeasurementUnit> MEASUREMENT_UNIT_CONVERTER = new Dictionary<string, cCalibrationPoint.eMeasurementUnit>
        {
            { UNIT_VOLTAGE, cCalibrationPoint.eMeasurementUnit.VOLTAGE },
            { UNIT_CURRENT, cCalibrationPoint.eMeasurementUnit.CURRENT },
            { UNIT_WATTAGE, cCalibrationPoint.eMeasurementUnit.ACTIVE_POWER },
            { UNIT_VAR, cCalibrationPoint.eMeasurementUnit.REACTIVE_POWER },
            { UNIT_VA, cCalibrationPoint.eMeasurementUnit.APPARENT_POWER },
            { UNIT_DEG, cCalibrationPoint.eMeasurementUnit.PHASE_DIFFERENCE }
        };
        /// <summary>
        /// Keys are exact upper-case words.
        /// </summary>
        private readonly Dictionary<string, cCalibrationPoint.eMeasurementItem> MEASUREMENT_ITEM_CONVERTER = new Dictionary<string, cCalibrationPoint.eMeasurementItem>
        {
            { ITEM_RMS, cCalibrationPoint.eMeasurementItem.RMS },
            { ITEM_MEAN, cCalibrationPoint.eMeasurementItem.MEAN },
            { ITEM_DC, cCalibrationPoint.eMeasurementItem.DC }
        };
        /// <summary>
        /// Keys are exact upper-case words; setErrorStyle handles a blank cell before it reaches
        /// this lookup.
        /// </summary>
        private readonly Dictionary<string, cCalibrationPoint.eErrorStyle> ERROR_STYLE_CONVERTER = new Dictionary<string, cCalibrationPoint.eErrorStyle>
        {
            { ERROR_STYLE_NONE, cCalibrationPoint.eErrorStyle.NONE },
            { ERROR_STYLE_ABSOLUTE, cCalibrationPoint.eErrorStyle.ABSOLUTE },
            { ERROR_STYLE_RELATIVE, cCalibrationPoint.eErrorStyle.RELATIVE },
            { ERROR_STYLE_PERCENT, cCalibrationPoint.eErrorStyle.PERCENT }
        };

        /// <summary>
        /// Factor applied to power values only when the element is SIGMA: 2 for the 1P3W functions,
        /// about 1.732 for 3P3W and 3 for 3P4W. V and A have no entry, so makePowerMultiplier
        /// returns 0 for them.
        /// </summary>
        private readonly Dictionary<cCalibrationPoint.eFunction, double> FUNCTION_2_POWER_MURTIPLIER_TABLE = new Dictionary<cCalibrationPoint.eFunction, double>
        {
            { cCalibrationPoint.eFunction.P1W2,  1.0 },
            { cCalibrationPoint.eFunction.P1W3T, 2.0 },
            { cCalibrationPoint.eFunction.P1W3S, 2.0 },
            { cCalibrationPoint.eFunction.P3W3T, Math.Sqrt(3.0) },
            { cCalibrationPoint.eFunction.P3W3S, Math.Sqrt(3.0) },
            { cCalibrationPoint.eFunction.P3W4, 3.0 }
        };

        /// <summary>
        /// Must be set before setData reaches Element and the later columns, which call its methods
        /// directly.
        /// </summary>
        private cTargetInstrument targetInstrument;
        /// <summary>
        /// Searched in array order by searchReferenceInstrument, and the first entry that fits
        /// wins. A foreach over a null array throws, so this must be set before any setter that
        /// searches it.
        /// </summary>
        private cReferenceInstrument[] referenceInstrumentList;
        /// <summary>
        /// The point that setData currently fills. makeCalibrationPoint creates it and also adds it
        /// to calibrationPointList.
        /// </summary>
        private cCalibrationPoint calibrationPoint;

        /// <summary>
        /// Every point created by makeCalibrationPoint, in creation order; only
        /// clearCalibrationPointList empties it.
        /// </summary>
        private List<cCalibrationPoint> calibrationPointList = new List<cCalibrationPoint>();
        private string rawColumnHeader = string.Empty;
        /// <summary>
        /// User command text waiting for the next point. makeCalibrationPoint hands it over and
        /// resets it; a second setUserCommand before that overwrites it.
        /// </summary>
        private string userCommand = string.Empty;

        //=====================================================================
        // ■コンストラクタ
        //=====================================================================
        public cCalibrationPointAnalyzer() { }

        //=====================================================================
        // ■法出力校正器情報の設定
        //=====================================================================
        internal void setTargetInstrument(cTargetInstrument instrument)
        {
            targetInstrument = instrument;
        }
        internal void setReferenceInstrumentList(cReferenceInstrument[] instrument)
        {
            referenceInstrumentList = instrument;
        }
        internal void clearTargetInstrument()
        {
            targetInstrument = null;
        }
        internal void clearReferenceInstrumentList()
        {
            referenceInstrumentList = null;
        }

        //=====================================================================
        // ■校正用点情報の作成
        //=====================================================================
        internal void makeCalibrationPoint()
        {
            // The new point is added to the list before any column is set, so a row whose cells
            // later fail validation still leaves its point in the list.
            calibrationPoint = new cCalibrationPoint();
            calibrationPointList.Add(calibrationPoint);

            // The pending command goes to this point only. Clearing it afterwards keeps it from
            // being attached to the points that follow.
            calibrationPoint.setUserCommand(userCommand);
            userCommand = string.Empty;
        }

        //=====================================================================
        // ■校正用点情報の取得
        //=====================================================================
        internal cCalibrationPoint getCalibrationPoint()
        {
            // Null before the first makeCalibrationPoint and after clearCalibrationPoint.
            return calibrationPoint;
        }
        internal cCalibrationPoint[] getCalibrationPointList()
        {
            // Returns a new array, so points added later do not appear in it.
            return calibrationPointList.ToArray();
        }
        internal int getCalibrationPointListLength()
        {
            return calibrationPointList.Count;
        }

        //=====================================================================
        // ■校正用点情報のクリア
        //=====================================================================
        internal void clearCalibrationPoint()
        {
            // Only forgets the current point; it stays in calibrationPointList.
            calibrationPoint = null;
        }
        internal void clearCalibrationPointList()
        {
            // Leaves the current point and the pending user command untouched.
            calibrationPointList.Clear();
        }

        //=====================================================================
        // ■解析
        //=====================================================================
        // ヘッダ列
        internal bool checkHeader(string[] data)
        {
            // Exact, case-sensitive comparison of the first cell. An empty array makes the index
            // throw IndexOutOfRangeException.
            return (data[(int)eHeader.HEADER] == HEADER);
        }
        internal int getMaxColumnLength()
        {
            // Number of eColumn members, 27.
            return typeof(eColumn).GetEnumValues().Length;
        }
        private string makeColumnHeader(eColumn column)
        {
            // Builds the tag expected in the header row, e.g. eColumn.FUNCTION gives "<Function>".
            return '<' + COLUMN_CONVERTER[column] + '>';
        }
        internal bool sortColumnHeader(string data, ref int sortNumber)
        {
            // Linear search over all column tags. On a match, the enum ordinal is written to
            // sortNumber; "<Frequency>" gives 8. With no match, false is returned and sortNumber
            // keeps the caller's value. Matching is exact and case sensitive.
            for (int index = 0; index < typeof(eColumn).GetEnumValues().Length; index++)
            {
                if (data == makeColumnHeader((eColumn)index))
                {
                    sortNumber = index;
                    return true;
                }
            }
            return false;
        }

        // 見込みを求める列かどうかの判定
        internal bool isGeneratedValueColumn(string data)
        {
            // This and the following helpers recognise the output columns by their exact bracketed
            // tag, so data must include the angle brackets.
            return data == makeColumnHeader(eColumn.GENERATED_VALUE);
        }

        // 測定結果を取り込む列かどうかの判定
        internal bool isMeasuredValueColumn(string data)
        {
            return data == makeColumnHeader(eColumn.MEASURED_VALUE);
        }

        // 下限許容値を出力する列かどうかの判定
        internal bool isMinToleranceColumn(string data)
        {
            return data == makeColumnHeader(eColumn.MIN_TOLERANCE);
        }

        // 上限許容値を出力する列かどうかの判定
        internal bool isMaxToleranceColumn(string data)
        {
            return data == makeColumnHeader(eColumn.MAX_TOLERANCE);
        }

        // 満足度を出力する列かどうかの判定
        internal bool isPercentOfSpecColumn(string data)
        {
            return data == makeColumnHeader(eColumn.PERCENT_OF_SPEC);
        }

        // 誤差率を出力する列かどうかの判定
        internal bool isErrorRateColumn(string data)
        {
            return data == makeColumnHeader(eColumn.ERROR_RATE);
        }

        // 判定結果を出力する列かどうかの判定
        internal bool isResultColumn(string data)
        {
            return data == makeColumnHeader(eColumn.RESULT);
        }

        // データ列
        internal int setData(int column, string data)
        {
            // 範囲外列
            if (column < 0 || typeof(eColumn).GetEnumValues().Length < column)
            {
                return INTERNAL_ERROR;
            }

            // 個々の処理の呼出は動的にバインド
            pSetter setter;
            // Rebuilt on every call. It binds each column to a setter on this instance, so the
            // setter acts on whichever calibrationPoint is current.
            Dictionary<eColumn, pSetter> setterDictionary = new Dictionary<eColumn, pSetter>
            {
                { eColumn.ACDC, setAcDc                     },
                { eColumn.FUNCTION, setFunction             },
                { eColumn.ELEMENT, setElement               },
                { eColumn.VOLTAGE_RANGE, setVoltageRange    },
                { eColumn.VOLTAGE_LEVEL, setVoltageLevel    },
                { eColumn.CURRENT_RANGE, setCurrentRange    },
                { eColumn.CURRENT_LEVEL, setCurrentLevel    },
                { eColumn.SENSOR_RATIO, setSensorRatio      },
                { eColumn.FREQUENCY, setFrequency           },
                { eColumn.PF_DIRECTION, setPFDirection      },
                { eColumn.PF_VALUE, setPFValue              },
                { eColumn.RESOLUTION, setResolution         },
                { eColumn.SI_PREFIX, setSiPrefix            },
                { eColumn.UNIT, setUnit                     },
                { eColumn.ITEM, setItem                     },
                { eColumn.ERROR_STYLE, setErrorStyle        },
                { eColumn.ERROR_PARAMETER_1, setErrorParameter1 },
                { eColumn.ERROR_PARAMETER_2, setErrorParameter2 },
                { eColumn.ERROR_PARAMETER_3, setErrorParameter3 },
                { eColumn.IMAGE_FILE_PATH, setImageFilePath },
                { eColumn.GENERATED_VALUE, setGeneratedValue    },
                { eColumn.MEASURED_VALUE, setMeasuredValue      },
                { eColumn.MIN_TOLERANCE, setMinTolerance        },
                { eColumn.MAX_TOLERANCE, setMaxTolerance        },
                { eColumn.PERCENT_OF_SPEC, setPercentOfSpec     },
                { eColumn.ERROR_RATE, setErrorRate              },
                { eColumn.RESULT, setResult                     }
            };
            // A column index equal to the member count (27) passes the first check but has no
            // entry here, so it also ends in INTERNAL_ERROR.
            if (!setterDictionary.TryGetValue((eColumn)column, out setter))
            {
                return INTERNAL_ERROR;
            }
            // The setter's status goes straight to the caller. Several setters store part of the
            // cell's effect on the point before they return an error.
            return setter(data);
        }

        //=====================================================================
        // ■身元出力校正器検索
        //=====================================================================
        private cReferenceInstrument searchReferenceInstrument(cReferenceInstrument.eAcDc acdc)
        {
            // Returns the first reference instrument, in array order, that offers the requested
            // AC/DC mode, or null when none does.
            foreach (cReferenceInstrument referenceInstrument in referenceInstrumentList)
            {
                if (referenceInstrument.hasAcDc(acdc))
                {
                    return referenceInstrument;
                }
            }

            return null;
        }
        private cReferenceInstrument searchReferenceInstrument(cReferenceInstrument.eAcDc acdc, cReferenceInstrument.eFunction function)
        {
            // Same search, but the instrument must also offer the requested function, so voltage
            // and current may come from different entries.
            foreach (cReferenceInstrument referenceInstrument in referenceInstrumentList)
            {
                if (referenceInstrument.hasAcDc(acdc) && referenceInstrument.hasFunction(function))
                {
                    return referenceInstrument;
                }
            }

            return null;
        }

        //=====================================================================
        // ■値の変換
        //=====================================================================
        // 文字列と指数部から値を生成
        private double pow10(string mantissa, string exponent)
        {
            // Joins mantissa and exponent into text and parses it: "2.5" and "3" give "2.5E3",
            // which is 2500. Any text that does not parse, an empty mantissa included, yields 0.
            double value = 0;
            string pow10String = mantissa + "E" + exponent;
            if (!double.TryParse(pow10String, out value))
            {
                return 0;
            }
            return value;
        }

        // 数値と指数部から値を生成
        private double pow10(double mantissa, int exponent)
        {
            // 仮数が指数表記の文字列になる場合は、その指数を加える
            string[] mantissaString = mantissa.ToString().Split('E');
            if (mantissaString.Length > 1)
            {
                exponent += int.Parse(mantissaString[1]);
            }
            return this.pow10(mantissaString[0], exponent.ToString());
        }

        // 数値文字列から値を生成
        private double convertString2Double(string data)
        {
            // Each Replace keeps one named group of the value pattern, so a fully matched cell
            // yields its sign, mantissa, exponent digits and prefix. Any text outside the match
            // would be kept in every result.
            string SIGN         = Regex.Replace(data, VALUE_REPLACEABLE, SIGN_REPLACED);
            string MANTISSA     = Regex.Replace(data, VALUE_REPLACEABLE, MANTISSA_REPLACED);
            string EXPONENT     = Regex.Replace(data, VALUE_REPLACEABLE, EXPONENT_REPLACED);
            string SI_PREFIX    = Regex.Replace(data, VALUE_REPLACEABLE, SI_PREFIX_REPLACED);
            int exponent = 0;
            // A missing exponent leaves EXPONENT empty, which counts as 0.
            if(EXPONENT != string.Empty)
            {
                exponent = int.Parse(EXPONENT);
            }
            int siExponent = 0;
            // The prefix group holds at most one table letter or nothing. Any text not in the
            // table falls back to exponent 0.
            if (!SI_PREFIX_SYMBOL_2_EXPONENT_TABLE.TryGetValue(SI_PREFIX, out siExponent))
            {
                siExponent = 0;
            }
            // Exponent and prefix are added before parsing: "-1.2E3mV" gives -1.2E(3-3) = -1.2,
            // and "10mV/A" gives 10E-3 = 0.01. An empty cell yields 0, because "E0" does not
            // parse.
            return this.pow10(SIGN + MANTISSA, (exponent + siExponent).ToString());
        }

        //=====================================================================
        // ■値の設定
        //=====================================================================
        // AC/DC
        private int setAcDc(string data)
        {
            // A blank cell is a format error; any text other than AC or DC is an illegal value.
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }
            cCalibrationPoint.eAcDc acDc = cCalibrationPoint.eAcDc.AC;
            if (!AC_DC_CONVERTER.TryGetValue(data, out acDc))
            {
                return ILLEGAL_PARAMETER;
            }
            // The mode is stored before the reference check, so a SETTING_CONFLICT result still
            // leaves AC or DC on the point for the later columns.
            this.calibrationPoint.setAcDc(acDc);
            // 当該校正器定義の存在確認
            if (this.searchReferenceInstrument(POINT_AC_DC_2_REFERENCE_AC_DC_TABLE[acDc]) == null)
            {
                return SETTING_CONFLICT;
            }

            return NO_ERROR;
        }

        // 機能
        private int setFunction(string data)
        {
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }
            cCalibrationPoint.eFunction function = cCalibrationPoint.eFunction.V;
            if (!FUNCTION_CONVERTER.TryGetValue(data, out function))
            {
                return ILLEGAL_PARAMETER;
            }
            // The function is stored before the instrument checks, so later columns see it even
            // when this cell returns SETTING_CONFLICT.
            this.calibrationPoint.setFunction(function);
            // 当該校正器定義の存在確認
            if (this.calibrationPoint.getAcDc() == cCalibrationPoint.eAcDc.AC)
            {
                // In AC mode only the first AC-capable reference instrument is examined. The
                // function is refused if it needs one of that instrument's outputs that is marked
                // ignored, as the three unit tables specify.
                cReferenceInstrument referenceInstrument = this.searchReferenceInstrument(cReferenceInstrument.eAcDc.AC);
                if (referenceInstrument == null)
                {
                    return SETTING_CONFLICT;
                }
                // ハードウェア未接続の単位を使用する機能を排除（下限）
                if (FUNCTION_2_UNIT1_DEFINED_TABLE[function] && (referenceInstrument.isIgnored(0)))
                {
                    return SETTING_CONFLICT;
                }
                // ハードウェア未接続の単位を使用する機能を排除（中限）
                if (FUNCTION_2_UNIT2_DEFINED_TABLE[function] && (referenceInstrument.isIgnored(1)))
                {
                    return SETTING_CONFLICT;
                }
                // ハードウェア未接続の単位を使用する機能を排除（上限）
                if (FUNCTION_2_UNIT3_DEFINED_TABLE[function] && (referenceInstrument.isIgnored(2)))
                {
                    return SETTING_CONFLICT;
                }
            }
            else if (this.calibrationPoint.getAcDc() == cCalibrationPoint.eAcDc.DC)
            {
                // DC looks up the voltage and current sources separately, since DC voltage,
                // current and power are checked against different instruments.
                cReferenceInstrument referenceInstrumentVoltage = this.searchReferenceInstrument(cReferenceInstrument.eAcDc.DC, cReferenceInstrument.eFunction.VOLTAGE);
                cReferenceInstrument referenceInstrumentCurrent = this.searchReferenceInstrument(cReferenceInstrument.eAcDc.DC, cReferenceInstrument.eFunction.CURRENT);
                // DCはDC 電圧、DC 電流、DC 電力のみ
                if (FUNCTION_2_PHASE_TABLE[function] != 1)
                {
                    // Only functions with a phase count of 1 (V, A and 1P2W) are allowed in DC
                    // mode.
                    return SETTING_CONFLICT;
                }
                // DC 電圧で対応する定義がなければ
                if (function == cCalibrationPoint.eFunction.V && referenceInstrumentVoltage == null)
                {
                    return SETTING_CONFLICT;
                }
                // DC 電流で対応する定義がなければ
                if (function == cCalibrationPoint.eFunction.A && referenceInstrumentCurrent == null)
                {
                    return SETTING_CONFLICT;
                }
                // DC 電力で対応する定義がなければ
                if (function == cCalibrationPoint.eFunction.P1W2)
                {
                    // それぞれなければエラー
                    if (referenceInstrumentVoltage == null || referenceInstrumentCurrent == null)
                    {
                        return SETTING_CONFLICT;
                    }
                    // 両方共ならば（ということはない）エラー
                    if (referenceInstrumentVoltage == referenceInstrumentCurrent)
                    {
                        // DC power is refused when the first DC voltage instrument is also the
                        // first DC current instrument; it needs two distinct entries.
                        return SETTING_CONFLICT;
                    }
                }
            }
            return NO_ERROR;
        }

        // Element
        private int setElement(string data)
        {
            int element = 0;
            // When isSupported() is false, any text, blank included, is stored unchecked and
            // accepted.
            if (!this.targetInstrument.isSupported())
            {
                this.calibrationPoint.setElement(data);
                return NO_ERROR;
            }

            if(data == string.Empty)
            {
                return INVALID_PARAMETER;
            }
            if (data == cCalibrationPointAnalyzer.ELEMENT_SIGMA)
            {
                // The SIGMA flag is set before the check that the target defines it, so the flag
                // stays set on a SETTING_CONFLICT. The element text itself is only stored on
                // success.
                this.calibrationPoint.isElementSigma(true);
                if (!this.targetInstrument.isDefinedElementSigma())
                {
                    return SETTING_CONFLICT;
                }
            }
            else
            {
                // Non-SIGMA text must be an integer from 1 to 6 that the target instrument
                // defines. "7" gives ILLEGAL_PARAMETER; an in-range but undefined element gives
                // SETTING_CONFLICT.
                if(!int.TryParse(data, out element))
                {
                    return ILLEGAL_PARAMETER;
                }
                if (element < MIN_ELEMENT || element > MAX_ELEMENT)
                {
                    return ILLEGAL_PARAMETER;
                }
                if(!this.targetInstrument.isDefinedElement(element))
                {
                    return SETTING_CONFLICT;
                }
            }
            // Stored as the original text; addPhaseFor3P3WSingleElement later compares this text
            // with "1", "2" and "3".
            this.calibrationPoint.setElement(data);

            return NO_ERROR;
        }

        // Voltage
        private int setVoltageRange(string data)
        {
            // 電圧0は本点流中心型用の引数ゼロと判断
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.A)
            {
                // Function A uses no voltage, so the cell must be blank; any value is a format
                // error.
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            // For every other function a blank cell fails here, since the pattern needs a digit.
            if(!Regex.IsMatch(data, VOLTAGE_REGEX))
            {
                return INVALID_PARAMETER;
            }

            // The range is only checked against the target when it is supported. The value comes
            // from convertString2Double, so "150V" is 150 and "600mV" is 0.6, and the element text
            // set earlier selects which ranges apply.
            if (targetInstrument.isSupported() && !this.targetInstrument.isDefinedVoltageRange(calibrationPoint.getElement(), convertString2Double(data)))
            {
                return ILLEGAL_PARAMETER;
            }

            // The original text is kept; calcurateErrorGeneratedValue converts it again.
            this.calibrationPoint.setTargetVoltageRange(data);

            return NO_ERROR;
        }
        private int setVoltageLevel(string data)
        {
            // 電圧0は本点流中心型用の引数ゼロと判断
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.A)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            if (!Regex.IsMatch(data, VOLTAGE_REGEX))
            {
                return INVALID_PARAMETER;
            }

            // Looks for a reference instrument that supplies voltage in the point's AC/DC mode.
            cReferenceInstrument referenceInstrument = this.searchReferenceInstrument(POINT_AC_DC_2_REFERENCE_AC_DC_TABLE[this.calibrationPoint.getAcDc()], cReferenceInstrument.eFunction.VOLTAGE);

            // Empty if VoltageRange was not stored, in which case it converts to 0.
            double targetVoltageRange = this.convertString2Double(this.calibrationPoint.getTargetVoltageRange());
            double referenceVoltageRange = 0;
            double voltageLevel = this.convertString2Double(data);

            // With no matching reference instrument the cell is accepted, but neither the level
            // nor a reference range is stored.
            if (referenceInstrument == null)
            {
                return NO_ERROR;
            }
            // The reference instrument picks the range that covers the level and writes it to
            // referenceVoltageRange; false means no range reaches the level.
            if (!referenceInstrument.convertVoltageLevel2VoltageRange(voltageLevel, ref referenceVoltageRange))
            {
                return PARAMETER_OUT_OF_RANGE;
            }
            // The target instrument must also accept the level on the stored target range for this
            // element.
            if(!this.targetInstrument.isMaximumAllowableVoltageLevel(this.calibrationPoint.getElement(), targetVoltageRange, voltageLevel))
            {
                return PARAMETER_OUT_OF_RANGE;
            }

            // The reference range is stored as the text of the double. The level is only stored
            // after both checks pass.
            this.calibrationPoint.setReferenceVoltageRange(referenceVoltageRange.ToString());
            this.calibrationPoint.setVoltageLevel(data);

            return NO_ERROR;
        }

        // Current
        private int setCurrentRange(string data)
        {
            // 機能[V]では電流使わずダミーデータ記入可
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V)
            {
                // Function V uses no current, so the cell must be blank.
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            // 機能[V]以外なら必ず記入要
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }

            bool isSupported = this.targetInstrument.isSupported();

            // Every "EXT" in the text is removed and surrounding spaces are trimmed, so "EXT
            // 500mV" becomes "500mV". The external flag needs "EXT" at the very start, in upper
            // case.
            string setter = data.Replace(EXT_PREFIX_SYMBOL, string.Empty).Trim();
            bool isExternalRange = data.StartsWith(EXT_PREFIX_SYMBOL);
            // The external flag is stored before validation, so it stays on the point even when
            // this cell is rejected. setCurrentLevel, setSensorRatio and the calculation all read
            // it.
            this.calibrationPoint.isExternalRange(isExternalRange);
            if (isExternalRange)
            {
                // 電圧フォーマットに則っているか
                if (!Regex.IsMatch(setter, VOLTAGE_REGEX))
                {
                    return INVALID_PARAMETER;
                }

                // 未サポート以外はその他項目と範囲に矛盾がないか
                if (isSupported)
                {
                    // In external mode the range is the sensor's output voltage, so it uses the
                    // voltage pattern. When the target is supported, it must also offer the
                    // external option and define that sensor range.
                    if (!this.targetInstrument.isDefinedExternalOption())
                    {
                        return ILLEGAL_PARAMETER;
                    }
                    if (!this.targetInstrument.isDefinedSensorRange(this.calibrationPoint.getElement(), this.convertString2Double(setter)))
                    {
                        return ILLEGAL_PARAMETER;
                    }
                }
            }
            else
            {
                // 電流フォーマットに則っているか
                if (!Regex.IsMatch(setter, CURRENT_REGEX))
                {
                    return INVALID_PARAMETER;
                }

                // 未サポート以外はその他項目と範囲に矛盾がないか
                if (isSupported && !this.targetInstrument.isDefinedCurrentRange(this.calibrationPoint.getElement(), this.convertString2Double(setter)))
                {
                    return ILLEGAL_PARAMETER;
                }
            }

            // The stored text has no EXT marker; the external state lives only in the flag.
            this.calibrationPoint.setTargetCurrentRange(setter);

            return NO_ERROR;
        }
        private int setCurrentLevel(string data)
        {
            // 外部センサ可否フラグ。先にセットしたCurrentRangeを参考にする(指定していなければ外部スケーリングモードを想定しない)。未指定ならfalse
            bool isExternalRange = this.calibrationPoint.isExternalRange();

            // 機能[V]では電流使わずダミーデータ記入可
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            // In external mode the level is a sensor voltage such as "250mV"; otherwise it is a
            // current such as "2A". A cell matching the other quantity's pattern is a conflict.
            // Because a bare number like "5" matches both patterns, it gives SETTING_CONFLICT in
            // either mode, so levels need their unit.
            if (isExternalRange)
            {
                // 電流にフォーマットが当てはまる場合矛盾とする
                if (Regex.IsMatch(data, CURRENT_REGEX))
                {
                    return SETTING_CONFLICT;
                }
                // ダミー値が入る可能性あるためSetTargetRange()とは順序が違う点に注意
                if (!Regex.IsMatch(data, VOLTAGE_REGEX))
                {
                    return INVALID_PARAMETER;
                }
                // If the target has no external option, the sensor level is accepted without being
                // stored or checked against any instrument.
                if (!this.targetInstrument.isDefinedExternalOption())
                {
                    return NO_ERROR;
                }
            }
            else
            {
                // 電圧にフォーマットが当てはまる場合矛盾とする
                if (Regex.IsMatch(data, VOLTAGE_REGEX))
                {
                    return SETTING_CONFLICT;
                }
                // ダミー値が入る可能性あるためSetTargetRange()とは順序が違う点に注意
                if (!Regex.IsMatch(data, CURRENT_REGEX))
                {
                    return INVALID_PARAMETER;
                }
            }

            // Looks for a reference instrument that supplies current in the point's AC/DC mode.
            // With none, the cell is accepted unstored, as for voltage.
            cReferenceInstrument referenceInstrument = this.searchReferenceInstrument(POINT_AC_DC_2_REFERENCE_AC_DC_TABLE[this.calibrationPoint.getAcDc()], cReferenceInstrument.eFunction.CURRENT);

            double targetCurrentRange = this.convertString2Double(this.calibrationPoint.getTargetCurrentRange());
            double referenceCurrentRange = 0;
            double currentLevel = this.convertString2Double(data);
            if (referenceInstrument == null)
            {
                return NO_ERROR;
            }
            // External mode checks the level as a sensor level on both instruments; otherwise it
            // is checked as a current level. Either failure gives PARAMETER_OUT_OF_RANGE.
            if (isExternalRange)
            {
                if (!referenceInstrument.convertSensorLevel2SensorRange(currentLevel, ref referenceCurrentRange))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
                if (!this.targetInstrument.isMaximumAllowableSensorLevel(this.calibrationPoint.getElement(), targetCurrentRange, currentLevel))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
            }
            else
            {
                if (!referenceInstrument.convertCurrentLevel2CurrentRange(currentLevel, ref referenceCurrentRange))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
                if (!this.targetInstrument.isMaximumAllowableCurrentLevel(this.calibrationPoint.getElement(), targetCurrentRange, currentLevel))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
            }

            this.calibrationPoint.setReferenceCurrentRange(referenceCurrentRange.ToString());
            this.calibrationPoint.setCurrentLevel(data);

            return NO_ERROR;
        }

        // Sensor
        private int setSensorRatio(string data)
        {
            // 機能[V]、:非エクステンドモードならパスさせる
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V || this.calibrationPoint.isExternalRange() == false)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            // A sensor ratio is both required and allowed only for current-using functions whose
            // CurrentRange began with EXT.
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }

            // ユーザスケーリング倍数をスケーリング定数に変換して設定(PX-8000対応)
            if (targetInstrument.getSettableScalingConstant())
            {
                // スケーリング定数の書式で入力されているか
                if (!Regex.IsMatch(data, SCALING_CONSTAT_REGEX))
                {
                    return INVALID_PARAMETER;
                }

                // 定義されているか
                if (!this.targetInstrument.isDefinedSensorRatio(this.calibrationPoint.getElement(), this.convertString2Double(data)))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
                // Scaling-constant form: a number of amperes such as "50A" is checked against the
                // target's sensor ratios as 50, then stored both as text and as that number.
                this.calibrationPoint.setScalingConstant(data);
                this.calibrationPoint.setScalingConstantValue(this.convertString2Double(data));
            }
            // ユーザスケーリング倍数として設定(NR-8000対応)
            else
            {
                // ユーザスケーリング倍数の書式で入力されているか
                if (!Regex.IsMatch(data, SENSOR_RATIO_REGEX))
                {
                    return INVALID_PARAMETER;
                }

                // 定義されているか
                if (!this.targetInstrument.isDefinedSensorRatio(this.calibrationPoint.getElement(), this.convertString2Double(data)))
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
                // Ratio form: "10mV/A" is checked as 0.01 and stored both as text and, scaled to
                // mV/A, as 10.
                this.calibrationPoint.setSensorRatio(data);
                this.calibrationPoint.setSensorRatioValue(this.convertString2Double(data) * SENSOR_RATIO_V_2_MV_CONSTANT);
            }

            return NO_ERROR;
        }

        // Frequency
        private int setFrequency(string data)
        {
            // DC points have no frequency, so the cell must be blank.
            if (this.calibrationPoint.getAcDc() == cCalibrationPoint.eAcDc.DC)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }
            // Any non-DC point needs a frequency, and a blank cell fails the pattern.
            if (!Regex.IsMatch(data, FREQUENCY_REGEX))
            {
                return INVALID_PARAMETER;
            }

            // Only the first AC-capable reference instrument is asked. With none, the cell is
            // accepted without the frequency being stored.
            cReferenceInstrument referenceInstrument = this.searchReferenceInstrument(POINT_AC_DC_2_REFERENCE_AC_DC_TABLE[cCalibrationPoint.eAcDc.AC]);
            if (referenceInstrument == null)
            {
                return NO_ERROR;
            }
            // The frequency is checked as a number, so "1kHz" is checked as 1000.
            if (!referenceInstrument.isDefinedFrequency(this.convertString2Double(data)))
            {
                return PARAMETER_OUT_OF_RANGE;
            }

            this.calibrationPoint.setFrequency(data);

            return NO_ERROR;
        }
        private int setPFDirection(string data)
        {
            // AC限定
            // 機能[V],[A],で必ずブランク
            if (this.calibrationPoint.getAcDc() != cCalibrationPoint.eAcDc.AC ||
                this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V ||
                this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.A)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            cCalibrationPoint.ePFDirection pfDirection = cCalibrationPoint.ePFDirection.LAG;
            // For AC power functions a blank direction is accepted and nothing is stored here. The
            // calculation negates the phase only for LEAD.
            if (data == string.Empty)
            {
                return NO_ERROR;
            }
            if (!PF_DIRECTION_CONVERTER.TryGetValue(data.ToUpper(), out pfDirection))
            {
                return ILLEGAL_PARAMETER;
            }

            this.calibrationPoint.setPFDirection(pfDirection);

            return NO_ERROR;
        }
        private int setPFValue(string data)
        {
            // AC限定
            // 機能[V],[A],で必ずブランク
            if (this.calibrationPoint.getAcDc() != cCalibrationPoint.eAcDc.AC ||
                this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V ||
                this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.A)
            {
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                else
                {
                    return INVALID_PARAMETER;
                }
            }

            double pfValue = 0;
            // Parsed with double.TryParse rather than the value patterns, so a blank cell is
            // rejected and no SI prefix or unit is allowed. The original text is what gets stored.
            if(!double.TryParse(data, out pfValue))
            {
                return INVALID_PARAMETER;
            }
            // Both signs are allowed up to magnitude 1, and 1.0 itself passes.
            if(Math.Abs(pfValue) > MAX_ABS_POWER_FACTOR_VALUE)
            {
                return PARAMETER_OUT_OF_RANGE;
            }

            this.calibrationPoint.setPFValue(data);

            return NO_ERROR;
        }
        private int setResolution(string data)
        {
            int resolution = 0;
            // Blank or non-integer text is a format error, and so is a negative number; a value
            // above 9 is out of range.
            if (!int.TryParse(data, out resolution))
            {
                return INVALID_PARAMETER;
            }
            if(resolution < MIN_RESOLUTION)
            {
                return INVALID_PARAMETER;
            }
            if(resolution > MAX_RESOLUTION)
            {
                return PARAMETER_OUT_OF_RANGE;
            }

            // Kept as text; the calculation parses it with int.Parse and appends it to "F" for
            // formatting.
            this.calibrationPoint.setResolution(data);

            return NO_ERROR;
        }
        private int setSiPrefix(string data)
        {
            int exponent = 0;
            // Exact, case-sensitive lookup; a blank cell matches the no-prefix entry and gives
            // exponent 0. The exponent later scales the generated value and tolerances into the
            // prefixed unit; "m" stores -3.
            if (!SI_PREFIX_SYMBOL_2_EXPONENT_TABLE.TryGetValue(data, out exponent))
            {
                return ILLEGAL_PARAMETER;
            }
            this.calibrationPoint.setSiPrefix(data);
            this.calibrationPoint.setExponent(exponent);

            return NO_ERROR;
        }
        private int setUnit(string data)
        {
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }
            cCalibrationPoint.eMeasurementUnit unit = cCalibrationPoint.eMeasurementUnit.VOLTAGE;
            // The text is stored as well as the enum, because checkErrorParameter builds a pattern
            // from it.
            if (!MEASUREMENT_UNIT_CONVERTER.TryGetValue(data, out unit))
            {
                return ILLEGAL_PARAMETER;
            }
            this.calibrationPoint.setUnit(data);
            this.calibrationPoint.setMeasurementUnit(unit);

            return NO_ERROR;
        }
        private int setItem(string data)
        {
            if (data == string.Empty)
            {
                return INVALID_PARAMETER;
            }
            cCalibrationPoint.eMeasurementItem item = cCalibrationPoint.eMeasurementItem.RMS;
            // Only the enum is stored; the cell text is not kept.
            if (!MEASUREMENT_ITEM_CONVERTER.TryGetValue(data, out item))
            {
                return ILLEGAL_PARAMETER;
            }
            this.calibrationPoint.setMeasurementItem(item);

            return NO_ERROR;
        }

        private int setErrorStyle(string data)
        {
            // none指定を認める。
            if (data == string.Empty)
            {
                return NO_ERROR;
            }
            // A blank cell stores nothing, leaving the point's style as it was. The error
            // parameter setters and the calculation branch on the stored style.
            cCalibrationPoint.eErrorStyle errorStyle = cCalibrationPoint.eErrorStyle.NONE;
            if (!ERROR_STYLE_CONVERTER.TryGetValue(data, out errorStyle))
            {
                return ILLEGAL_PARAMETER;
            }
            calibrationPoint.setErrorStyle(errorStyle);

            return NO_ERROR;
        }
        private int checkErrorParameter(string data)
        {
            cCalibrationPoint.eErrorStyle errorStyle = calibrationPoint.getErrorStyle();
            // Absolute and relative limits must be written with the point's own SI prefix and
            // unit. A blank cell fails both patterns.
            if (errorStyle == cCalibrationPoint.eErrorStyle.ABSOLUTE || errorStyle == cCalibrationPoint.eErrorStyle.RELATIVE)
            {
                if (!Regex.IsMatch(data, ERROR_PARAMETER_REGEX))
                {
                    return INVALID_PARAMETER;
                }
                // The point's prefix and unit text are spliced into the pattern. With prefix "m"
                // and unit "V", "5mV" passes, while "5V" and "5" fail.
                if (!Regex.IsMatch(data, ("^" + MANTISSA_REGEX + this.calibrationPoint.getSiPrefix() + this.calibrationPoint.getUnit() + "$")))
                {
                    return INVALID_PARAMETER;
                }
            }
            else if (errorStyle == cCalibrationPoint.eErrorStyle.PERCENT)
            {
                // A blank percent is accepted and stored, and it converts to 0 in the calculation.
                if (data == string.Empty)
                {
                    return NO_ERROR;
                }
                if (!Regex.IsMatch(data, ERROR_PERCENT_REGEX))
                {
                    return INVALID_PARAMETER;
                }
                // "0.5%" converts to 0.5, since % is taken as the unit. 0 and 100 themselves are
                // allowed.
                double percent = convertString2Double(data);
                if (percent < MIN_PERCENT_ERROR || percent > MAX_PERCENT_ERROR)
                {
                    return PARAMETER_OUT_OF_RANGE;
                }
            }

            return NO_ERROR;
        }
        private int setErrorParameter1(string data)
        {
            // Parameter 1 is the minimum limit for ABSOLUTE, the ± error for RELATIVE, and the
            // percent of the reference value for PERCENT.
            if (calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE)
            {
                return NO_ERROR;
            }

            int status = 0;
            status = checkErrorParameter(data);
            if (status != NO_ERROR)
            {
                return status;
            }

            calibrationPoint.setErrorParameter1(data);
            return NO_ERROR;
        }
        private int setErrorParameter2(string data)
        {
            // Parameter 2 is read as the maximum limit for ABSOLUTE and as the percent of the
            // target value for PERCENT. For the other styles the cell is ignored without any
            // check.
            if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE || this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.RELATIVE)
            {
                return NO_ERROR;
            }

            int status = 0;
            status = checkErrorParameter(data);
            if (status != NO_ERROR)
            {
                return status;
            }

            this.calibrationPoint.setErrorParameter2(data);
            return NO_ERROR;
        }
        private int setErrorParameter3(string data)
        {
            // Parameter 3, the percent of the reference power, is used only by PERCENT.
            if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE ||
                this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.ABSOLUTE ||
                this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.RELATIVE
                )
            {
                return NO_ERROR;
            }

            int status = 0;
            status = checkErrorParameter(data);
            if (status != NO_ERROR)
            {
                return status;
            }

            this.calibrationPoint.setErrorParameter3(data);
            return NO_ERROR;
        }

        private int setImageFilePath(string data)
        {
            if (data == string.Empty)
            {
                return NO_ERROR;
            }
            // Only characters the platform forbids in paths are checked; the file's existence is
            // not. A blank cell stores nothing.
            if (data.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                return INVALID_PARAMETER;
            }
            calibrationPoint.setImageFilePath(data);

            return NO_ERROR;
        }

        /// <summary>
        /// Output columns are filled after the calculation, so their cells are accepted as read,
        /// without inspection or storage. The same holds for the six setters below.
        /// </summary>
        private int setGeneratedValue(string data)
        {
            return NO_ERROR;
        }
        private int setMeasuredValue(string data)
        {
            return NO_ERROR;
        }
        private int setPercentOfSpec(string data)
        {
            return NO_ERROR;
        }
        private int setMinTolerance(string data)
        {
            return NO_ERROR;
        }
        private int setMaxTolerance(string data)
        {
            return NO_ERROR;
        }
        private int setErrorRate(string data)
        {
            return NO_ERROR;
        }
        private int setResult(string data)
        {
            return NO_ERROR;
        }

        //=====================================================================
        // ■解析後に必要な操作
        //=====================================================================
        internal void makeContents()
        {
            // Needs a current point; it delegates to that point once its columns have been set.
            calibrationPoint.makeContents();
        }

        //=====================================================================
        // ■算出
        //=====================================================================
        private double toRoundDown(double dValue, int iDigits)
        {
            // Shifts the decimal point right by iDigits, floors, then shifts back, going through
            // text each time: 1.23456 with 2 digits gives 123.456, then 123, then 1.23. Floor
            // moves negatives away from zero, so -1.234 gives -1.24.
            return pow10(Math.Floor(pow10(dValue, iDigits)), -iDigits);
        }
        private double toRoundUp(double dValue, int iDigits)
        {
            // Same steps with Math.Ceiling: 1.231 with 2 digits gives 123.1, then 124, then 1.24.
            return pow10(Math.Ceiling(pow10(dValue, iDigits)), -iDigits);
        }

        // Σ結線時の結線ごとの電力倍率
        private double makePowerMultiplier()
        {
            // Non-SIGMA points use 1. SIGMA points take the table factor, or 0 for a function with
            // no entry.
            double powerMultiplier = 1;
            if (this.calibrationPoint.isElementSigma())
            {
                if (!FUNCTION_2_POWER_MURTIPLIER_TABLE.TryGetValue(this.calibrationPoint.getFunction(), out powerMultiplier))
                {
                    powerMultiplier = 0;
                }
            }

            return powerMultiplier;
        }

        /// <summary>
        /// 力率から位相θへ
        /// </summary>
        /// <param name="pf"></param>
        /// <returns></returns>
        private double convertPF2PhaseRadian(double pf)
        {
            // Power factor 1 gives 0 radians, 0.5 gives about 1.047 (60 degrees) and 0 gives pi/2;
            // a negative factor gives an angle beyond pi/2. The setPFValue limit keeps the input
            // within Acos's domain.
            return Math.Acos(pf);
        }

        /// <summary>
        /// degreeをradianへ変換
        /// </summary>
        /// <param name="degree"></param>
        /// <returns></returns>
        private double convertDegree2Radian(double degree)
        {
            // E.g. 30 degrees gives about 0.5236 radians.
            return degree * Math.PI / 180;
        }

        /// <summary>
        /// 三相3線式単独素子の位相補正
        /// </summary>
        /// <param name="phase"></param>
        /// <returns></returns>
        private double addPhaseFor3P3WSingleElement(double phase)
        {
            string element = this.calibrationPoint.getElement();
            cCalibrationPoint.eFunction function = this.calibrationPoint.getFunction();
            // For a single element of a three-phase three-wire function, the phase shifts by 30
            // degrees: 3P3WT element "1" by -30 and "2" by +30, 3P3WS element "1" by +30 and "3"
            // by -30. Other elements (SIGMA included) and other functions are left unchanged.
            if (function == cCalibrationPoint.eFunction.P3W3T)
            {
                if (element == "1")
                {
                    phase += convertDegree2Radian(-30);
                }
                if (element == "2")
                {
                    phase += convertDegree2Radian(30);
                }
            }
            if (function == cCalibrationPoint.eFunction.P3W3S)
            {
                if (element == "1")
                {
                    phase += convertDegree2Radian(30);
                }
                if (element == "3")
                {
                    phase += convertDegree2Radian(-30);
                }
            }
            return phase;
        }

        // 画面出力
        internal void calcurateErrorGeneratedValue()
        {
            // Target values are the nominal ranges of the instrument under test, converted to base
            // units; a range that was never stored converts to 0.
            double targetVoltage = this.convertString2Double(this.calibrationPoint.getTargetVoltageRange());
            double targetCurrent = this.convertString2Double(this.calibrationPoint.getTargetCurrentRange());
            double referenceVoltage = 0;
            double referenceCurrent = 0;
            // Divisor that turns the current-level cell into amperes; it stays 1 unless the
            // current range is external.
            double sensorRatio = 1;
            double referencePower = 0;
            if (this.calibrationPoint.isExternalRange())
            {
                if (this.targetInstrument.getSettableScalingConstant())
                {
                    // With a scaling constant the ratio is range voltage over constant: range "1V"
                    // and constant "50A" give 0.02 V/A.
                    sensorRatio = targetCurrent / this.convertString2Double(this.calibrationPoint.getScalingConstant());
                }
                else
                {
                    // Otherwise the ratio cell is read in V/A, so "10mV/A" is 0.01, not the mV/A
                    // value stored by setSensorRatio.
                    sensorRatio = this.convertString2Double(this.calibrationPoint.getSensorRatio());
                }
            }
            // V uses only voltage and A only current, which leaves the reference power 0. Power
            // functions multiply the level voltage by the level current.
            if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.V)
            {
                referenceVoltage = this.convertString2Double(this.calibrationPoint.getVoltageLevel());
            }
            else if (this.calibrationPoint.getFunction() == cCalibrationPoint.eFunction.A)
            {
                // A sensor level of "250mV" with ratio 0.01 gives 25 A. Without an external range
                // the ratio is 1 and the level is used as it is.
                referenceCurrent = this.convertString2Double(this.calibrationPoint.getCurrentLevel()) / sensorRatio;
            }
            else
            {
                referenceVoltage = this.convertString2Double(this.calibrationPoint.getVoltageLevel());
                referenceCurrent = this.convertString2Double(this.calibrationPoint.getCurrentLevel()) / sensorRatio;
                referencePower = referenceVoltage * referenceCurrent;
            }


            // 比べるための値を出力
            double phase = 0;
            double referenceValue = 0;
            double targetValue = 0;
            double powerMultiplier = 1;
            // Only AC points have a phase. DC keeps 0, so cos is 1 and sin is 0 for DC power.
            if (this.calibrationPoint.getAcDc() == cCalibrationPoint.eAcDc.AC)
            {
                phase = convertPF2PhaseRadian(this.convertString2Double(this.calibrationPoint.getPFValue()));
                if (this.calibrationPoint.getPFDirection() == cCalibrationPoint.ePFDirection.LEAD)
                {
                    // LAG keeps the positive angle and LEAD negates it, which flips the sign of
                    // reactive power.
                    phase *= -1;
                }
                phase = addPhaseFor3P3WSingleElement(phase);
            }
            if (this.calibrationPoint.getMeasurementUnit() == cCalibrationPoint.eMeasurementUnit.VOLTAGE)
            {
                referenceValue = referenceVoltage;
                targetValue = targetVoltage;
            }
            else if (this.calibrationPoint.getMeasurementUnit() == cCalibrationPoint.eMeasurementUnit.CURRENT)
            {
                referenceValue = referenceCurrent;
                targetValue = targetCurrent;
            }
            else if (this.calibrationPoint.getMeasurementUnit() == cCalibrationPoint.eMeasurementUnit.ACTIVE_POWER)
            {
                powerMultiplier = this.makePowerMultiplier();
                // Active power: 100 V and 5 A at power factor 0.5 give 500 × 0.5 = 250 W, times
                // the multiplier for SIGMA points. The target value is range voltage times range
                // current, e.g. 150 V × 10 A = 1500.
                referenceValue = referencePower * Math.Cos(phase) * powerMultiplier;
                targetValue = targetVoltage * targetCurrent * powerMultiplier;
            }
            else if (this.calibrationPoint.getMeasurementUnit() == cCalibrationPoint.eMeasurementUnit.REACTIVE_POWER)
            {
                powerMultiplier = this.makePowerMultiplier();
                // Reactive power uses the sine of the same phase: 100 V and 5 A at power factor
                // 0.5 give about 433 var.
                referenceValue = referencePower * Math.Sin(phase) * powerMultiplier;
                targetValue = targetVoltage * targetCurrent * powerMultiplier;
            }
            else if (this.calibrationPoint.getMeasurementUnit() == cCalibrationPoint.eMeasurementUnit.APPARENT_POWER)
            {
                powerMultiplier = this.makePowerMultiplier();
                // Apparent power ignores the phase.
                referenceValue = referencePower * powerMultiplier;
                targetValue = targetVoltage * targetCurrent * powerMultiplier;
            }
            // The text is shifted into the prefixed unit and rounded by the "F" format to the
            // resolution: 0.25 V with prefix "m" (-3) and resolution 1 becomes 250, then "250.0".
            // The double stays in base units.
            this.calibrationPoint.setGeneratedValue(pow10(referenceValue, -this.calibrationPoint.getExponent()).ToString("F" + this.calibrationPoint.getResolution()));
            this.calibrationPoint.setGeneratedValueDouble(referenceValue);

            // 誤差率・許容値を算出
            if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.NONE)
            {
                // With no error style the generated value is set, but no tolerance is computed or
                // stored.
                return;
            }
            // Blank or unused parameters convert to 0. Prefixed values convert to base units, so
            // "5mV" becomes 0.005, which matches referenceValue.
            double errorRatio1 = this.convertString2Double(this.calibrationPoint.getErrorParameter1());
            double errorRatio2 = this.convertString2Double(this.calibrationPoint.getErrorParameter2());
            double errorRatio3 = this.convertString2Double(this.calibrationPoint.getErrorParameter3());
            double errorValue = 0;
            double minToleranceValue = 0;
            double maxToleranceValue = 0;

            double minToleranceValueDouble = 0;
            double maxToleranceValueDouble = 0;
            if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.PERCENT)
            {
                // Percent error sums the percentages of the reference value, the target range
                // value and the reference power (with the multiplier), then divides by 100: 250 W
                // × 0.1 + 1500 × 0.05 + 0 gives 100, so the error is ±1.0 W.
                errorValue = pow10(Math.Abs(referenceValue) * errorRatio1 + Math.Abs(targetValue) * errorRatio2 + Math.Abs(referencePower * powerMultiplier) * errorRatio3, -2);
            }
            else if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.RELATIVE)
            {
                // Relative error is the first parameter itself, already in base units.
                errorValue = errorRatio1;
            }

            if (this.calibrationPoint.getErrorStyle() == cCalibrationPoint.eErrorStyle.ABSOLUTE)
            {
                // The absolute style takes the two parameters as the lower and upper limits
                // directly, not as offsets from the reference.
                minToleranceValueDouble = errorRatio1;
                maxToleranceValueDouble = errorRatio2;
            }
            else
            {
                // Relative and percent styles place the limits symmetrically around the reference
                // value.
                minToleranceValueDouble = referenceValue - errorValue;
                maxToleranceValueDouble = referenceValue + errorValue;
            }

            // 最小値は切り上げ、最大値は切り捨てとすることで誤差範囲を安全側に狭める。
            maxToleranceValue = pow10(
                this.toRoundDown(maxToleranceValueDouble, int.Parse(this.calibrationPoint.getResolution()) - this.calibrationPoint.getExponent()),
                -this.calibrationPoint.getExponent()
            );
            // Rounding keeps resolution minus exponent decimals in base units, then shifts into
            // the prefixed unit. With resolution 1 and prefix "m" (-3) that is 4 decimals: a
            // maximum of 0.25123 V becomes 0.2512, then 251.2; a minimum of 0.24877 V becomes
            // 0.2488, then 248.8.
            minToleranceValue = pow10(
                this.toRoundUp(minToleranceValueDouble, int.Parse(this.calibrationPoint.getResolution()) - this.calibrationPoint.getExponent()),
                -this.calibrationPoint.getExponent()
            );

            // The text limits are the rounded prefixed values; the double limits below keep the
            // unrounded base-unit values.
            this.calibrationPoint.setMinAbsoluteToleranceValue(minToleranceValue.ToString("F" + calibrationPoint.getResolution()));
            this.calibrationPoint.setMaxAbsoluteToleranceValue(maxToleranceValue.ToString("F" + calibrationPoint.getResolution()));
            this.calibrationPoint.setMinAbsoluteToleranceValueDouble(minToleranceValueDouble);
            this.calibrationPoint.setMaxAbsoluteToleranceValueDouble(maxToleranceValueDouble);
        }

        //=====================================================================
        // ■ユーザコマンドの取り扱い
        //=====================================================================
        internal bool checkUserCommand(string[] data)
        {
            // Only the first cell is tested; an empty array makes the index throw.
            return Regex.IsMatch(data[0], USER_COMMAND_REGEX);
        }
        internal void setUserCommand(string[] data)
        {
            // All leading '#' are removed, so "##abc" becomes "abc". The text waits in userCommand
            // until the next makeCalibrationPoint.
            userCommand = data[0].TrimStart(USER_COMMAND_SYMBOL);
        }
    }
}
