using System.Collections.Generic;

namespace GalnoRex
{
	/// <summary>
	/// The backend's answer to a command: a list of named events, each with its data as JSON text.
	/// </summary>
	public class EventsResponseVO
	{
		public List<Event> events { get; set; } = new List<Event>();

		public class Event
		{
			public string name { get; set; }
			public string data { get; set; }

			/// <summary>"rewardCollection"</summary>
			public class RewardCollectionData
			{
				public uint rewardCollectionId { get; set; }
				public int level { get; set; }
				public int amount { get; set; }
			}

			/// <summary>"jobStarted"</summary>
			public class JobStartedData
			{
				public uint jobId { get; set; }
			}

			/// <summary>"jobCompletedTask"; task counts from 1.</summary>
			public class JobCompletedTaskData
			{
				public uint jobId { get; set; }
				public int task { get; set; }
			}
		}
	}
}
