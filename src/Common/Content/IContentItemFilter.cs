/*
 * A predicate over content items that returns true or false for each item.
 */
using GalnoRex.Content;

namespace Common.Content
{
    public interface IContentItemFilter
    {
        bool Filter(IContentItemVO item);
    }
}
