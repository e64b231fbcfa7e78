/*
 * Holds the metadata of one pattern file: its model, its heading text, its full path and file
 * name, and the path and name of the error log kept beside it. The setters are internal, so only
 * the library fills an instance; callers read it through the public getters.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Runtime;

namespace CalibrationClassLibrary
{
    //!
    //!@brief パターンファイル全体を指すクラス
    //!@note テキストファイル（拡張子rd10）こそインスタンス化の必要性が高いので、アクセス修飾子を外部から操作できるものとした
    //!
    public class cPatternFile
    {
        /// <summary>
        /// setFilePath replaces the file's extension with this suffix. C:\Cal\Master\A.rd10 gives
        /// the log path C:\Cal\Master\A_ErrorLog.txt and the log name A_ErrorLog.txt.
        /// </summary>
        private const string REPLACE_ERROR_FILE_NAME_SUFFIX = "_ErrorLog.txt";

        //校正する機種
        private string model = string.Empty;

        //校正項目の見出し
        private string comment = string.Empty;

        //疑似コマンドファイルのフルパス
        private string filePath = string.Empty;

        //疑似コマンドファイルのファイル名
        private string fileName = string.Empty;

        //校正ファイルのエラーログファイルのフルパス
        private string errorFilePath = string.Empty;

        //校正ファイルのエラーログファイルのファイル名
        private string errorFileName = string.Empty;

        //
        //!@brief デフォルトコンストラクタ
        //!
        internal cPatternFile()
        {
        }

        //
        //!@brief モデルを設定
        //!@param[in] string：モデル名
        //!
        internal void setModel(string mod)
        {
            model = mod;
        }

        //
        //!@brief モデルを取得
        //!@param[in] なし
        //!@return string：モデル名
        //!
        public string getModel()
        {
            return model;
        }

        //
        //!@brief 校正の見出しを設定
        //!@param[in] string：校正の見出し文字列
        //!
        internal void setContents(string com)
        {
            // Stored in the field that getComment returns, so setContents and getComment form the
            // pair despite their names.
            comment = com;
        }

        //
        //!@brief 校正の見出しを取得
        //!@param[in] なし
        //!@return string：校正の見出し文字列
        //!
        public string getComment()
        {
            return comment;
        }

        //
        //!@brief 疑似コマンドファイルのフルパスを設定
        //!@param[in] string：フルパスを含んだ校正疑似コマンド一覧ファイル名
        //!@note フルパスからファイル名を取り出し、エラーログファイルのパスも作っている
        //!
        internal void setFilePath(string path)
        {
            //パスを設定
            filePath = path;
            //ファイル名だけ翻訳して取る
            fileName = System.IO.Path.GetFileName(filePath);

            //パスを設定
            errorFilePath = System.IO.Path.ChangeExtension(path, null) + REPLACE_ERROR_FILE_NAME_SUFFIX;
            //ファイル名だけ翻訳して取る
            errorFileName = System.IO.Path.GetFileName(errorFilePath);
        }

        //
        //!@brief 疑似コマンドフルパスを文字列で返す
        //!@param[in] なし
        //!
        public string getFilePath()
        {
            return filePath;
        }

        //
        //!@brief 疑似コマンドのファイル名を文字列で返す
        //!@param[in] なし
        //!
        public string getFileName()
        {
            return fileName;
        }

        //
        //!@brief エラーログファイルのフルパスを文字列で返す
        //!@param[in] なし
        //!
        public string getErrorFilePath()
        {
            // Empty until setFilePath has run. cPatternManager.analyzePatternFile writes the error
            // log to this path.
            return errorFilePath;
        }

        //
        //!@brief エラーログファイルのファイル名を文字列で返す
        //!@param[in] なし
        //!
        public string getErrorFileName()
        {
            return errorFileName;
        }
    }
}
