// MvvmLight 的替身：GalaSoft.MvvmLight.CommandWpf.RelayCommand，执行交给 CommunityToolkit.Mvvm 的 RelayCommand。
using System;
using System.Windows.Input;

namespace GalaSoft.MvvmLight.CommandWpf
{
    public class RelayCommand : ICommand
    {
        private readonly CommunityToolkit.Mvvm.Input.RelayCommand command;

        /// <summary>
        /// MvvmLight holds this delegate weakly by default; here it is held strongly.
        /// </summary>
        public RelayCommand(Action execute)
        {
            command = new CommunityToolkit.Mvvm.Input.RelayCommand(execute);
        }

        public event EventHandler CanExecuteChanged
        {
            add { command.CanExecuteChanged += value; }
            remove { command.CanExecuteChanged -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return command.CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            command.Execute(parameter);
        }
    }
}
