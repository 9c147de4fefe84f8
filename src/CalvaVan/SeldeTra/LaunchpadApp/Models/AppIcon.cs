/*
 * A plain data model with one settable integer, a badge count.
 */
namespace CalvaVan.SeldeTra.LaunchpadApp.Models
{
    public class AppIcon
    {
        public int BadgeCount { get; set; }

    }
}
