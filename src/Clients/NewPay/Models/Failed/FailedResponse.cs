/*
 * Holds the error text that NewPayClient reads from a failed HTTP response.
 */
namespace Clients.NewPay.Models.Failed;

public record struct FailedResponse(string Error);
