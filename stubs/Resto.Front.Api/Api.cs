// Stand-in of iikoFront's plug-in API; Resto.Front.Api.Host is iikoFront's side of it.
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Newtonsoft.Json;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    public interface IFrontPlugin : IDisposable;

    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
    }

    public interface IOperationService
    {
        IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback);
        IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor);
        ICredentials GetCredentials();
        IReadOnlyList<IPaymentType> GetPaymentTypes();
        IPaymentItem AddExternalPaymentItem(decimal sum, IPaymentType paymentType, IOrder order, ICredentials credentials);
    }

    public interface INotificationService
    {
        IObservable<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen { get; }
        IObservable<(IReceiptPrinter, IViewManager)> CafeSessionOpening { get; }
    }

    public interface IPaymentProcessor
    {
        string PaymentSystemKey { get; }
        string PaymentSystemName { get; }
        void Pay(decimal sum, IOrder order, IPaymentItem paymentItem, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IOperationService operationService, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
        void ReturnPayment(decimal sum, Guid? orderId, Guid paymentTypeId, Guid transactionId, IPointOfSale pointOfSale, IUser cashier, IReceiptPrinter printer, IViewManager viewManager, IPaymentDataContext context);
    }
}

namespace Resto.Front.Api.UI { public interface IViewManager; public interface IReceiptPrinter; }

namespace Resto.Front.Api.Data.Organization { public interface IPointOfSale; }

namespace Resto.Front.Api.Data.Security { public interface ICredentials; public interface IUser; }

namespace Resto.Front.Api.OperationContexts { public interface INavigatingToPaymentScreenOperationContext; }

namespace Resto.Front.Api.Data.Orders
{
    public interface IOrder { IReadOnlyCollection<IOrderRootItem> Items { get; } IReadOnlyList<IPaymentItem> Payments { get; } decimal ResultSum { get; } }

    public interface IOrderRootItem { string Name { get; } decimal Amount { get; } decimal Sum { get; } }
}

namespace Resto.Front.Api.Data.Payments
{
    public interface IPaymentType { string PaymentSystemKey { get; } }

    public interface IPaymentItem { decimal Sum { get; } IPaymentType Type { get; } }

    public interface IPaymentDataContext { string CustomData { get; set; } }
}

namespace Resto.Front.Api.Exceptions
{
    public class PaymentActionFailedException(string message) : Exception(message);
    public class PaymentActionCancelledException(string message) : Exception(message);
}

namespace Resto.Front.Api.Extensions
{
    public static class PaymentDataContextExtensions
    {
        public static void SetCustomData<T>(this IPaymentDataContext context, T data) => context.CustomData = JsonConvert.SerializeObject(data);
        public static T GetCustomData<T>(this IPaymentDataContext context) => JsonConvert.DeserializeObject<T>(context.CustomData);
    }
}

namespace Resto.Front.Api.Host
{
    public class FrontServices : IOperationService, INotificationService
    {
        private readonly Subject<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> _navigating = new();
        private readonly Subject<(IReceiptPrinter, IViewManager)> _sessionOpening = new();

        public List<(string Caption, Action<(IViewManager, IReceiptPrinter)> Press)> Buttons { get; } = new();
        public List<IPaymentProcessor> PaymentSystems { get; } = new();
        public List<IPaymentType> PaymentTypes { get; } = new() { new PaymentType("NewPay", "new_pay_key") };

        public IDisposable AddButtonToPluginsMenu(string caption, Action<(IViewManager, IReceiptPrinter)> callback) => Add(Buttons, (caption, callback));
        public IDisposable RegisterPaymentSystem(IPaymentProcessor paymentProcessor) => Add(PaymentSystems, paymentProcessor);
        public ICredentials GetCredentials() => new Empty();
        public IReadOnlyList<IPaymentType> GetPaymentTypes() => PaymentTypes;

        public IPaymentItem AddExternalPaymentItem(decimal sum, IPaymentType paymentType, IOrder order, ICredentials credentials)
        {
            var item = new PaymentItem(sum, paymentType);
            ((Order)order).Payments.Add(item);
            return item;
        }

        public PaymentDataContext Pay(IPaymentProcessor processor, Order order)
        {
            var item = order.Payments.FirstOrDefault(p => p.Type == PaymentTypes[0]) ?? AddExternalPaymentItem(order.ResultSum - order.Payments.Sum(p => p.Sum), PaymentTypes[0], order, new Empty());
            var context = new PaymentDataContext();
            processor.Pay(item.Sum, order, item, Guid.NewGuid(), new Empty(), new Empty(), this, new Empty(), new Empty(), context);
            return context;
        }

        public void Return(IPaymentProcessor processor, Order order, IPaymentDataContext context) =>
            processor.ReturnPayment(order.Payments.Last().Sum, null, Guid.Empty, Guid.NewGuid(), new Empty(), new Empty(), new Empty(), new Empty(), context);

        public IObservable<(IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext)> NavigatingToPaymentScreen => _navigating;
        public IObservable<(IReceiptPrinter, IViewManager)> CafeSessionOpening => _sessionOpening;

        public void NavigateToPaymentScreen(IOrder order) => _navigating.OnNext((order, new Empty(), this, new Empty(), new Empty()));
        public void OpenCafeSession() => _sessionOpening.OnNext((new Empty(), new Empty()));

        private static IDisposable Add<T>(List<T> list, T item)
        {
            list.Add(item);
            return Disposable.Create(() => list.Remove(item));
        }
    }

    public class Order(params IOrderRootItem[] items) : IOrder
    {
        public IReadOnlyCollection<IOrderRootItem> Items => items;
        public List<IPaymentItem> Payments { get; } = new();
        IReadOnlyList<IPaymentItem> IOrder.Payments => Payments;
        public decimal ResultSum => items.Sum(i => i.Sum);
    }

    public record struct OrderItem(string Name, decimal Sum, decimal Amount = 1) : IOrderRootItem;
    public record struct PaymentType(string Name, string PaymentSystemKey) : IPaymentType;
    public record struct PaymentItem(decimal Sum, IPaymentType Type) : IPaymentItem;
    public class PaymentDataContext : IPaymentDataContext { public string CustomData { get; set; } }

    public class Empty : IPointOfSale, IUser, ICredentials, IViewManager, IReceiptPrinter, INavigatingToPaymentScreenOperationContext;
}
