/*
 * When the cashier navigates to the payment screen and UiConfig.EnableSpeechTemplate is on, offers
 * a NewPay recommendation dialog. The callback given to the dialog adds the NewPay payment type to
 * the order, using the operation service from the event and the injected credentials. The config
 * is read again on every navigation, so a changed setting takes effect without re-subscribing. The
 * single subscription is held in a CompositeDisposable that Dispose releases.
 */
using System;
using System.Reactive.Disposables;
using System.Windows;
using Plugin.Sdk.Interfaces;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModels.Windows;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.OperationContexts;
using Resto.Front.Api.UI;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Handlers.IikoIntegration
{
    [Precreation]
    public class NewPayActionHandler : IEventsHandler
    {
        #region FieldsAndProperties

        private readonly ILogger _logger;
        private readonly IViewService _viewService;
        private readonly ICredentials _credentials;
        private readonly BaseConfigurationService<UiConfig> _configurationService;
        private readonly CompositeDisposable _subscription;

        #endregion

        #region Constructor

        public NewPayActionHandler(ILogger logger,
            INotificationService notificationService,
            IViewService viewService,
            ICredentials credentials,
            BaseConfigurationService<UiConfig> configurationService)
        {
            _logger = logger;
            _viewService = viewService;
            _credentials = credentials;
            _configurationService = configurationService;
            _subscription = new CompositeDisposable();
            _subscription.Add(notificationService.NavigatingToPaymentScreen.Subscribe(NavigatingToPaymentScreen));
        }

        #endregion

        /// <summary>
        /// Item1 is the order and Item3 the operation service; the point of sale, view manager and
        /// operation context are not used.
        /// </summary>
        private void NavigatingToPaymentScreen((IOrder, IPointOfSale, IOperationService, IViewManager, INavigatingToPaymentScreenOperationContext) arg)
        {
            try
            {
                if (_configurationService.Get().EnableSpeechTemplate)
                {
                    _viewService.ShowNewPayActionDialog(() =>
                    {
                        // This runs only if the dialog invokes the callback, and it then logs a
                        // warning that records the payment was added through the recommendation.
                        arg.Item3.AddNewPayPaymentType(arg.Item1, _credentials);
                        _logger.Warning("Оплата NewPay добавлена через рекомендацию");
                    });
                }
                    
            }
            catch (Exception e)
            {
                // The error is logged and not rethrown, so it does not escape the subscriber.
                _logger.Error(e, e.Message);
            }
        }

        public void Dispose() => _subscription?.Dispose();
    }
}
