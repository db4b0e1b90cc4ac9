/*
 * Stands in for Prism's DelegateCommand and DelegateCommand<T> (Prism is not served by this
 * workplace's NuGet): commands that always can execute and run the given action.
 */
using System;
using System.Windows.Input;

namespace Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action executeMethod;

        public DelegateCommand(Action executeMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => executeMethod();
    }

    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            this.executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => executeMethod(parameter is T value ? value : default(T));
    }
}
