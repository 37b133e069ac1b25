/*
 * Runs the supplied action when the window's command fires, then closes the window.
 */
namespace Plugin.App.Wpf.ViewModels.Windows;

public class NewPayActionViewModel(Action action) : ViewModel
{
    public ICommand AddCommand => new Command(() =>
    {
        action();
        Close?.Invoke();
    });
}
