/*
 * Wraps an Action and an optional Func<bool> guard as a WPF ICommand. The interface members ignore
 * the command parameter and forward to the public parameterless Execute and CanExecute.
 */
using System;
using System.Windows.Input;

namespace LS3300CalSoft.ViewModel
{
    /// <summary>
    /// 実行するメソッドを指定してICommandを実装するするクラスです。
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private Action execute;
        private Func<bool> canExecute;

        // executeだけ指定したらcanExecuteは常にtrueを返すように
        public DelegateCommand(Action execute)
            : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            // Both delegates are checked here, so Execute and CanExecute never have to test for
            // null.
            if (execute == null)
                throw new ArgumentNullException("execute");

            if (canExecute == null)
                throw new ArgumentNullException("canExecute");

            this.execute = execute;
            this.canExecute = canExecute;
        }
        public void Execute()
        {
            execute();
        }

        public bool CanExecute()
        {
            return canExecute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }

        // CanExecuteChangedは使う側で購読解除できるようにCommandManagerのを使うようにしている
        public event EventHandler CanExecuteChanged
        {
            // Subscribers are forwarded to CommandManager.RequerySuggested, so WPF asks CanExecute
            // again on its own requery events; this class raises no event itself.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }
    }
}
