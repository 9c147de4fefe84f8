/*
 * Tutorial dialogue as content: a tag with its list of dialogue lines.
 */
using System.Collections.Generic;

namespace GalnoRex.Content
{
	public class TutorialDialogueVO : ContentItemVO
	{
		public string tag { get; set; }
		public List<DialogueVO> dialogues { get; set; } = new List<DialogueVO>();
	}
}
