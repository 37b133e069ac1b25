/*
 * Supplies the diagnostic items that DiagnosticEventsHandler shows and checks for Error status.
 */
using System.Collections.Generic;
using Plugin.Sdk.Wpf.Dialogs.Diagnostics.Models;

namespace Plugin.App.Interfaces
{
    public interface IDiagnosticService
    {
        IEnumerable<DiagnosticItem> GetDiagnosticItems();
    }
}
