using System.Collections.Generic;
using System.Linq;
using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// The dialogue lines shown for one tutorial tag.
	/// </summary>
	public class TutorialDialogue : ContentEntity<TutorialDialogueVO>
	{
		public TutorialDialogue(TutorialDialogueVO vo) : base(vo)
		{
			Dialogues = vo.dialogues.Select(d => new Dialogue(d)).ToList();
		}

		public string Tag { get { return VO.tag; } }
		public List<Dialogue> Dialogues { get; private set; }
	}
}
