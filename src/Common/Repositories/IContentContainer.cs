/*
 * Gives access to all the content items it holds as one enumerable.
 */
using GalnoRex.Content;
using System.Collections.Generic;

namespace Common.Repositories
{
    public interface IContentContainer
    {
        IEnumerable<IContentItemVO> GetAllContent();
    }
}
