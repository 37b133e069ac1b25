/*
 * Settings view model for the NewPay address and API key.
 */
namespace Plugin.App.Wpf.ViewModels.Configs;

public class NewPayConfigViewModel(BaseConfigurationService<NewPayConfig> configurationService) : ConfigurationViewModel<NewPayConfig>(configurationService);
