using System.Collections.Generic;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// A job with tasks a quest giver hands out. IsValid is cleared when the job refers to missing
	/// content.
	/// </summary>
	public class PlayerJob : ContentEntity<JobVO>
	{
		private static readonly System.Random _fudgeRandom = new System.Random();

		public PlayerJob(JobVO vo) : base(vo)
		{
			IsValid = true;
			SortFudge = _fudgeRandom.Next();
		}

		public bool IsValid { get; set; }
		public uint QuestGiver { get { return VO.quest_giver; } }
		public bool IsTutorialJob { get { return VO.is_tutorial_job; } }
		public int SortIndex { get { return VO.sort_index; } }
		public int SessionCompleteTime { get { return VO.session_complete_time; } }
		/// <summary>
		/// A random tie breaker, fixed for the session.
		/// </summary>
		public int SortFudge { get; private set; }
		public IList<JobVO.Task> Tasks { get { return VO.tasks; } }
		public int TotalTasks { get { return VO.tasks.Count; } }
		public IEnumerable<RewardVO> Rewards { get { return VO.rewards; } }
	}
}
