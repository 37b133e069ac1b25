/*
 * Opens the plug-in's windows through WindowThread with their view models. The payment wait shows
 * the guest QR window non-modally, starts polling, and then blocks on the modal wait window.
 * Afterwards it closes the guest window, and a cancelled wait is reported to the host by throwing
 * PaymentActionCancelledException.
 */
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.App.Wpf.Windows;
using Resto.Front.Api.Exceptions;

namespace Plugin.App.Services;

public class ViewService(BaseConfigurationService<UiConfig> uiConfigurationService, BaseConfigurationService<NewPayConfig> newPayConfigurationService) : IViewService
{
    public GuestQrViewModel ShowGuestQr(string qrCodeString)
    {
        var viewModel = new GuestQrViewModel(qrCodeString);
        // Non-modal: this returns once the window has loaded, so callers can change State while
        // the window is shown.
        WindowThread.Run(() => new GuestQrWindow(), viewModel, false);
        return viewModel;
    }

    public void ShowNewPayConfiguratorDialog(IViewManager viewManager) => WindowThread.Run(() => new NewPayConfigWindow(), new NewPayConfigViewModel(newPayConfigurationService));

    public void ShowUiConfiguratorDialog(IViewManager viewManager) => WindowThread.Run(() => new UiConfigWindow(), new UiConfigViewModel(uiConfigurationService));

    public void ShowWaitPaymentDialog(IPurchaseService purchaseService, NewPayPaymentData paymentData)
    {
        var guestQr = ShowGuestQr(paymentData.QrCode);
        var viewModel = new WaitPaymentViewModel(purchaseService, paymentData, guestQr);
        viewModel.Start();
        try
        {
            WindowThread.Run(() => new WaitPaymentWindow(), viewModel);
        }
        finally
        {
            // Closing the window cancels the sale unless it has ended.
            viewModel.Cancel();
            guestQr.Close();
        }

        // IsCancelled is set only by the view model's Cancel, which includes the call in finally.
        // A sale cancelled on the server finishes the wait first, so it does not throw here.
        if (viewModel.IsCancelled)
            throw new PaymentActionCancelledException("Оплата NewPay отменена");
    }

    public void ShowNewPayActionDialog(Action action) => WindowThread.Run(() => new NewPayActionWindow(), new NewPayActionViewModel(action));
}
