/*
 * Adds two plugin-menu buttons: one opens the display (UI) configurator and the other opens the
 * NewPay settings configurator. Each button passes the view manager from its tuple to
 * IViewService. Both registrations are held in one CompositeDisposable, so Dispose removes the two
 * buttons together. Each handler logs and swallows its own exceptions.
 */
using System;
using System.Reactive.Disposables;
using Plugin.Sdk.Interfaces;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.Windows;
using Plugin.Sdk.Attributes;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Handlers.IikoIntegration
{
    [Precreation]
    public class PluginButtonHandler : IEventsHandler
    {
        #region FieldsAndProperties

        private readonly ILogger _logger;
        private readonly IOperationService _operationService;
        private readonly IViewService _viewService;
        private readonly CompositeDisposable _subscription;

        #endregion

        #region Constructor

        public PluginButtonHandler(ILogger logger, IOperationService operationService, IViewService viewService)
        {
            _logger = logger;
            _operationService = operationService;
            _viewService = viewService;
            _subscription = new CompositeDisposable();
            _subscription.Add(_operationService.AddButtonToPluginsMenu("NewPay: Настройка отображения", ShowUiConfigurator));
            _subscription.Add(_operationService.AddButtonToPluginsMenu("NewPay: Настройка", ShowConfiguration));
        }

        #endregion

        private void ShowUiConfigurator((IViewManager, IReceiptPrinter) arg)
        {
            try
            {
                // Item1 is the host view manager that the dialog is opened with; the receipt
                // printer in Item2 is ignored.
                _viewService.ShowUiConfiguratorDialog(arg.Item1);
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
            }
        }

        private void ShowConfiguration((IViewManager, IReceiptPrinter) arg)
        {
            try
            {
                // Same pattern as the display configurator, but it opens the NewPay settings
                // dialog.
                _viewService.ShowNewPayConfiguratorDialog(arg.Item1);
            }
            catch (Exception e)
            {
                _logger.Error(e, e.Message);
            }
        }

        #region Dispose

        public void Dispose() => _subscription?.Dispose();

        #endregion
    }
}
