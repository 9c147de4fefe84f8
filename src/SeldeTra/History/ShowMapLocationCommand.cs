/*
 * A Zenject command carrying a MapLocation, bound to
 * ShowMapLocationCommandHandler.ShowMapLocation.
 */
using Common.Content;
using Zenject;

namespace SeldeTra.History
{
    public class ShowMapLocationCommand : Command<MapLocation>
    {
    }
}
