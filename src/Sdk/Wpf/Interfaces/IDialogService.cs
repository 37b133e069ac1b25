/*
 * Lets the diagnostics dialog be replaced, as the tests do by recording getItems.
 */
namespace Plugin.Sdk.Wpf.Interfaces;

public interface IDialogService
{
    void ShowDiagnostics(string title, string description, string buttonTitle, Func<IEnumerable<DiagnosticItem>> getItems);
}
