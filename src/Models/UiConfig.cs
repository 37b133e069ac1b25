/*
 * Holds one UI setting flag, loaded and saved through the generic configuration service.
 */
namespace Plugin.App.Models;

public class UiConfig
{
    public bool EnableSpeechTemplate { get; set; }
}
