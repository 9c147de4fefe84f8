/*
 * A command with an IsValid flag alongside its Execute method.
 */
namespace SeldeTra
{
	public interface IHistoryCommand
	{
		bool IsValid { get; }
		void Execute();
	}
}
