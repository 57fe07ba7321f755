/*
 * Command contract adding an awaitable execution alongside the standard ICommand members.
 */
using System.Threading.Tasks;
using System.Windows.Input;

public interface IAsyncCommand : ICommand
{
    Task ExecuteAsync(object parameter);
}
