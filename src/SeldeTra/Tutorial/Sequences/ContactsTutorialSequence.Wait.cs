/*
 * Turns the next character-details-viewed signal into a step promise that resolves with that
 * Character, and unsubscribes the handler once the promise settles.
 */
using Common.Content;
using RSG;

namespace SeldeTra.Tutorial.Sequences
{
  public partial class ContactsTutorialSequence
  {
    private IPromise<Character> WaitForCharacterDetailsViewed()
    {
      var p = GetStepPromise<Character>();

      void Act(Character character)
      {
        p.Resolve(character);
      }
      _characterDetailsViewedSignal.Event += Act;
      p.Finally(() =>
      {
        if (_characterDetailsViewedSignal != null)
        {
          _characterDetailsViewedSignal.Event -= Act;
        }
      });

      return p;
    }
  }
}
