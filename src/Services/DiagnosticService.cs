/*
 * Builds two diagnostic items. The first checks whether the URL and API key are set, and the
 * second checks whether a ping to the server succeeds, reporting the failure message otherwise.
 */
namespace Plugin.App.Services;

public class DiagnosticService(BaseConfigurationService<NewPayConfig> configurationService, NewPayClient client) : IDiagnosticService
{
    // A built list: the checks run once, however often it is read.
    public IEnumerable<DiagnosticItem> GetDiagnosticItems()
    {
        var config = configurationService.Get();
        string error = null;
        try
        {
            // Ping runs even when the settings are incomplete, and any exception, not only an HTTP
            // error, becomes the message.
            client.Ping();
        }
        catch (Exception e)
        {
            error = e.Message;
        }

        return new List<DiagnosticItem>
        {
            string.IsNullOrEmpty(config.Url) || string.IsNullOrEmpty(config.ApiKey)
                ? new("Настройки NewPay", DiagnosticsStatus.Error, "Не заданы адрес или ключ API")
                : new("Настройки NewPay", DiagnosticsStatus.Ok, config.Url),
            new("Связь с NewPay", error == null ? DiagnosticsStatus.Ok : DiagnosticsStatus.Error, error ?? "Есть связь")
        };
    }
}
