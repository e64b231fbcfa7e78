/*
 * Code-behind for the closing wizard page, where Next and Finish do the same work. Either button
 * first stores the comment text in the result manager. It then reloads the backup file and sends
 * its command list to restore the instrument's saved settings, and finally closes the instrument.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Threading;
using CalibrationClassLibrary;

namespace LS3300CalSoft.View
{
    /// <summary>
    /// TargetDisconnectionGuide.xaml の相互作用ロジック
    /// </summary>
    public partial class TargetDisconnectionGuide : DockPanel
    {
        /// <summary>
        /// These field initializers run before the constructor, so App.manager and its managers
        /// must already exist when this page is created.
        /// </summary>
        cTargetInstrument instrument = App.manager.getTargetManager().getTargetInstrument();
        cBackupManager backup = App.manager.getBackupManager();
        cResultManager result = App.manager.getResultManager();
        public TargetDisconnectionGuide()
        {
            InitializeComponent();
        }
        /// <summary>
        /// リザルトにコメントをセット
        /// </summary>
        private void makeResult()
        {
            result.setComment(textBoxOfComment.Text);
        }
        /// <summary>
        /// バックアップ
        /// </summary>
        private void restoreExecute()
        {
            backup.readBackupFile();
            backup.sendCommandList();
        }

        // Nextボタンをクリック
        private void buttonOfNext_Click(object sender, RoutedEventArgs e)
        {
            // The comment is recorded first and the restore runs before close, so the saved
            // commands go out while the instrument is still open.
            makeResult();
            restoreExecute();
            instrument.close();
        }
        // Finishボタンをクリック
        private void buttonOfFinish_Click(object sender, RoutedEventArgs e)
        {
            // Same sequence as Next, kept in the same order for the same reason.
            makeResult();
            restoreExecute();
            instrument.close();
        }
    }
}
