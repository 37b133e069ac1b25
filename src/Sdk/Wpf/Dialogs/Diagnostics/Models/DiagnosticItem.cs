/*
 * One diagnostic line, which ToString renders as name, status and message.
 */
namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics.Models;

public record struct DiagnosticItem(string Name, DiagnosticsStatus Status, string Message)
{
    public override string ToString() => $"{Name}: {Status}, {Message}";
}
