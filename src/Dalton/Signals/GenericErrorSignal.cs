/*
 * Carries a Dalton ErrorVO.Error to subscribers, fired through its Trigger.
 */
using Dalton.Response;
using Zenject;

namespace Dalton.Signals
{
	public class GenericErrorSignal : Signal<ErrorVO.Error>
	{
		public class Trigger : TriggerBase { }
	}
}
