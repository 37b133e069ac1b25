/*
 * Hosts each window on a new background STA thread, as WPF requires, and blocks the caller on an
 * event. Modal windows set the event once ShowDialog returns. Non-modal windows also set it on
 * Loaded, so the caller continues while the window stays open.
 */
using System.Windows;
using System.Windows.Markup;

namespace Plugin.Sdk.Wpf;

// Runs a window built inside the try of a new STA thread; waits until it closes (or shows).
public static class WindowThread
{
    public static void Run(Func<Window> factory, object dataContext, bool modal = true)
    {
        Exception error = null;
        var shown = new ManualResetEventSlim();
        var thread = new Thread(() =>
        {
            try
            {
                var window = factory();
                ((IComponentConnector)window).InitializeComponent();
                window.DataContext = dataContext;
                window.SizeToContent = SizeToContent.WidthAndHeight;
                ((FrameworkElement)window.Content).Margin = new Thickness(10);
                if (dataContext is ViewModel viewModel)
                    viewModel.Close = () => window.Dispatcher.BeginInvoke(new Action(window.Close));
                if (!modal)
                    window.Loaded += (s, e) => shown.Set();
                window.ShowDialog();
            }
            catch (Exception e)
            {
                error = e;
            }

            shown.Set();
        }) { IsBackground = true };
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        shown.Wait();
        if (error != null)
            throw error;
    }
}
