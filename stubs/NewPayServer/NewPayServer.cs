// Stand-in of the NewPay server: mono NewPayServer.exe URL KEY. A sale's QR link pays it as a bank app would.
using System.Collections.Concurrent;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace NewPayServer;

public sealed class NewPayServer
{
    private readonly HttpListener _listener = new();
    private readonly ConcurrentDictionary<string, string> _sales = new();

    public NewPayServer(string url, string key)
    {
        _listener.Prefixes.Add(url);
        _listener.Start();
        new Thread(() =>
        {
            while (_listener.IsListening)
                try
                {
                    var context = _listener.GetContext();
                    var (code, body) = Answer(context.Request, context.Request.Url.AbsolutePath.Trim('/').Split('/'), url, key);
                    context.Response.StatusCode = code;
                    context.Response.Close(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), false);
                }
                catch (Exception)
                {
                    // The listener was closed, or the request was not JSON.
                }
        }) { IsBackground = true }.Start();
    }

    public static void Main(string[] args)
    {
        new NewPayServer(args[0], args[1]);
        Thread.Sleep(Timeout.Infinite);
    }

    private (int, object) Answer(HttpListenerRequest request, string[] path, string url, string key)
    {
        var sale = path.Length > 1 ? path[1] : "";
        if (path.Length == 3 && path[2] == "pay" && _sales.ContainsKey(sale))
            _sales.TryUpdate(sale, "Paid", "NotPaid");
        else if (request.Headers["X-Api-Key"] != key)
            return (401, new { error = "Неверный ключ API" });
        else if (path[0] == "ping")
            return (200, new { });
        else if (path[0] == "sales" && path.Length == 1)
        {
            var json = JObject.Parse(new StreamReader(request.InputStream).ReadToEnd());
            if (!((decimal?)json["amount"] > 0) || json["items"]?.HasValues != true)
                return (400, new { error = "Нет суммы или позиций" });
            _sales[sale = Guid.NewGuid().ToString("N")] = "NotPaid";
            return (200, new { saleToken = sale, qr = $"{url}sales/{sale}/pay" });
        }
        else if (!_sales.ContainsKey(sale))
            return (404, new { error = "Продажа не найдена" });
        else if (path.Length == 3 && path[2] == "cancel")
            _sales[sale] = "Cancelled";
        return (200, new { status = _sales[sale] });
    }
}
