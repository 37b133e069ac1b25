/*
 * Shows the NewPay connection diagnostics dialog in two ways: on demand from a plugin-menu button,
 * and automatically when a cafe session is opening. The automatic case opens the dialog only when
 * at least one diagnostic item has Error status. The constructor registers both subscriptions in
 * one CompositeDisposable, and Dispose releases them together. The two ShowDiagnostics overloads
 * differ only in the order of their tuple elements, and that order decides which handler each
 * subscription binds to. Both overloads log every exception and do not rethrow it.
 */
using System;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows;
using Plugin.App.Extensions;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.ViewModels.Configs;
using Plugin.App.Wpf.ViewModels.Windows;
using Plugin.App.Wpf.Windows;
using Plugin.Sdk.Attributes;
using Plugin.Sdk.Interfaces;
using Plugin.Sdk.Wpf;
using Plugin.Sdk.Wpf.Dialogs.Diagnostics.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Resto.Front.Api;
using Resto.Front.Api.UI;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Handlers.IikoIntegration
{
    [Precreation]
    public class DiagnosticEventsHandler : IEventsHandler
    {
        #region FieldsAndProperties

        private readonly IOperationService _operationService;
        private readonly IDialogService _dialogService;
        private readonly IDiagnosticService _diagnosticService;
        private readonly ILogger _logger;
        private readonly CompositeDisposable _subscription;

        #endregion

        #region Constructor

        public DiagnosticEventsHandler(ILogger logger,
            IOperationService operationService,
            INotificationService notificationService,
            IDiagnosticService diagnosticService, IDialogService dialogService)
        {
            _logger = logger;
            _operationService = operationService;
            _diagnosticService = diagnosticService;
            _dialogService = dialogService;
            _subscription = new CompositeDisposable();
            _subscription.Add(_operationService.AddButtonToPluginsMenu("NewPay: Диагностика", ShowDiagnostics));
            _subscription.Add(notificationService.CafeSessionOpening.Subscribe(ShowDiagnostics));
        }

        #endregion

        /// <summary>
        ///     Окно уведомлений отображаемое при включении плагина, если подключение оборудования не удалось,
        ///     в противном случае всплывающее не появляется.
        /// </summary>
        private void ShowDiagnostics((IReceiptPrinter, IViewManager) e)
        {
            try
            {
                var items = _diagnosticService.GetDiagnosticItems();
                // The items are read once, and the lambda hands that same snapshot to the dialog,
                // so it shows exactly the items that triggered it.
                if (items.Any(item => item.Status == DiagnosticsStatus.Error))
                    _dialogService.ShowDiagnostics(title: "Диагностика подключения NewPay", description: string.Empty, buttonTitle: "Закрыть", () => items);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
        }

        private void ShowDiagnostics((IViewManager, IReceiptPrinter) e)
        {
            try
            {
                // The method group is passed rather than a fetched list, so the dialog asks the
                // service for items itself whenever it calls the provider, whatever their status.
                _dialogService.ShowDiagnostics(title: "Диагностика подключения NewPay", description: string.Empty, buttonTitle: "Закрыть", _diagnosticService.GetDiagnosticItems);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
            }
        }

        #region Dispose

        public void Dispose() => _subscription?.Dispose();

        #endregion
    }
}
