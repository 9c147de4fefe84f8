/*
 * Payload-free signals with triggers for the top bar's display name and inventory views.
 */
using Zenject;

namespace CalvaVan.SeldeTra.TopBar
{
	public class SetDisplayNameViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class InventoryViewedSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}
}
