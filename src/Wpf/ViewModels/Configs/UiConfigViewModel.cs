/*
 * Settings view model for the UI options.
 */
namespace Plugin.App.Wpf.ViewModels.Configs;

public class UiConfigViewModel(BaseConfigurationService<UiConfig> configurationService) : ConfigurationViewModel<UiConfig>(configurationService);
