/*
 * Loads and saves one settings object as JSON in a file named after its type, placed next to that
 * type's assembly. A missing file yields a fresh default object.
 */
using Newtonsoft.Json;

namespace Plugin.Sdk.Services;

public class BaseConfigurationService<T> where T : new()
{
    private readonly string _path = Path.Combine(Path.GetDirectoryName(typeof(T).Assembly.Location), typeof(T).Name + ".json");

    public T Get() => File.Exists(_path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(_path)) : new T();

    public void Save(T config) => File.WriteAllText(_path, JsonConvert.SerializeObject(config));
}
