/*
 * Base for the view models that notify WPF bindings of changed properties by name.
 */
using System;
using System.ComponentModel;

namespace LS3300CalSoft.ViewModel
{
    public class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            // プロパティ通知
            PropertyChangedEventHandler handler = PropertyChanged;
            // The delegate is copied to a local before the null test, so a handler removed in
            // between cannot cause a call through null.
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
