/*
 * Declares an overlay element with a visibility toggle and InventoryState bit flags that combine;
 * for example, Rank | JobHint is 5.
 */
using System;

namespace HomeOverlay
{
	[Flags]
	public enum InventoryState
	{
		None = 0,
		Rank = 1 << 0,
		JobInfo = 1 << 1,
		JobHint = 1 << 2
	}

	public interface IHomeOverlayElement
	{
		void SetVisible(bool visible);
	}
}
