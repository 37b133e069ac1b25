/*
 * Calls the NewPay HTTP API and reads the URL and API key from configuration on each request.
 * Every public method builds a relative path and, for writes, an object that Send serializes as
 * JSON. No body means a GET, and any body means a POST. Replies are parsed as SaleResponse.
 */
using System.Net;
using System.Text;
using Clients.NewPay.Models;
using Clients.NewPay.Models.Failed;
using Newtonsoft.Json;

namespace Clients.NewPay;

public class NewPayClient(BaseConfigurationService<NewPayConfig> configurationService)
{
    public SaleResponse CreateSale(decimal amount, IEnumerable<IOrderRootItem> items) =>
        Send("sales", new { amount, items = items.Select(item => new { name = item.Name, amount = item.Amount, sum = item.Sum }) });

    public SaleResponse GetSale(string saleToken, bool force) => Send($"sales/{saleToken}?force={(force ? "true" : "false")}");

    /// <summary>
    /// The empty object makes this a POST, not a GET.
    /// </summary>
    public SaleResponse CancelSale(string saleToken) => Send($"sales/{saleToken}/cancel", new { });

    public void Ping() => Send("ping");

    private SaleResponse Send(string path, object body = null)
    {
        var config = configurationService.Get();
        using var client = new WebClient { BaseAddress = config.Url, Encoding = Encoding.UTF8 };
        client.Headers["X-Api-Key"] = config.ApiKey;
        client.Headers["Content-Type"] = "application/json";
        try
        {
            return JsonConvert.DeserializeObject<SaleResponse>(body == null ? client.DownloadString(path) : client.UploadString(path, JsonConvert.SerializeObject(body)));
        }
        catch (WebException e) when (e.Response != null)
        {
            // Only failures that carry an HTTP response reach here, and the server's error text
            // becomes the exception message.
            throw new InvalidOperationException(JsonConvert.DeserializeObject<FailedResponse>(new StreamReader(e.Response.GetResponseStream()).ReadToEnd()).Error);
        }
    }
}
