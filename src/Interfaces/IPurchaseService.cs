/*
 * Purchase operations used by the payment processor; GetPayData and CancelPay(saleToken) return
 * NewPayPaymentData, whose Success and ErrorMessage the caller checks.
 */
using System.Collections.Generic;
using Plugin.App.Models;
using Plugin.App.Enums;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    public interface IPurchaseService
    {
        NewPayPaymentData CancelPay(string saleToken);
        NewPayPaymentData GetPayData(decimal cost, IReadOnlyCollection<IOrderRootItem> items);
        PayStatus IsPaid(string saleToken, bool force);
        void CancelPay();
    }
}
