namespace Common.Json
{
    /// <summary>
    /// Turns a value of any type T into a JSON string.
    /// </summary>
    public interface IJsonSerializer
    {
        string Serialize<T>(T obj);
    }
}
