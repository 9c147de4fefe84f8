/*
 * A Zenject command carrying a Sword, bound to ShowSwordDetailsCommandHandler.ShowSwordDetails.
 */
using Common.Content;
using Zenject;

namespace SeldeTra.History
{
    public class ShowSwordDetailsCommand : Command<Sword>
    {
    }
}
