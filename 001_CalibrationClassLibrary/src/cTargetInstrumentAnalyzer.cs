/*
 * Builds the unit under test from the target section. The caller checks the header, maps each
 * bracketed column header to an index with sortColumnHeader, then passes each cell to setData,
 * which hands it to a per-column setter. The model cell is looked up in a model-to-series table,
 * and an instance of the class named after the series is created by reflection; every later setter
 * writes into it, so the model must come first. Rate and count are checked only when the
 * instrument reports itself supported, and model and image-path cells are screened for characters
 * that file names or paths cannot use.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalibrationClassLibrary
{

    /// <summary>
    /// Target Instrument解析クラス
    /// </summary>
    class cTargetInstrumentAnalyzer
    {
        internal const int NO_ERROR = 0;                                                                //正常終了

        internal const int INTERNAL_ERROR = -15;                                                        //内部エラー

        private const int INVALID_PARAMETER = -704;                                                     //パラメーターエラー

        private const int SETTING_CONFLICT = -706;                                                      //設定競合エラー

        private const int PARAMETER_OUT_OF_RANGE = -707;                                                //パラメーター設定範囲外エラー

        private const int ILLEGAL_PARAMETER = -708;                                                     //不適切パラメーター設定エラー

        #region 定数宣言

        private enum eHeader
        {
            HEADER,                                                                                     //0:ヘッダ行
            FORMAT                                                                                      //1:カラム情報

        }

        private enum eColumn
        {
            MODEL,                                                                                      //0:機種名
            OPTION,                                                                                     //1:オプション
            CONTENTS,                                                                                   //2:試験見出し名称
            RATE,                                                                                       //3:サンプリングレート
            COUNT,                                                                                      //4:サンプリング回数
            IMAGE_FILE_PATH,                                                                            //5:画像ファイルパス
            SERIAL_NUMBER,                                                                              //6:シリアル番号
            DATE                                                                                        //7:校正日
        }

        /// <summary>
        /// makeColumnHeader wraps these, so a header cell must read exactly &lt;ImagePath&gt;, not
        /// &lt;ImageFilePath&gt;, and matching is case-sensitive.
        /// </summary>
        private readonly Dictionary<eColumn, string> COLUMN_CONVERTER = new Dictionary<eColumn, string>()
        {
            {eColumn.MODEL,COLUMN_MODEL },                                                              //0:機種名
            {eColumn.OPTION,COLUMN_OPTION },                                                            //1:オプション
            {eColumn.CONTENTS,COLUMN_CONTENTS },                                                        //2:試験見出し名称
            {eColumn.RATE,COLUMN_RATE },                                                                //3:サンプリングレート
            {eColumn.COUNT,COLUMN_COUNT },                                                              //4:サンプリング回数
            {eColumn.IMAGE_FILE_PATH,COLUMN_IMAGE_FILE_PATH },                                          //5:画像ファイルパス
            {eColumn.SERIAL_NUMBER,COLUMN_SERIAL_NUMBER },                                              //6:シリアル番号
            {eColumn.DATE,COLUMN_DATE }                                                                 //7:校正日
        };

        /// <summary>
        /// Many model strings share one series string; 'c' plus the series names the class to
        /// create, so every model of a series gets the same class while the exact model string is
        /// stored on it.
        /// </summary>
        private readonly Dictionary<string, string> MODEL_2_SERIES_TABLE = new Dictionary<string, string>()
        {
            {"WT110", "WT100"},
            {"WT200", "WT100"},
            {"WT110E", "WT100"},
            {"WT130", "WT100"},
            {"WT210", "WT200"},
            {"WT230", "WT200"},
            {"WT310", "WT300"},
            {"WT310HC", "WT300"},
            {"WT332", "WT300"},
            {"WT333", "WT300"},
            {"WT310E", "WT300E"},
            {"WT310EH", "WT300E"},
            {"WT332E", "WT300E"},
            {"WT333E", "WT300E"},
            {"760201", "WT500"},
            {"760202", "WT500"},
            {"760203", "WT500"},
            {"760101-01", "WT1600"},
            {"760101-10", "WT1600"},
            {"760101-02", "WT1600"},
            {"760101-11", "WT1600"},
            {"760101-20", "WT1600"},
            {"760101-03", "WT1600"},
            {"760101-12", "WT1600"},
            {"760101-21", "WT1600"},
            {"760101-30", "WT1600"},
            {"760101-04", "WT1600"},
            {"760101-13", "WT1600"},
            {"760101-22", "WT1600"},
            {"760101-31", "WT1600"},
            {"760101-40", "WT1600"},
            {"760101-05", "WT1600"},
            {"760101-14", "WT1600"},
            {"760101-23", "WT1600"},
            {"760101-32", "WT1600"},
            {"760101-41", "WT1600"},
            {"760101-50", "WT1600"},
            {"760101-06", "WT1600"},
            {"760101-15", "WT1600"},
            {"760101-24", "WT1600"},
            {"760101-33", "WT1600"},
            {"760101-42", "WT1600"},
            {"760101-51", "WT1600"},
            {"760101-60", "WT1600"},
            {"WT1801-01", "WT1800"},
            {"WT1801-10", "WT1800"},
            {"WT1802-02", "WT1800"},
            {"WT1802-11", "WT1800"},
            {"WT1802-20", "WT1800"},
            {"WT1803-03", "WT1800"},
            {"WT1803-12", "WT1800"},
            {"WT1803-21", "WT1800"},
            {"WT1803-30", "WT1800"},
            {"WT1804-04", "WT1800"},
            {"WT1804-13", "WT1800"},
            {"WT1804-22", "WT1800"},
            {"WT1804-31", "WT1800"},
            {"WT1804-40", "WT1800"},
            {"WT1805-05", "WT1800"},
            {"WT1805-14", "WT1800"},
            {"WT1805-23", "WT1800"},
            {"WT1805-32", "WT1800"},
            {"WT1805-41", "WT1800"},
            {"WT1805-50", "WT1800"},
            {"WT1806-06", "WT1800"},
            {"WT1806-15", "WT1800"},
            {"WT1806-24", "WT1800"},
            {"WT1806-33", "WT1800"},
            {"WT1806-42", "WT1800"},
            {"WT1806-51", "WT1800"},
            {"WT1806-60", "WT1800"},
            {"WT1801E-5A0-50A1", "WT1800E"},
            {"WT1801E-5A1-50A0", "WT1800E"},
            {"WT1802E-5A0-50A2", "WT1800E"},
            {"WT1802E-5A1-50A1", "WT1800E"},
            {"WT1802E-5A2-50A0", "WT1800E"},
            {"WT1803E-5A0-50A3", "WT1800E"},
            {"WT1803E-5A1-50A2", "WT1800E"},
            {"WT1803E-5A2-50A1", "WT1800E"},
            {"WT1803E-5A3-50A0", "WT1800E"},
            {"WT1804E-5A0-50A4", "WT1800E"},
            {"WT1804E-5A1-50A3", "WT1800E"},
            {"WT1804E-5A2-50A2", "WT1800E"},
            {"WT1804E-5A3-50A1", "WT1800E"},
            {"WT1804E-5A4-50A0", "WT1800E"},
            {"WT1805E-5A0-50A5", "WT1800E"},
            {"WT1805E-5A1-50A4", "WT1800E"},
            {"WT1805E-5A2-50A3", "WT1800E"},
            {"WT1805E-5A3-50A2", "WT1800E"},
            {"WT1805E-5A4-50A1", "WT1800E"},
            {"WT1805E-5A5-50A0", "WT1800E"},
            {"WT1806E-5A0-50A6", "WT1800E"},
            {"WT1806E-5A1-50A5", "WT1800E"},
            {"WT1806E-5A2-50A4", "WT1800E"},
            {"WT1806E-5A3-50A3", "WT1800E"},
            {"WT1806E-5A4-50A2", "WT1800E"},
            {"WT1806E-5A5-50A1", "WT1800E"},
            {"WT1806E-5A6-50A0", "WT1800E"}
        };

        /// <summary>
        /// setCount accepts 1 through 99 inclusive; below this it gives INVALID_PARAMETER and above
        /// MAX_COUNT it gives PARAMETER_OUT_OF_RANGE.
        /// </summary>
        private const int MIN_COUNT = 1;                                                                //サンプリング回数MIN値

        private const int MAX_COUNT = 99;                                                               //サンプリング回数MAX値

        #endregion 定数宣言

        #region 定数定義

        private const string HEADER = "# Target Instrument #";                                          //ヘッダ値

        #region Format

        private const string COLUMN_MODEL = "Model";                                                    //機種名

        private const string COLUMN_OPTION = "Option";                                                  //オプション

        private const string COLUMN_CONTENTS = "Contents";                                              //試験見出し名称

        private const string COLUMN_RATE = "Rate";                                                      //サンプリングレート

        private const string COLUMN_COUNT = "Count";                                                    //サンプリング回数

        private const string COLUMN_IMAGE_FILE_PATH = "ImagePath";                                      //画像ファイルパス

        private const string COLUMN_SERIAL_NUMBER = "SerialNumber";                                     //シリアル番号

        private const string COLUMN_DATE = "Date";                                                      //校正日

        #endregion Format

        #endregion 定数定義

        #region Variable

        /// <summary>
        /// Set only by makeModel2SeriesObject; every setter except setModel, and setDirectoryPath,
        /// dereferences it.
        /// </summary>
        private cTargetInstrument targetInstrument = null;                                              //ターゲット機器

        internal cTargetInstrument getTargetInstrument()
        {
            return this.targetInstrument;
        }

        internal void clearTargetInstrument()
        {
            // After this, any setter other than setModel throws until a new model cell creates a
            // fresh object.
            this.targetInstrument = null;
        }

        internal bool checkHeader(string[] data)
        {
            // Exact, case-sensitive comparison of the first cell; data must hold at least one
            // element.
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
        /// Scans the columns in enum order, e.g. '&lt;Count&gt;' gives 4; on no match sortNumber
        /// becomes -1, so a stale index from an earlier call is not left behind.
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

            sortNumber = -1;
            return false;
        }

        internal bool isSerialNumberColumn(string data)
        {
            return data.Equals(makeColumnHeader(eColumn.SERIAL_NUMBER));
        }

        internal bool isDateColumn(string data)
        {
            return data.Equals(makeColumnHeader(eColumn.DATE));
        }

        /// <summary>
        /// Compares a column index such as sortColumnHeader produces, not header text; MODEL is
        /// index 0.
        /// </summary>
        internal bool isModelColumn(int column)
        {
            return column == (int)eColumn.MODEL;
        }

        internal bool isContentsColumn(int column)
        {
            return column == (int)eColumn.CONTENTS;
        }

        private delegate int pSetter(string data);

        internal int setData(int column, string data)
        {
            // Negative indexes fail. The table is rebuilt on each call, and an index that has no
            // entry in it returns NO_ERROR with no effect.
            if ((column < 0) || (Enum.GetValues(typeof(eColumn)).Length < column))
            {
                return INTERNAL_ERROR;
            }

            Dictionary<eColumn, pSetter> columnSetter = new Dictionary<eColumn, pSetter>()
            {
                {eColumn.MODEL , setModel },                                                                 //機種名
                {eColumn.OPTION , setOption },                                                               //オプション
                {eColumn.CONTENTS , setContents },                                                           //試験見出し名称
                {eColumn.RATE , setRate },                                                                   //サンプリングレート
                {eColumn.COUNT , setCount },                                                                 //サンプリング回数
                {eColumn.IMAGE_FILE_PATH , setImageFilePath },                                               //画像ファイルパス
                {eColumn.SERIAL_NUMBER , setSerialNumber },                                                  //シリアル番号
                {eColumn.DATE , setDate }                                                                    //校正日
            };

            if (!columnSetter.TryGetValue((eColumn)column, out pSetter setter))
            {
                return NO_ERROR;
            }
            return setter(data);
        }

        /// <summary>
        /// Unlisted or mistyped models become 'Unknown', which then names the class that
        /// makeModel2SeriesObject looks up; if no such class exists the result is INTERNAL_ERROR.
        /// </summary>
        private string convertModel2Series(string model)
        {
            string convertedSeries = string.Empty;
            if (!this.MODEL_2_SERIES_TABLE.TryGetValue(model, out convertedSeries))
            {
                convertedSeries = "Unknown";
            }
            return convertedSeries;
        }

        private int makeModel2SeriesObject(string model)
        {
            // クラス参照生成
            Type objType = Type.GetType(typeof(cTargetInstrument).Namespace + ".c" + this.convertModel2Series(model));
            // Type.GetType with no assembly name searches only the calling assembly and mscorlib,
            // so a series class elsewhere is not found.
            if (objType == null)
            {
                return INTERNAL_ERROR;
            }

            // オブジェクト生成
            this.targetInstrument = (cTargetInstrument)objType.InvokeMember(null, System.Reflection.BindingFlags.CreateInstance, null, null, null);
            // Reflection calls the public parameterless constructor; the cast throws if the class
            // is not a cTargetInstrument.
            if (this.targetInstrument == null)
            {
                return INTERNAL_ERROR;
            }

            // The series only picks the class; the exact model string is kept on the object, so
            // two models of one series produce the same class with different defined models.
            this.targetInstrument.setDefinedModel(model);

            return NO_ERROR;
        }

        private int setModel(string data)
        {
            if (data.Equals(string.Empty))
            {
                return INVALID_PARAMETER;
            }

            //機種名はファイル名の一部として扱われるので、'\','/',':','*','?','"','<','>','|'などが存在した場合エラー
            if (data.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return INVALID_PARAMETER;
            }

            return this.makeModel2SeriesObject(data);
        }

        private int setOption(string data)
        {
            // Stored as given, empty text included, with no check.
            this.targetInstrument.setDefinedOption(data);

            return NO_ERROR;
        }

        private int setContents(string data)
        {
            return NO_ERROR;
        }

        private int setRate(string data)
        {
            double rate = 0.0;

            // When the instrument reports itself unsupported, the cell is skipped and reported as
            // success, so even a non-numeric rate does not fail.
            if (!this.targetInstrument.isSupported())
            {
                return NO_ERROR;
            }

            //数値じゃなかったらスルー
            if (!double.TryParse(data, out rate))
            {
                // double.TryParse uses the current culture, so whether '1.5' or '1,5' parses
                // depends on the regional decimal separator.
                return INVALID_PARAMETER;
            }

            //存在しないサンプリングレートの場合スルー
            if (!this.targetInstrument.isDefinedSamplingRate(rate))
            {
                // isDefinedSamplingRate decides membership, so a number that the instrument does
                // not list yields ILLEGAL_PARAMETER.
                return ILLEGAL_PARAMETER;
            }

            // The parsed value only gates this call; the original text is passed on and the
            // instrument's result is returned.
            return this.targetInstrument.setSamplingRate(data);
        }

        private int setCount(string data)
        {
            int count = 0;

            // As with the rate, an unsupported instrument skips the cell and reports success.
            if (!this.targetInstrument.isSupported())
            {
                return NO_ERROR;
            }

            //数値じゃなかったらスルー
            if (!int.TryParse(data, out count))
            {
                // int.TryParse rejects decimals and text, so '2.5' or 'abc' gives
                // INVALID_PARAMETER.
                return INVALID_PARAMETER;
            }

            // e.g. '0' or '-3' gives INVALID_PARAMETER, '100' gives PARAMETER_OUT_OF_RANGE and
            // '99' passes to setSamplingCount, whose result is returned.
            if (count < MIN_COUNT)
            {
                return INVALID_PARAMETER;
            }

            if (count > MAX_COUNT)
            {
                return PARAMETER_OUT_OF_RANGE;
            }

            return this.targetInstrument.setSamplingCount(count);
        }

        private int setImageFilePath(string data)
        {
            //値に指定がない場合,スルー
            if (data.Equals(string.Empty))
            {
                // An empty cell leaves any image path already stored on the instrument unchanged.
                return NO_ERROR;
            }

            // パスとして使えない文字が入ってないかチェック
            if (data.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
            {
                // Only invalid path characters are rejected, so separators such as '\' and ':'
                // pass, unlike in setModel, which screens for file-name characters.
                return INVALID_PARAMETER;
            }

            this.targetInstrument.setImageFilePath(data);

            return NO_ERROR;
        }

        private int setSerialNumber(string data)
        {
            return NO_ERROR;
        }

        private int setDate(string data)
        {
            return NO_ERROR;
        }

        internal void setDirectoryPath(string data)
        {
            // Called directly rather than through setData; a model must already have been set, or
            // targetInstrument is null and this throws.
            this.targetInstrument.setDirectoryPath(data);
        }

        #endregion Setting Instrument's Property.

    }
}
