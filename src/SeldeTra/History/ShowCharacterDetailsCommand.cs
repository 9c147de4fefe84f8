/*
 * A Zenject command carrying a Character, bound to
 * ShowCharacterDetailsCommandHandler.ShowContactDetails.
 */
using Common.Content;
using Zenject;

namespace SeldeTra.History
{
    public class ShowCharacterDetailsCommand : Command<Character>
    {
    }
}
