/*
 * Maps an instrument model name to its series name through a fixed table, returning an empty
 * string for a model not in it.
 */
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    //!
    //!@brief 機種名をシリーズ名に変換するクラス
    //!
    internal class cModel2SeriesConverter
    {
        //+++++++++++++++++++++++++++++
        // フィールド
        //+++++++++++++++++++++++++++++
        //
        //機種名とシリーズ名の対応テーブル
        //
        private readonly Dictionary<string, string> MODEL_2_SERIES_TABLE = new Dictionary<string, string>()
        {
            { "WT110", "WT100" },
            { "WT200", "WT100" },
            { "WT110E", "WT100" },
            { "WT130", "WT100" },
            { "WT210", "WT200" },
            { "WT230", "WT200" },
            { "WT310", "WT300" },
            { "WT310HC", "WT300" },
            { "WT332", "WT300" },
            { "WT333", "WT300" },
            { "WT310E", "WT300E" },
            { "WT310EH", "WT300E" },
            { "WT332E", "WT300E" },
            { "WT333E", "WT300E" },
        };

        //+++++++++++++++++++++++++++++
        // 公開メソッド
        //+++++++++++++++++++++++++++++
        //
        //!@brief デフォルトコンストラクタ
        //!
        internal cModel2SeriesConverter()
        {
        }

        //
        //!@brief 機種名をシリーズ名に変換する
        //!@param[in] string：機種名
        //!@return string：シリーズ名（未登録の機種なら空文字列）
        //!
        internal string convert(string model)
        {
            string series = string.Empty;

            // The lookup is exact and case-sensitive: "WT310E" gives "WT300E", while "wt310e" or a
            // model not in the table gives an empty string. A null model makes TryGetValue throw
            // ArgumentNullException.
            if (MODEL_2_SERIES_TABLE.TryGetValue(model, out series) == false)
            {
                return string.Empty;
            }

            return series;
        }
    }
}
