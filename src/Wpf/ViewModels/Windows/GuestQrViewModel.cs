/*
 * Backs the guest-facing QR window: it renders the QR text as a XAML graphic and picks the caption
 * from State.
 */
using QRCoder;

namespace Plugin.App.Wpf.ViewModels.Windows;

public class GuestQrViewModel(string qrCode) : ViewModel
{
    public object Qr => new XamlQRCode(new QRCodeGenerator().CreateQrCode(qrCode, QRCodeGenerator.ECCLevel.M)).GetGraphic(10);

    public GuestQrViewState State
    {
        get;
        set
        {
            field = value;
            // Text is the property derived from State, so it is the one that gets notified.
            OnPropertyChanged(nameof(Text));
        }
    }

    public string Text => State == GuestQrViewState.Paid ? "Оплата прошла" : State == GuestQrViewState.Cancel ? "Оплата отменена" : "Отсканируйте QR-код для оплаты";
}
