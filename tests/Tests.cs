/*
 * Exercises the plug-in against the NewPayServer, which a static field starts once on a fixed
 * local port. The test class itself plays the view and dialog services and records the callbacks
 * it receives. Each test instance first saves a NewPay config with the valid key. The tests then
 * drive FrontServices and assert on the recorded callbacks, sale statuses and order payments.
 */
using System.Net;
using Plugin.App.Handlers.IikoIntegration;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.Host;
using Xunit;

namespace Plugin.App.Tests;

public class Tests : IViewService, IDialogService
{
    private const string Url = "http://127.0.0.1:5081/";
    private static readonly Serilog.ILogger Log = Serilog.Core.Logger.None;
    /// <summary>
    /// Static, so the listener starts once and serves every test in the class.
    /// </summary>
    private static readonly NewPayServer.NewPayServer Server = new(Url, "key");
    private readonly FrontServices _front = new();
    private readonly Order _order = new(new OrderItem("Борщ", 350));
    /// <summary>
    /// Builds a NewPayClient over a fresh configuration service, which rereads the file saved by
    /// Configure on each call.
    /// </summary>
    private readonly PurchaseService _purchase = new(Log, new(new()));
    private Func<IEnumerable<DiagnosticItem>> _shown;
    private Action _offer;

    /// <summary>
    /// Runs before each test and restores the valid key, because one test saves an empty key.
    /// </summary>
    public Tests() => Configure("key");

    GuestQrViewModel IViewService.ShowGuestQr(string qr) => null;
    void IViewService.ShowNewPayConfiguratorDialog(IViewManager view) { }
    void IViewService.ShowUiConfiguratorDialog(IViewManager view) { }
    void IViewService.ShowWaitPaymentDialog(IPurchaseService purchase, NewPayPaymentData data)
    {
        // Fetching the QR link pays the sale on the server, so the single check that follows sees
        // Paid and finishes the wait.
        new WebClient().DownloadString(data.QrCode);
        new WaitPaymentViewModel(purchase, data, new(null)).Check(false);
    }
    void IViewService.ShowNewPayActionDialog(Action action) => _offer = action;
    void IDialogService.ShowDiagnostics(string title, string text, string button, Func<IEnumerable<DiagnosticItem>> getItems) => _shown = getItems;

    /// <summary>
    /// Writes the same NewPayConfig file that the client's configuration service reads.
    /// </summary>
    private static void Configure(string key) => new BaseConfigurationService<NewPayConfig>().Save(new NewPayConfig { Url = Url, ApiKey = key });

    [Fact]
    public void WaitKeepsOnNotPaidAndEndsOnCancel()
    {
        var guest = new GuestQrViewModel(null);
        var sale = _purchase.GetPayData(350, _order.Items);
        var wait = new WaitPaymentViewModel(_purchase, sale, guest);
        wait.Check(true);
        // The sale exists but is unpaid, so a forced check leaves Success, state and message
        // unchanged.
        Assert.Equal((true, GuestQrViewState.Wait, "Ожидание оплаты"), (sale.Success, guest.State, wait.Message));
        _purchase.CancelPay(sale.SaleToken);
        wait.Check(false);
        // A cancellation made directly on the server is seen by the next check, which clears
        // Success and sets the Cancel state.
        Assert.Equal((false, GuestQrViewState.Cancel), (sale.Success, guest.State));
        wait = new WaitPaymentViewModel(_purchase, sale = _purchase.GetPayData(350, _order.Items), guest);
        wait.Cancel();
        // wait.Cancel goes through the parameterless CancelPay, which uses the token remembered
        // from the second GetPayData.
        Assert.Equal((true, PayStatus.Cancelled), (wait.IsCancelled, _purchase.IsPaid(sale.SaleToken, false)));
        // A zero amount gets a 400, and its error text comes back as ErrorMessage.
        Assert.Equal("Нет суммы или позиций", _purchase.GetPayData(0, _order.Items).ErrorMessage);
        // An unknown token gets a 404, which IsPaid maps to NoConnection.
        Assert.Equal(PayStatus.NoConnection, _purchase.IsPaid("unknown", false));
    }

    [Fact]
    public void DiagnosticsShowOnErrorAtSessionAndAlwaysFromMenu()
    {
        using var handler = new DiagnosticEventsHandler(Log, _front, _front, new DiagnosticService(new(), new(new())), this);
        _front.OpenCafeSession();
        // With valid settings, opening the session is expected to show no dialog.
        Assert.Null(_shown);
        // Pressing the first menu button is expected to show diagnostics even when every check
        // passes.
        _front.Buttons[0].Press((new Empty(), new Empty()));
        Assert.Equal(DiagnosticsStatus.Ok, _shown().Last().Status);
        Configure("");
        _front.OpenCafeSession();
        var items = _shown();
        // Reading the items twice must give the same list rather than a rerun of the checks.
        Assert.Same(items, _shown());
        // The empty key fails the settings item, and the server answers the ping with a 401 whose
        // text becomes the last item's message.
        Assert.Equal((DiagnosticsStatus.Error, "Неверный ключ API"), (items.First().Status, items.Last().Message));
    }

    [Fact]
    public void StartedPluginPaysAndReturns()
    {
        Resto.Front.Api.PluginContext.Operations = _front;
        Resto.Front.Api.PluginContext.Notifications = _front;
        using (new NewPayPlugin())
        {
            // Constructing the plug-in is expected to add three menu buttons and one payment
            // system.
            Assert.Equal((3, "NewPay"), (_front.Buttons.Count, _front.PaymentSystems.Single().PaymentSystemName));
            var processor = new NewPayPaymentProcessor(Log, this);
            // The processor gets this class as its view service, so the wait dialog pays through
            // the QR link.
            var context = _front.Pay(processor, _order);
            var token = context.GetCustomData<NewPayPaymentData>().SaleToken;
            Assert.Equal(PayStatus.Paid, _purchase.IsPaid(token, false));
            _front.Return(processor, _order, context);
            Assert.Equal(PayStatus.Cancelled, _purchase.IsPaid(token, false));
        }

        // Disposing the plug-in disposes the container and its registrations, which is expected to
        // empty both host lists.
        Assert.Equal((0, 0), (_front.Buttons.Count, _front.PaymentSystems.Count));
    }

    [Fact]
    public void PaymentScreenOffersNewPayWhenEnabled()
    {
        using var handler = new NewPayActionHandler(Log, _front, this, new Empty(), new());
        // Meant to leave no UI settings file, so Get would yield a new UiConfig with the flag
        // false.
        File.Delete("UiConfig.json");
        _front.NavigateToPaymentScreen(_order);
        Assert.Null(_offer);
        new BaseConfigurationService<UiConfig>().Save(new UiConfig { EnableSpeechTemplate = true });
        _front.NavigateToPaymentScreen(_order);
        _order.Payments.Add(new PaymentItem(50, new PaymentType("Наличные", "cash")));
        _offer();
        // The cash payment of 50 is added before the action runs, so it adds 350 minus 50, which
        // is 300.
        Assert.Equal(new PaymentItem(300, _front.PaymentTypes[0]), _order.Payments[1]);
        _front.PaymentTypes.Clear();
        // With the types cleared, nothing carries the NewPay key, so the offered action is
        // expected to throw.
        Assert.Throws<InvalidOperationException>(_offer);
    }
}
