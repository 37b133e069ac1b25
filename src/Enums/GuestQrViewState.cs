/*
 * Lists the three states a guest QR view can be in.
 */
namespace Plugin.App.Enums
{
    public enum GuestQrViewState
    {
        Wait,
        Paid,
        Cancel
    }
}
