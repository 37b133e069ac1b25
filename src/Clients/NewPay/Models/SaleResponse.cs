/*
 * Carries the sale token, QR text and status parsed from the server's JSON replies.
 */
namespace Clients.NewPay.Models;

public record struct SaleResponse(string SaleToken, string Qr, PayStatus Status);
