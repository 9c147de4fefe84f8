/*
 * Reuses a recycled EnhancedScroller cell view keyed by the content item's id, and builds one
 * through the supplied factory only when none is recycled.
 */
using EnhancedUI.EnhancedScroller;
using GalnoRex.Content;
using System;
using UnityEngine;

namespace CalvaVan.UI
{
    public static class ScrollerExtensions
    {
        public static EnhancedScrollerCellView GetRecycledOrNew(this EnhancedScroller scroller, IContentItem item, Func<EnhancedScrollerCellView> factory)
        {
            var itemID = item.Id.ToString();
            EnhancedScrollerCellView cellView = scroller.GetRecycledCellView(itemID);

            if (cellView == null)
            {
                cellView = factory();
                // Tagging the new cell with the item id lets the scroller return it under the same
                // key once it is recycled.
                cellView.cellIdentifier = itemID;
            }

            return cellView;
        }
    }
}
