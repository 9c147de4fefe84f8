using System.Collections.Generic;
using System.Linq;
using Common.Content;
using GalnoRex.Content;
using Zenject;

namespace Common.Repositories
{
	public class TutorialDialogueRepository : ContentRepository<TutorialDialogueVO, TutorialDialogue>
	{
		[Inject]
		public TutorialDialogueRepository(ContentManager contentManager) : base(contentManager)
		{
		}

		public override ContentType ContentType { get { return ContentType.tutorial_dialogue; } }

		protected override TutorialDialogue Create(TutorialDialogueVO vo)
		{
			return new TutorialDialogue(vo);
		}

		/// <summary>
		/// The dialogue lines for a tutorial tag, or null when the tag has none.
		/// </summary>
		public IEnumerable<Dialogue> GetDialogueForTag(string tag)
		{
			var dialogue = _items.FirstOrDefault(d => d.Tag == tag);
			return dialogue != null ? dialogue.Dialogues : null;
		}
	}
}
