/*
 * Opens the diagnostics window through WindowThread, calls getItems once beforehand, and binds the
 * result together with the texts.
 */
using Plugin.Sdk.Wpf.Dialogs.Diagnostics;

namespace Plugin.Sdk.Wpf;

public class DialogService : IDialogService
{
    public void ShowDiagnostics(string title, string description, string buttonTitle, Func<IEnumerable<DiagnosticItem>> getItems) =>
        WindowThread.Run(() => new DiagnosticsWindow(), new { Title = title, Description = description, ButtonTitle = buttonTitle, Items = getItems() });
}
