/*
 * Implements the host payment-processor contract for NewPay. Pay requests payment data for the sum
 * and the order items and shows a wait dialog with that data. If the data still reports success
 * afterwards, Pay stores it in the payment context. ReturnPayment reads the stored data back and
 * cancels by its sale token, so a return depends on a completed Pay. Failures reach the host as
 * PaymentActionFailedException, and the host's own cancel and fail exceptions pass through after
 * an information log.
 */
using System;
using System.Windows;
using Autofac;
using Clients.NewPay.Models.Failed;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels.Windows;
using Plugin.App.Wpf.Windows;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Wpf;
using Resto.Front.Api;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.Extensions;
using Resto.Front.Api.UI;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Handlers.PaymentProcessors
{
    /// <summary>
    ///     Платежная система NewPay
    /// </summary>
    [Precreation]
    public sealed class NewPayPaymentProcessor : MarshalByRefObject, IPaymentProcessor
    {
        /// <summary>
        ///     Наименование платежной системы.
        /// </summary>
        public const string NewPayPaymentSystemName = "NewPay";

        /// <summary>
        ///     Уникальный идентификатор платежной системы.
        /// </summary>
        public const string NewPayPaymentSystemKey = "new_pay_key";

        #region Fields

        private readonly ILogger _logger;
        private readonly IViewService _viewService;

        #endregion

        #region Constructor

        public NewPayPaymentProcessor(ILogger logger, IViewService viewService)
        {
            _logger = logger;
            _viewService = viewService;
        }

        #endregion

        #region IPaymentProcessor

        /// <summary>
        ///     Уникальный идентификатор платежной системы.
        /// </summary>
        public string PaymentSystemKey => NewPayPaymentSystemKey;

        /// <summary>
        ///     Название платежной системы.
        /// </summary>
        public string PaymentSystemName => NewPayPaymentSystemName;

        /// <summary>
        /// Each access resolves IPurchaseService from the container again, so the two uses in Pay
        /// get whatever instance lifetime the registration provides.
        /// </summary>
        public IPurchaseService PurchaseService => PluginContext.Container.Resolve<IPurchaseService>();

        public void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer,
            IViewManager viewManager, IPaymentDataContext context)
        {
            try
            {
                // The sum is the amount of this payment item, sent along with the order's items; a
                // failed request stops here, before any dialog is shown.
                var paymentData = PurchaseService.GetPayData(sum, order.Items);
                if (!paymentData.Success)
                    throw new PaymentActionFailedException(paymentData.ErrorMessage);
                _viewService.ShowWaitPaymentDialog(PurchaseService, paymentData);
                // Success is read again after the wait dialog returns; a failure at this point
                // stops before SetCustomData, so nothing is stored for a later return.
                if (!paymentData.Success)
                    throw new PaymentActionFailedException(paymentData.ErrorMessage);
                // This stored object is what ReturnPayment reads back with
                // GetCustomData<NewPayPaymentData> to get the sale token.
                context.SetCustomData(paymentData);
            }
            catch (PaymentActionCancelledException e)
            {
                // The host's cancel and fail exceptions are logged at Information level, not
                // Error, and rethrown unchanged with their stack trace.
                _logger.Information(e.Message);
                throw;
            }
            catch (PaymentActionFailedException e)
            {
                _logger.Information(e.Message);
                throw;
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
                // Any other exception becomes PaymentActionFailedException carrying only the
                // message; the full exception, with its type and stack, is kept only in the log.
                throw new PaymentActionFailedException(e.Message);
            }
        }

        public void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
            IPaymentDataContext context)
        {
            try
            {
                // The sale token comes from the data Pay stored in the same payment context.
                var paymentData = context.GetCustomData<NewPayPaymentData>();
                // The variable is replaced by the cancel result, and only that result's Success
                // decides whether the return fails.
                paymentData = PurchaseService.CancelPay(paymentData.SaleToken);
                if (!paymentData.Success)
                    throw new PaymentActionFailedException(paymentData.ErrorMessage);
            }
            catch (PaymentActionCancelledException e)
            {
                _logger.Information(e.Message);
                throw;
            }
            catch (PaymentActionFailedException e)
            {
                _logger.Information(e.Message);
                throw;
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
                throw new PaymentActionFailedException(e.Message);
            }
        }

        /// <summary>
        /// Returns false for every sum and order, so silent payment is declined.
        /// </summary>
        public bool CanPaySilently(decimal sum, Guid? orderId, Guid paymentTypeId, IPaymentDataContext context) => false;

        public void CollectData(Guid orderId, Guid paymentTypeId, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }

        public void OnPaymentAdded(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context)
        {
        }

        /// <summary>
        /// Always returns false, whatever the order or payment item.
        /// </summary>
        public bool OnPreliminaryPaymentEditing(IOrder order, IPaymentItem paymentItem, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager,
            IPaymentDataContext context)
        {
            return false;
        }

        public void ReturnPaymentWithoutOrder(decimal sum, Guid? orderId, Guid paymentTypeId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager)
        {
        }

        #region PaySilently

        public void PaySilently(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IPaymentDataContext context)
        {
        }

        #endregion

        #region EmergencyCancelPayment

        public void EmergencyCancelPaymentSilently(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer,
            IPaymentDataContext context)
        {
        }

        public void EmergencyCancelPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager,
            IPaymentDataContext context)
        {
        }

        #endregion

        #endregion
    }
}
