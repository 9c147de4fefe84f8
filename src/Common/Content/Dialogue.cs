using GalnoRex.Content;

namespace Common.Content
{
	/// <summary>
	/// One line a character says in the message overlay. Tag names the voice clip. Two dialogues
	/// with the same values are equal.
	/// </summary>
	public class Dialogue
	{
		public Dialogue(DialogueVO vo)
		{
			CharacterId = vo.characterId;
			Text = vo.text;
			Tag = vo.tag;
		}

		public uint CharacterId { get; private set; }
		public string Text { get; private set; }
		public string Tag { get; private set; }

		public override bool Equals(object obj)
		{
			var other = obj as Dialogue;
			return other != null && other.CharacterId == CharacterId && other.Text == Text && other.Tag == Tag;
		}

		public override int GetHashCode()
		{
			return CharacterId.GetHashCode() ^ (Text ?? string.Empty).GetHashCode() ^ (Tag ?? string.Empty).GetHashCode();
		}
	}
}
