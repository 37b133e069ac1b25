/*
 * Turns NewPay client calls into results instead of exceptions. Call logs the exception and maps
 * its message to an error NewPayPaymentData or, for status checks, to NoConnection. The last
 * created sale's token is kept so that the parameterless CancelPay can cancel it.
 */
using ILogger = Serilog.ILogger;

namespace Plugin.App.Services;

public class PurchaseService(ILogger logger, NewPayClient client) : IPurchaseService
{
    /// <summary>
    /// Overwritten by each successful GetPayData, and null until the first one.
    /// </summary>
    private string _saleToken;

    public NewPayPaymentData GetPayData(decimal cost, IReadOnlyCollection<IOrderRootItem> items) => Call(() =>
    {
        var sale = client.CreateSale(cost, items);
        return new NewPayPaymentData { Success = true, SaleToken = _saleToken = sale.SaleToken, QrCode = sale.Qr };
    }, error => new NewPayPaymentData { ErrorMessage = error });

    public PayStatus IsPaid(string saleToken, bool force) => Call(() => client.GetSale(saleToken, force).Status, _ => PayStatus.NoConnection);

    public NewPayPaymentData CancelPay(string saleToken) => Call(() =>
    {
        client.CancelSale(saleToken);
        return new NewPayPaymentData { Success = true };
    }, error => new NewPayPaymentData { ErrorMessage = error });

    public void CancelPay() => CancelPay(_saleToken);

    private T Call<T>(Func<T> call, Func<string, T> failed)
    {
        try
        {
            return call();
        }
        catch (Exception e)
        {
            logger.Error(e, e.Message);
            return failed(e.Message);
        }
    }
}
