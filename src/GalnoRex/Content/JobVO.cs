/*
 * Describes a job as content: who gives it, whether it is the tutorial job, its sort position, its
 * ordered tasks and the rewards it pays. Each list starts empty rather than null.
 */
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class JobVO : ContentItemVO
	{
		public uint quest_giver { get; set; }
		public bool is_tutorial_job { get; set; }
		public int sort_index { get; set; }
		public int session_complete_time { get; set; }
		public List<Task> tasks { get; set; } = new List<Task>();
		public List<RewardVO> rewards { get; set; } = new List<RewardVO>();

		public enum JobTaskType
		{
			view_sword,
			read_character_bio,
			visit_map_location,
			explore_map_location,
			find_map_location_item,
			watch_vlog,
			watch_cyoa
		}

		/// <summary>
		/// One step of a job: its type, the ids it refers to, an icon, a hint and its dialogue
		/// lines.
		/// </summary>
		public class Task
		{
			public JobTaskType type { get; set; }
			public uint content_item_id { get; set; }
			public uint map_location_id { get; set; }
			public string job_task_icon { get; set; }
			public string hint { get; set; }
			public List<DialogueVO> dialogues { get; set; } = new List<DialogueVO>();
		}
	}
}
