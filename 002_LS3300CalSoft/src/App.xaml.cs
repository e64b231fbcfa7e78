/*
 * Keeps one running copy per user session through a named mutex, keeps any command-line arguments,
 * and holds one library manager that the whole program shares.
 */
using CalibrationClassLibrary;
using System.Threading;
using System.Windows;

namespace LS3300CalSoft
{
    public partial class App : Application
    {
        private const string softwareTitle = "Calibration Software";

        internal static cLibraryManager manager = new cLibraryManager();
        public static string[] CommandLineArgs { get; private set; }
        /// <summary>
        /// Created but not owned; a second process that opens the same name sees it held by the
        /// first.
        /// </summary>
        Mutex _mutex = new Mutex(false, softwareTitle);
        /// <summary>
        /// Runs from base.OnStartup, after the instance check; CommandLineArgs stays null when
        /// there are no arguments.
        /// </summary>
        private void AppStartup(object sender, StartupEventArgs e)
        {
            if (e.Args.Length == 0)
                return;
            CommandLineArgs = e.Args;
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            // A zero timeout makes the check fail at once when another copy holds the mutex.
            if (!_mutex.WaitOne(0, false))
            {
                MessageBox.Show(LS3300CalSoft.Properties.Resources.dialogMessageOfSingleInstanceApp, LS3300CalSoft.Properties.Resources.ApplicationTitleString,
                    MessageBoxButton.OK, MessageBoxImage.Exclamation);
                _mutex.Close();
                // Setting the field to null stops OnExit from releasing a mutex this process never
                // owned.
                _mutex = null;
                Shutdown();
                return;
            }
            base.OnStartup(e);
        }
        protected override void OnExit(ExitEventArgs e)
        {
            if (_mutex != null)
            {
                _mutex.ReleaseMutex();
                _mutex.Close();
            }
            base.OnExit(e);
        }
    }
}
