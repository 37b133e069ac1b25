/*
 * Carries a sale's outcome: a success flag or error text, plus the server's sale token and QR
 * text.
 */
namespace Plugin.App.Models;

public class NewPayPaymentData
{
    public bool Success { get; set; }
    public string ErrorMessage { get; set; }
    public string SaleToken { get; set; }
    public string QrCode { get; set; }
}
