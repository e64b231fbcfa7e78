/*
 * Keeps the list of pattern files and runs the analysis of one of them on request.
 * makePatternFileList gets the file paths from the path lister, has the shared file analyzer build
 * a cPatternFile for each and collects them into an array. analyzePatternFile finds a file by name
 * or takes it directly, has the analyzer parse it and writes an error log when problems are found.
 * Both references come from setTool, which cLibraryManager calls in its constructor, and they must
 * be set before any other method runs.
 */
using System.Collections.Generic;

namespace CalibrationClassLibrary
{
    //!
    //!@brief パターンファイルのインスタンス化クラスをまとめたマネージャークラス
    //!
    public class cPatternManager
    {
        //!
        //!@brief 定数内で出てきた定数を再定義する
        //!
        //!正常終了
        internal const int NO_ERROR = 0;

        //!カスタムエラーコード
        internal const int PATTERN_FILE_ERROR = -50;
        internal const int OUT_OF_INDEX = -40;


        //!
        //!@brief ファイルパスを含んだ校正用疑似コマンドファイルの一覧を作るクラス
        //!
        private cFilePathListMaker filePathListMaker;

        //!
        //!@brief パターンファイル解析クラス
        //!
        private cFileAnalyzer fileAnalyzer;

        //!
        //!@brief メモリに校正用疑似コマンドの一覧ファイルのメタデータを格納する配列
        //!
        private cPatternFile[] patternFileList = new cPatternFile[] { };

        //!
        //!@brief コンストラクタ
        //!
        internal cPatternManager()
        {
            //フィールドの初期化が終わってるだけで何もしない
        }

        //!
        //!@brief 初期化する
        //!
        //!各クラスへの参照を受け取る
        //!
        internal void setTool(cFilePathListMaker fM, cFileAnalyzer fA)
        {
            filePathListMaker = fM;
            fileAnalyzer = fA;
        }

        //-------------------------------------
        // パターンファイルを管理する処理
        //-------------------------------------
        //!@brief メモリにパターンファイルのメタデータの配列を作成する
        //!@return int：処理の結果を整数値で返す
        //!
        public int makePatternFileList()
        {
            //パターンファイルのパスを一覧にする
            filePathListMaker.makeFilePathList();

            //メモリ上で校正用疑似コマンド一覧配列を作って丸ごと返そうとする
            List<cPatternFile> pf_list = new List<cPatternFile>();
            
            //パスリスト配列からパスを取って
            for (int i = 0, n = filePathListMaker.getFilePathCount(); i < n; i++)
            {
                //取り出したら
                string patternFilePath = filePathListMaker.getFilePath(i);

                //校正用疑似コマンドパターンファイルからメタデータを取ってくる
                fileAnalyzer.makePatternFile(patternFilePath);

                //
                //ファイルアナライザー配列の分を校正用疑似コマンドの一覧配列に足してる
                //
                pf_list.Add(fileAnalyzer.getPatternFile());

                // The analyzer is shared and holds one file's data at a time, so it is cleared
                // before the next file is read.
                fileAnalyzer.clearPatternData();
            }

            //パスリストは一通り解析終わったので、不要なパスをクリア
            filePathListMaker.clearFilePathList();


            // The new array replaces the previous list; an empty folder gives a count of 0.
            patternFileList = pf_list.ToArray();
            pf_list.Clear();

            // This method always returns NO_ERROR; problems inside a file are reported by
            // analyzePatternFile, not here.
            return NO_ERROR;
        }


        //
        //!@brief 配列内のパターンファイルをカウントする
        //!@return 配列の要素数
        //!
        public int getPatternFileCount()
        {
            return patternFileList.Length;
        }


        //
        //!@brief インデックスを（パターンファイルの番号だよ）渡して校正用疑似コマンド一覧のメタデータを返す
        //!@param[in] int：index：メモリ上に保存した校正用疑似コマンド一覧ファイルを指すインデックス
        //!@return 指定したインデックスの順番にあるメタデータ
        //!
        public cPatternFile getPatternFile(int index)
        {
            // There is no range check, so an index outside 0 to count minus one throws
            // IndexOutOfRangeException.
            return patternFileList[index];
        }


        //
        //!@brief メモリ上に保存した校正用疑似コマンドの一覧配列を解放する
        //!
        public void clearPatternFileList()
        {
            patternFileList = new cPatternFile[] { };
        }

        //
        //!@brief パターンファイル単体を解析する
        //!@param[in] string：パターンファイルの名前
        //!@note 一覧に無いファイル名を渡したらエラーコードを返す
        //!
        public int analyzePatternFile(string patternFileName)
        {
            foreach(cPatternFile pf in patternFileList)
            {
                // Compares case-sensitively with the file name without its folder; the first match
                // in list order is analyzed.
                if(patternFileName == pf.getFileName())
                {
                    return analyzePatternFile(pf);
                }
            }

            // A name not in the list returns PATTERN_FILE_ERROR, the same code as a file that has
            // errors.
            return PATTERN_FILE_ERROR;
        }


        //
        //!@brief パターンファイル単体を解析する
        //!@param[in] cPatternFile：パターンファイルのクラスインスタンス
        //!@note 解析でエラーが見つかったらエラーログを出力してエラーコードを返す
        //!
        public int analyzePatternFile(cPatternFile patternFile)
        {
            // The analyzer is cleared before and after, so data from an earlier file or from
            // makePatternFileList does not mix into this analysis.
            fileAnalyzer.clearPatternData();

            fileAnalyzer.analyzePatternData(patternFile.getFilePath());

            int err = NO_ERROR;

            if (fileAnalyzer.getPatternFileErrorLogCount() > 0)
            {
                // The log is written beside the pattern file under its _ErrorLog.txt name. The log
                // entries are cleared afterwards whether or not errors were found.
                fileAnalyzer.makePatternFileErrorLog(patternFile.getErrorFilePath());
                err = PATTERN_FILE_ERROR;
            }

            fileAnalyzer.clearPatternFileErrorLog();
            fileAnalyzer.clearPatternData();

            return err;
        }
    }
}
