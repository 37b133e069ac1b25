/*
 * Polls a sale every three seconds after Start, and lets the cashier check at once or cancel. The
 * first final outcome sets _finished, stops the timer, updates the guest QR window and closes the
 * wait window. A final outcome is paid, cancelled by the server, or cancelled here. Any later
 * check or cancel does nothing.
 */
namespace Plugin.App.Wpf.ViewModels.Windows;

public class WaitPaymentViewModel(IPurchaseService purchaseService, NewPayPaymentData paymentData, GuestQrViewModel guestQr) : ViewModel
{
    private Timer _timer;
    private bool _finished;

    public string Message { get; private set; } = "Ожидание оплаты";
    public bool IsCancelled { get; private set; }
    public ICommand CheckCommand => new Command(() => Check(true));
    public ICommand CancelCommand => new Command(Cancel);

    /// <summary>
    /// The first check runs after 3000 ms and then every 3000 ms on a pool thread, with force false
    /// for timer ticks.
    /// </summary>
    public void Start() => _timer = new Timer(_ => Check(false), null, 3000, 3000);

    public void Check(bool force)
    {
        if (_finished)
            return;
        var status = purchaseService.IsPaid(paymentData.SaleToken, force);
        if (status == PayStatus.Paid)
            Finish(GuestQrViewState.Paid);
        else if (status == PayStatus.Cancelled)
        {
            paymentData.Success = false;
            paymentData.ErrorMessage = "Оплата отменена в NewPay";
            Finish(GuestQrViewState.Cancel);
        }
        else if (status == PayStatus.NoConnection)
        {
            // This is not final: polling continues, and nothing here resets the message when the
            // connection returns.
            Message = "Нет связи с NewPay";
            OnPropertyChanged(nameof(Message));
        }
    }

    public void Cancel()
    {
        if (_finished)
            return;
        purchaseService.CancelPay();
        IsCancelled = true;
        Finish(GuestQrViewState.Cancel);
    }

    private void Finish(GuestQrViewState state)
    {
        _finished = true;
        _timer?.Dispose();
        guestQr.State = state;
        Close?.Invoke();
    }
}
