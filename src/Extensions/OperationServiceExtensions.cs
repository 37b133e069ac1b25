/*
 * Adds an external NewPay payment for what the order still owes, so a 350 total with 50 already
 * paid adds 300. First throws when no payment type has the NewPay key.
 */
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;

namespace Plugin.App.Extensions;

public static class OperationServiceExtensions
{
    public static void AddNewPayPaymentType(this IOperationService operationService, IOrder order, ICredentials credentials) =>
        operationService.AddExternalPaymentItem(order.ResultSum - order.Payments.Sum(payment => payment.Sum),
            operationService.GetPaymentTypes().First(type => type.PaymentSystemKey == NewPayPaymentProcessor.NewPayPaymentSystemKey), order, credentials);
}
