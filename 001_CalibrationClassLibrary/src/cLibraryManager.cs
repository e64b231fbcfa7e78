/*
 * Builds the calibration library from one object. The constructor creates the pattern, reference,
 * target, calibration, backup and result managers along with the path lister, file analyzer and
 * three analyzers, and hands each the references it works through. It then makes sure a Calibrate
 * folder with Master, Backup and Result subfolders exists under the user's Documents folder and
 * passes those paths on. Callers reach the managers through the getters. shutdown sends the
 * target's backed-up settings back, then closes and releases every instrument.
 */
using System;
using System.IO;

namespace CalibrationClassLibrary
{
    //!
    //!@brief 校正ライブラリの管理クラス
    //!
    public class cLibraryManager
    {
        //+++++++++++++++++++++++++++++
        // 定数
        //+++++++++++++++++++++++++++++
        //========================
        // 正常終了
        //========================
        public const int NO_ERROR = 0;

        //========================
        // 各種エラー
        //========================
        public const int NOT_OPENED = -2;
        public const int CANT_OPEN = -4;
        public const int ALREADY_OPENED = -6;
        public const int NOT_FOUND = -8;
        public const int NOT_ENOUGH = -10;
        public const int COMMUNICATION_ERROR = -12;
        public const int TIMEOUT_ERROR = -13;
        public const int NOT_SUPPORTED = -14;
        public const int INTERNAL_ERROR = -15;
        public const int TMCTL_ERROR = -16;
        /// <summary>
        /// Error codes are negative and NO_ERROR is 0. cInstrumentSub and cPatternManager declare
        /// their own copies of NOT_REGEX (-17), ABORT_PROCESSING (-19), OUT_OF_INDEX (-40) and
        /// PATTERN_FILE_ERROR (-50), so changing one of those values here needs the same change
        /// there.
        /// </summary>
        public const int NOT_REGEX = -17;
        public const int ABORT_PROCESSING = -19;
        public const int NOT_MATCHED_INSTRUMENT = -35;
        public const int NOT_MATCHED_OPTION = -36;
        public const int OUT_OF_VALUE = -38;
        public const int OUT_OF_INDEX = -40;
        public const int ALREADY_DEFINED = -43;

        //========================
        // 日本国固有
        //========================
        public const int NOT_FOUND_FILE = -600;
        public const int COMMAND_ERROR = -603;

        //========================
        // カスタムエラー
        //========================
        //v26.12~
        //メモリに確保したパターンファイルがおかしな記述
        public const int PATTERN_FILE_ERROR = -50;

        //========================
        // パターンファイル内の警告
        //========================
        //v27.00~
        //ヘッダーが記述されてない
        public const int HEADER_MISSING = -700;
        //カラムが記述されてない
        public const int COLUMN_MISSING = -701;
        //ヘッダーとして認められない文字列
        public const int INVALID_HEADER = -702;
        //カラムとして認められない文字列
        public const int INVALID_COLUMN = -703;
        //パラメーターとして認められない文字列
        public const int INVALID_PARAMETER = -704;
        //フォーマット未定義のオプションを指定
        public const int UNDEFINED_OPTION = -705;
        //選択した自動モードでは指定できないコマンドが設定された
        public const int SETTING_CONFLICT = -706;
        //指定できるパラメーターの範囲が異常
        public const int PARAMETER_OUT_OF_RANGE = -707;
        //パラメーターとしてはあり得ない値
        public const int ILLEGAL_PARAMETER = -708;
        //（任意の）パラメーターが記述されていない
        public const int PARAMETER_MISSING = -709;

        //+++++++++++++++++
        //校正動作中に発生した異状
        //+++++++++++++++++
        public const int NOT_EXECUTION = -1026;
        public const int ALREADY_EXECUTION = -1027;
        public const int ALREADY_ABORTED = -1028;
        public const int VOLTAGE_TRIPPED = -1063;
        public const int CURRENT_TRIPPED = -1064;
        public const int NOT_CORRECTED_CONFIG = -1155;
        public const int NO_REFERENCE = -1156;
        public const int NO_TARGET = -1157;

        //ホームディレクトリの名前
        private const string HOME_DIRECTORY = "Calibrate";
        //校正用疑似コマンド一覧ファイルを保存するディレクトリの名前
        private const string SUB_DIRECTORY_MASTER = "Master";
        //DUTの元々の設定内容を記録する校正用疑似コマンドのファイルを保存するディレクトリの名前
        private const string SUB_DIRECTORY_BACKUP = "Backup";
        //校正の結果を出力した波形を保存するディレクトリの名前
        private const string SUB_DIRECTORY_RESULT = "Result";
        //校正ツール内の画像ディレクトリの名前
        public const string APPLICATION_SUB_DIRECTORY_IMAGE = "Image";

        //
        // 以下6つの処理をcLibraryManagerで大まかに受け持つ
        //

        //校正用疑似コマンド一覧ファイルの登録・解析を行う
        private cPatternManager patternManager = new cPatternManager();

        //校正で正しい値を求めるための校正機を登録する
        private cReferenceManager referenceManager = new cReferenceManager();

        //校正の対象にするDUTを登録する
        private cTargetManager targetManager = new cTargetManager();
        
        //校正疑似コマンドを対象機器に送信する
        private cCalibrationManager calibrationManager = new cCalibrationManager();

        //対象機器のオリジナルの設定を疑似コマンド化して保存しておくストックを持っている
        private cBackupManager backupManager = new cBackupManager();

        //校正の結果を元に表の内容を吐き出すクラスのマネージャー
        private cResultManager resultManager = new cResultManager();

        //
        // パターンマネージャー用の外部クラス
        //

        //パスリスト文字列配列（校正用疑似コマンド一覧フォルダ内のテキストファイル）を作る
        private cFilePathListMaker filePathListMaker = new cFilePathListMaker();

        //WT300Eの校正疑似コマンド一覧を解析する
        private cFileAnalyzer fileAnalyzer = new cFileAnalyzer();

        //
        //各種アナライザー
        //
        private cTargetInstrumentAnalyzer targetInstrumentAnalyzer = new cTargetInstrumentAnalyzer();
        private cReferenceInstrumentAnalyzer referenceInstrumentAnalyzer = new cReferenceInstrumentAnalyzer();
        private cCalibrationPointAnalyzer calibrationPointAnalyzer = new cCalibrationPointAnalyzer();

        //+++++++++++++++++++++++++++++
        // 公開メソッド
        //+++++++++++++++++++++++++++++
        //
        //!@brief デフォルトコンストラクタ（外部クラス初期化、ホームディレクトリ作成）
        //!
        public cLibraryManager()
        {
            //WT300Eの校正用疑似コマンド一覧を解析クラスを好き勝手にする奴が居たら嫌なので、以下の5クラスをバラバラにして保存した。
            fileAnalyzer.setManager(targetInstrumentAnalyzer, referenceInstrumentAnalyzer, calibrationPointAnalyzer, referenceManager, targetManager, calibrationManager, backupManager, resultManager);

            //ベースデバイスの情報・校正ポイントの情報で作られる校正用疑似コマンド一覧
            backupManager.setTool(fileAnalyzer);
            //バックアップされたDUTの疑似コマンド郡送信クラス
            backupManager.setManager(targetManager);

            //WT300E用の結果テーブル
            resultManager.setManager(referenceManager, targetManager, calibrationManager);
            resultManager.setTool(fileAnalyzer);

            patternManager.setTool(filePathListMaker, fileAnalyzer);

            calibrationManager.setManager(referenceManager, targetManager);

            // Runs after all the wiring. Every new cLibraryManager creates any missing folders and
            // gives the backup manager, result manager, path lister and both instrument classes
            // their paths.
            makeDirectory();
        }

        //
        //!@brief ディレクトリを作成する
        //!@note 存在したら、そのままディレクトリのみのパスをクラス内フィールドに保存
        //!@note 存在しなかったら作って、そのままディレクトリのみのパスをクラス内フィールドに保存
        //!
        private void makeDirectory()
        {
            //===================================
            //各ディレクトリを生成してフルパスにしておく
            //===================================
            //ドキュメント > ホームディレクトリ
            //ドキュメント > ホームディレクトリ > マスターファイル
            //ドキュメント > ホームディレクトリ > バックアップファイル
            //ドキュメント > ホームディレクトリ > リザルトファイル
            //ここまで終わったらreturn

            //ユーザーディレクトリ
            //ドキュメントに推定される場所
            string document_directory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            //ここからさらに1階層掘り下げたのがマスター・バックアップ・リザルトフォルダ
            string home_dir = Path.Combine(document_directory, HOME_DIRECTORY);
            // If Documents is D:\Docs, these are D:\Docs\Calibrate\Master,
            // D:\Docs\Calibrate\Backup and D:\Docs\Calibrate\Result.
            string master_dir = Path.Combine(home_dir, SUB_DIRECTORY_MASTER);
            string backup_dir = Path.Combine(home_dir, SUB_DIRECTORY_BACKUP);
            string result_dir = Path.Combine(home_dir, SUB_DIRECTORY_RESULT);

            //アプリケーションフォルダ
            string app_dir = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, APPLICATION_SUB_DIRECTORY_IMAGE);

            //ドキュメント以下どの階層に行けるのかを示す配列
            string[] directorys =
            {
                document_directory,
                home_dir,
                master_dir,
                backup_dir,
                result_dir,
            };

            //ディレクトリたちの有無を問い、無ければ作る
            foreach (string directory_string in directorys)
            {
                // CreateDirectory makes any missing parents and does nothing for a folder that
                // already exists, so listing the parents first does no harm. An access or I/O
                // failure throws out of the constructor. The Image folder is not in this list, so
                // its path is passed on whether or not it exists.
                Directory.CreateDirectory(directory_string);
            }

            //画像ディレクトリのパスは静的フィールドなのでクラスに設定する
            cReferenceInstrument.setImageDirectoryPath(app_dir);
            // These are static setters, so the image path is shared by every instrument object and
            // is set again, to the same value, by each new cLibraryManager.
            cTargetInstrument.setImageDirectoryPath(app_dir);

            //バックアップファイル・リザルトファイルを入れるディレクトリのパス設定
            backupManager.setDirectoryPath(backup_dir);
            resultManager.setDirectoryPath(result_dir);

            //マスターファイルを探す接地パスを設定
            filePathListMaker.setDirectoryPath(master_dir);
        }

        //
        //!@brief パターンマネージャーを渡す
        //!
        public cPatternManager getPatternManager()
        {
            // Each getter returns the one instance made for this cLibraryManager, already wired to
            // the others in the constructor, and not a copy.
            return patternManager;
        }


        //
        //!@brief リファレンスマネージャーを渡す
        //!
        public cReferenceManager getReferenceManager()
        {
            return referenceManager;
        }


        //
        //!@brief ターゲットマネージャーを渡す
        //!
        public cTargetManager getTargetManager()
        {
            return targetManager;
        }

        //
        //!@brief キャリブレーションマネージャーを渡す
        //!
        public cCalibrationManager getCalibrationManager()
        {
            return calibrationManager;
        }

        //
        //!@brief バックアップマネージャーを渡す
        //!
        public cBackupManager getBackupManager()
        {
            return backupManager;
        }

        //
        //!@brief リザルトマネージャーを渡す
        //!
        public cResultManager getResultManager()
        {
            return resultManager;
        }

        //
        //!@brief シャットダウンを実施
        //!@note 校正機の参照・DUTの参照を全て解除する
        //!
        public void shutdown()
        {
            //もしDUTの使用状態のオリジナルを戻すのを忘れていたら、シャットダウンする前にここで済ませている
            cTargetInstrument ti = targetManager.getTargetInstrument();

            if (ti.isOpened() == true)
            {
                // If the target is still open, its original settings are read from the backup file
                // and sent back before it is closed. Their return codes are not checked, so the
                // target is closed whatever they report.
                backupManager.readBackupFile();
                backupManager.sendCommandList();
                ti.close();
            }

            // The target is released whether or not it was open.
            targetManager.deleteTargetInstrument();

            // References that are not open are skipped by the isOpened test but are still released
            // with the rest below.
            for (int index = 0; index < referenceManager.getReferenceInstrumentCount(); index++)
            {
                cReferenceInstrument ri = referenceManager.getReferenceInstrument(index);

                if(ri.isOpened() == true)
                {
                    ri.close();
                }
            }

            // After this neither manager holds an instrument, so a new session must register them
            // again.
            referenceManager.deleteReferenceInstrument();
        }
    }
}
