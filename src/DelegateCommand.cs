/*
 * Adapts two delegates to WPF's ICommand, so a view model can build commands inline.
 */
using System;
using System.Windows.Input;

namespace TelsaLin 
{
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter)
        {
            CommandAction();
        }

        public bool CanExecute(object parameter)
        {
            // A null CanExecuteFunc means the command is always enabled.
            return CanExecuteFunc == null || CanExecuteFunc();
        }

        public event EventHandler CanExecuteChanged
        {
            // WPF re-queries CanExecute whenever CommandManager suggests it.
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }
    }
}
