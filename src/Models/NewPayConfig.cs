/*
 * Holds the NewPay server address and API key, loaded and saved as JSON.
 */
namespace Plugin.App.Models;

public class NewPayConfig
{
    public string Url { get; set; }
    public string ApiKey { get; set; }
}
