/*
 * Wraps an Action as a WPF command that can always run and never raises CanExecuteChanged.
 */
namespace Plugin.Sdk.Wpf;

public class Command(Action action) : ICommand
{
    public event EventHandler CanExecuteChanged { add { } remove { } }

    public bool CanExecute(object parameter) => true;

    public void Execute(object parameter) => action();
}
