/*
 * Base view model that raises PropertyChanged on request and exposes a Close action that
 * WindowThread fills in.
 */
using System.ComponentModel;

namespace Plugin.Sdk.Wpf;

public abstract class ViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    public Action Close { get; set; }

    protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
}
