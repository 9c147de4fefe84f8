using UnityEngine;

namespace HomeOverlay
{
	/// <summary>
	/// Shows or hides every element of the phone overlay that is loaded at the time of the command.
	/// </summary>
	public class SetOverlayVisibleCommandHandler
	{
		public void SetOverlayVisible(bool visible)
		{
			foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
			{
				var element = behaviour as IHomeOverlayElement;
				if (element != null) element.SetVisible(visible);
			}
		}
	}
}
