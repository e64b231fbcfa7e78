/*
 * Backs a Yes/No/Cancel dialog about a file name, with a check box that can store a standing
 * answer. Active resets the flags once CanActive allows it. Each button command sets IsCanceled
 * and YesOrNo and then calls finalize. finalize marks IsClosed and, unless the dialog was
 * canceled, turns IsChecked plus the answer into FileNameConfirmationDialogShowMode. IsCanceled
 * starts true, so a result read before any button is pressed counts as canceled.
 */
using System;
using System.Windows;

namespace LS3300CalSoft.ViewModel
{
    public class FileNameConfirmationDialogViewModel : ViewModelBase
    {
        private bool isClosed;
        private bool isChecked;
        private bool yesOrNo;
        private bool isCanceled;

        // Yes押下
        private DelegateCommand yesCommand;
        // No押下
        private DelegateCommand noCommand;
        // Cancel押下
        private DelegateCommand cancelCommand;

        public FileNameConfirmationDialogViewModel(MainWindowViewModel main) : base(main)
        {
        }

        // ==============================================================
        // メソッド.
        // ==============================================================
        public override Boolean Active()
        {
            if (CanActive() == false)
                return false;

            // The flags are reset only after CanActive succeeds; a refused activation keeps the
            // values from the previous use.
            initialize();

            return true;
        }

        protected override void initialize()
        {
            initializeProperty();
            
            updateProperty();
        }

        protected override void finalize()
        {
            // IsClosed is set and raised before rewriteProperty runs, so listeners on it are
            // notified before FileNameConfirmationDialogShowMode is rewritten.
            IsClosed = true;

            rewriteProperty();
        }

        private void YesExecute()
        {
            IsCanceled = false;
            YesOrNo    = true;
            finalize();
        }

        private void NoExecute()
        {
            IsCanceled = false;
            YesOrNo    = false;
            finalize();
        }

        private void CancelExecute()
        {
            // Cancel leaves YesOrNo as it was, and rewriteProperty returns early, so the stored
            // show mode is not changed.
            IsCanceled = true;
            finalize();
        }


        private void initializeProperty()
        {
            IsClosed  = false;
            IsChecked = false;
            YesOrNo   = false;
            // The default stays canceled until Yes or No is pressed.
            IsCanceled = true;
        }

        private void updateProperty()
        {
        }

        private void rewriteProperty()
        {
            if (IsCanceled)
                return;

            // With the box unchecked the mode becomes ShownEveryTime whatever the answer; for
            // example, Yes with IsChecked false still stores ShownEveryTime. With the box checked,
            // Yes maps to UnshownAndAlwaysYes and No maps to UnshownAndAlwaysNo.
            if (IsChecked == false)
            {
                FileNameConfirmationDialogShowMode = eFileNameConfirmationDialogShowMode.ShownEveryTime;
                return;
            }

            // はい:ShownIfOverwrited , いいえ:NotShow
            FileNameConfirmationDialogShowMode = YesOrNo ? eFileNameConfirmationDialogShowMode.UnshownAndAlwaysYes : eFileNameConfirmationDialogShowMode.UnshownAndAlwaysNo;
        }


        // ==============================================================
        // プロパティ.
        // ==============================================================
        public Boolean IsClosed
        {
            get { return isClosed; }
            set
            {
                // Each setter raises a notification on every assignment, even when the value is
                // unchanged.
                isClosed = value;
                RaisePropertyChanged("IsClosed");
            }
        }

        public Boolean IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                RaisePropertyChanged("IsChecked");
            }
        }

        public Boolean YesOrNo
        {
            get { return yesOrNo; }
            set
            {
                yesOrNo = value;
                RaisePropertyChanged("YesOrNo");
            }
        }

        public Boolean IsCanceled
        {
            get { return isCanceled; }
            set
            {
                isCanceled = value;
                RaisePropertyChanged("IsCanceled");
            }
        }

        // ==============================================================
        //
        // コマンド.
        //
        // ==============================================================

        // Yes押下
        public DelegateCommand YesCommand
        {
            get
            {
                // Each command is created on first access and then reused, so every binding gets
                // the same instance. None of them is given a guard, so CanExecute always returns
                // true.
                if (yesCommand == null)
                {
                    yesCommand = new DelegateCommand(YesExecute);
                }
                return yesCommand;
            }
        }
        // No押下
        public DelegateCommand NoCommand
        {
            get
            {
                if (noCommand == null)
                {
                    noCommand = new DelegateCommand(NoExecute);
                }
                return noCommand;
            }
        }
        // Cancel押下
        public DelegateCommand CancelCommand
        {
            get
            {
                if (cancelCommand == null)
                {
                    cancelCommand = new DelegateCommand(CancelExecute);
                }
                return cancelCommand;
            }
        }

    }
}
