using System.Collections.Generic;
using Common.Json;
using Zenject;

namespace Common.User
{
	/// <summary>
	/// Keeps the profile files as JSON text, in memory for the run: each signed-in player's files
	/// apart, by user name, and the device's own files. Every read returns a new object; a file
	/// that was never written reads as null.
	/// </summary>
	public class ProfileManager
	{
		private readonly IJsonSerializer _serializer;
		private readonly IJsonDeserializer _deserializer;
		private readonly Player _player;
		private readonly Dictionary<string, string> _files = new Dictionary<string, string>();

		[Inject]
		public ProfileManager(IJsonSerializer serializer, IJsonDeserializer deserializer, Player player)
		{
			_serializer = serializer;
			_deserializer = deserializer;
			_player = player;
		}

		public T ReadFromProfile<T>(string fileName) where T : class
		{
			return ReadFromDevice<T>(PlayerFile(fileName));
		}

		public void WriteToProfile<T>(T data, string fileName)
		{
			WriteToDevice(data, PlayerFile(fileName));
		}

		/// <summary>
		/// A file of the device, whoever is signed in, such as one read before anyone has signed in.
		/// </summary>
		public T ReadFromDevice<T>(string fileName) where T : class
		{
			string json;
			return _files.TryGetValue(fileName, out json) ? _deserializer.Deserialize<T>(json) : null;
		}

		public void WriteToDevice<T>(T data, string fileName)
		{
			_files[fileName] = _serializer.Serialize(data);
		}

		private string PlayerFile(string fileName)
		{
			return _player.PlayerState.userName + "/" + fileName;
		}
	}
}
