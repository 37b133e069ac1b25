/*
 * Payment states, as returned by IPurchaseService.IsPaid for a sale token.
 */
namespace Plugin.App.Enums
{
    public enum PayStatus
    {
        NoConnection,
        Cancelled,
        NotPaid,
        Paid
    }
}
