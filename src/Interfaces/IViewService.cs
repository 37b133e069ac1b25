/*
 * Dialogs opened by the handlers and the payment processor: the configurators take the host view
 * manager, the wait dialog gets the purchase service and payment data, and the action dialog
 * receives a callback.
 */
using System;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.App.Wpf.ViewModels.Windows;
using Resto.Front.Api.UI;

namespace Plugin.App.Interfaces
{
    public interface IViewService
    {
        GuestQrViewModel ShowGuestQr(string qrCodeString);
        void ShowNewPayConfiguratorDialog(IViewManager viewManager);
        void ShowUiConfiguratorDialog(IViewManager viewManager);
        /// <summary>
        /// The processor checks paymentData.Success again after this call returns.
        /// </summary>
        void ShowWaitPaymentDialog(IPurchaseService purchaseService, NewPayPaymentData paymentData);
        void ShowNewPayActionDialog(Action action);
    }
}
