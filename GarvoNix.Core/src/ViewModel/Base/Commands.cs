using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Spruce.BusinessLayer.Interfaces;

namespace GarvoNix.Core.ViewModel
{
    /// <summary>
    /// A command whose action and condition take the command parameter. WPF asks again whether
    /// it can run whenever the command manager suggests it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Predicate<object> _canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke(parameter) ?? true;
        }

        public virtual void Execute(object parameter)
        {
            _execute(parameter);
        }
    }

    /// <summary>
    /// Opens a page of the program.
    /// </summary>
    public class NavigationCommand : RelayCommand
    {
        public NavigationCommand(INavigationService navigationService, string page, object param = null,
            Predicate<object> canExecute = null)
            : base(o => navigationService.NavigateTo(page, param), canExecute)
        {
        }
    }

    /// <summary>
    /// A command that runs asynchronous work; it cannot run again while the work runs.
    /// </summary>
    public class AsyncCommand : RelayCommand, IAsyncCommand
    {
        private readonly Func<CancellationToken, Task> _command;
        private bool _isRunning;

        private AsyncCommand(Func<CancellationToken, Task> command, Func<object, bool> canExecute)
            : base(o => { }, o => canExecute?.Invoke(o) ?? true)
        {
            _command = command;
        }

        public static AsyncCommand Create(Func<CancellationToken, Task> command, Func<object, bool> canExecute = null)
        {
            return new AsyncCommand(command, canExecute);
        }

        public async Task ExecuteAsync(object parameter)
        {
            if (_isRunning) return;
            _isRunning = true;
            try
            {
                await _command(CancellationToken.None);
            }
            finally
            {
                _isRunning = false;
            }
        }

        public override async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }
    }
}
