using System;
using System.Windows.Input;

namespace WPFApplication.ViewModel
{
    /// <summary>
    /// A command that runs an action; SetCanExecute switches it on or off and tells the bound
    /// controls.
    /// </summary>
    public class CommandHandler : ICommand
    {
        private readonly Action<object> action;
        private bool canExecute;

        public CommandHandler(Action<object> action, bool canExecute)
        {
            this.action = action;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute;
        }

        public void Execute(object parameter)
        {
            action(parameter);
        }

        public void SetCanExecute(bool value)
        {
            canExecute = value;
            if (CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }
    }
}
