/*
 * Base for settings windows: it loads the config once at construction, and Save writes it back and
 * then asks the window to close.
 */
namespace Plugin.Sdk.Wpf;

public abstract class ConfigurationViewModel<T>(BaseConfigurationService<T> configurationService) : ViewModel where T : new()
{
    public T Config { get; } = configurationService.Get();
    public ICommand SaveCommand => new Command(Save);

    public void Save()
    {
        configurationService.Save(Config);
        Close?.Invoke();
    }
}
