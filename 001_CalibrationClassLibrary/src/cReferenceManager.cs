/*
 * Holds the reference instruments as one array that is registered in a single step, counted, read
 * by index and released.
 */
namespace CalibrationClassLibrary
{
    //!
    //!@brief 校正機を校正クラスのコマンダーに渡すマネージャークラス
    //!
    public class cReferenceManager
    {
        //+++++++++++++++++++++++++++++
        // フィールド
        //+++++++++++++++++++++++++++++
        //校正機（配列形式。心当たりの機能が2つあったからな〜）
        private cReferenceInstrument[] referenceInstrument = new cReferenceInstrument[] { };

        //+++++++++++++++++++++++++++++
        // 公開メソッド
        //+++++++++++++++++++++++++++++
        //
        //!@brief デフォルトコンストラクタ
        //!
        public cReferenceManager()
        {
        }

        //
        //!@brief 校正機の登録
        //!
        internal void setReferenceInstrumentTable(cReferenceInstrument[] i)
        {
            // Keeps the caller's array itself, not a copy, so later changes the caller makes to
            // its elements are seen here.
            referenceInstrument = i;
        }

        //
        //!@brief 校正機のカウント
        //!
        public int getReferenceInstrumentCount()
        {
            return referenceInstrument.Length;
        }

        //
        //!@brief 校正機の取得
        //!
        public cReferenceInstrument getReferenceInstrument(int index)
        {
            // With two instruments, index 0 or 1 returns one, while -1 or 2 returns null instead
            // of throwing.
            if (index < 0 || getReferenceInstrumentCount() <= index)
            {
                return null;
            }

            return referenceInstrument[index];
        }

        //
        //!@brief 校正機の解除
        //!
        public void deleteReferenceInstrument()
        {
            referenceInstrument = new cReferenceInstrument[] { };
        }
    }
}
