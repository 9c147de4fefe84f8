using Newtonsoft.Json;

namespace Common.Json
{
	/// <summary>
	/// The project's JSON reading and writing, done by Newtonsoft.Json.
	/// </summary>
	public class NewtonsoftJson : IJsonSerializer, IJsonDeserializer
	{
		public string Serialize<T>(T obj)
		{
			return JsonConvert.SerializeObject(obj);
		}

		public T Deserialize<T>(string json)
		{
			return JsonConvert.DeserializeObject<T>(json);
		}

		public T DeserializeTo<T>(string json, T target)
		{
			JsonConvert.PopulateObject(json, target);
			return target;
		}
	}
}
