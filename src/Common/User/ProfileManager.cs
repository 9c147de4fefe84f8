using System.Collections.Generic;
using Common.Json;
using Zenject;

namespace Common.User
{
	/// <summary>
	/// Keeps the player's profile files as JSON text, in memory for the run. Every read returns a
	/// new object; a file that was never written reads as null.
	/// </summary>
	public class ProfileManager
	{
		private readonly IJsonSerializer _serializer;
		private readonly IJsonDeserializer _deserializer;
		private readonly Dictionary<string, string> _files = new Dictionary<string, string>();

		[Inject]
		public ProfileManager(IJsonSerializer serializer, IJsonDeserializer deserializer)
		{
			_serializer = serializer;
			_deserializer = deserializer;
		}

		public T ReadFromProfile<T>(string fileName) where T : class
		{
			string json;
			return _files.TryGetValue(fileName, out json) ? _deserializer.Deserialize<T>(json) : null;
		}

		public void WriteToProfile<T>(T data, string fileName)
		{
			_files[fileName] = _serializer.Serialize(data);
		}
	}
}
