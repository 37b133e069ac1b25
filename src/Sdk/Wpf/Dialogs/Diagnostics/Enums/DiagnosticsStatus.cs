/*
 * Outcome of one diagnostic check: passed or failed.
 */
namespace Plugin.Sdk.Wpf.Dialogs.Diagnostics.Enums;

public enum DiagnosticsStatus
{
    Ok,
    Error
}
