/*
 * Holds the single device under test that the other managers share; it is registered internally
 * and released by deleteTargetInstrument.
 */
namespace CalibrationClassLibrary
{
    //!
    //!@brief DUTを校正機クラスのコマンダーに渡すマネージャークラス
    //!
    public class cTargetManager
    {
        //+++++++++++++++++++++++++++++
        // フィールド
        //+++++++++++++++++++++++++++++
        //校正される機器
        private cTargetInstrument targetInstrument = null;

        //+++++++++++++++++++++++++++++
        // 公開メソッド
        //+++++++++++++++++++++++++++++
        //
        //!@brief デフォルトコンストラクタ
        //!
        internal cTargetManager()
        {
        }

        //
        //!@brief 校正される機器の登録
        //!
        internal void setInstrument(cTargetInstrument instrument)
        {
            targetInstrument = instrument;
        }

        //
        //!@brief 校正される機器の取得
        //!
        public cTargetInstrument getTargetInstrument()
        {
            // Returns null before setInstrument is called and after deleteTargetInstrument.
            return targetInstrument;
        }

        //
        //!@brief 校正される機器の解除
        //!
        public void deleteTargetInstrument()
        {
            targetInstrument = null;
        }
    }
}
