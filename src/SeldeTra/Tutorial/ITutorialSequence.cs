/*
 * A tutorial sequence that starts with a promise, can be stopped, and reports its id and whether
 * it is complete.
 */
using RSG;

namespace SeldeTra.Tutorial
{
	public interface ITutorialSequence
	{
		IPromise Start();
		void Stop();
		string GetId();
		bool IsComplete();
	}
}
