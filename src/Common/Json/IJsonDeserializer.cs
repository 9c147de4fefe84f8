/*
 * Parses JSON either into a new T or into an existing target object.
 */
namespace Common.Json
{
    public interface IJsonDeserializer
    {
        T Deserialize<T>(string json);
        T DeserializeTo<T>(string json, T target);
    }
}
