using RestSharp;
using Zenject;

namespace GalnoRex.Signals
{
	public class LoggedInSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	public class LoggedOutSignal : Signal
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// The backend could not be reached: message, full error text, response.
	/// </summary>
	public class NetworkErrorSignal : Signal<string, string, IRestResponse>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// The backend answered with an error: error body, full error text, response.
	/// </summary>
	public class BackendErrorSignal : Signal<ErrorResponseVO, string, IRestResponse>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// Carries the id of the cooldown that ran out.
	/// </summary>
	public class CooldownReadySignal : Signal<uint>
	{
		public class Trigger : TriggerBase { }
	}

	/// <summary>
	/// The backend refused a cooled-down action: cooldown id, seconds left.
	/// </summary>
	public class CooldownErrorSignal : Signal<uint, int>
	{
		public class Trigger : TriggerBase { }
	}

	public class JobStartedEventSignal : Signal<EventsResponseVO.Event.JobStartedData>
	{
		public class Trigger : TriggerBase { }
	}

	public class JobCompletedTaskEventSignal : Signal<EventsResponseVO.Event.JobCompletedTaskData>
	{
		public class Trigger : TriggerBase { }
	}
}
