/*
 * Loads one icon table into IconIdPath's static lookup, then reads it back by icon id and kind,
 * and from a path back to its id.
 */
using Calterel.Gui.Common;
using Xunit;

namespace ScanCenter.Tests
{
    /// The preset icon table (getPresetIcons) as IconIdPath reads it.
    public class IconIdPathTests
    {
        [Fact]
        public void IconTableIsReadByIdAndKind()
        {
            // The lookup is static, so each result below depends on this table having just been
            // loaded.
            IconIdPath.CreatIconPathHashTable(
                "<icons>" +
                "<ICON_PHOTO value=\"icons/photo.png\" iconMain=\"icons/photo_main.png\" iconReview=\"icons/photo_review.png\" shortcut=\"icons/photo.ico\" shortcutPrev=\"icons/photo_prev.png\"/>" +
                "<ICON_BROKEN value=\"icons/broken.png\"/>" +
                "</icons>");

            Assert.Equal("icons/photo.png", IconIdPath.getIconPath("ICON_PHOTO"));
            // The kinds "Main", "Review", "Shortcut" and "ShortcutPreview" read the iconMain,
            // iconReview, shortcut and shortcutPrev attributes. With no kind, the value attribute
            // is used.
            Assert.Equal("icons/photo_main.png", IconIdPath.getIconPath("ICON_PHOTO", "Main"));
            Assert.Equal("icons/photo_review.png", IconIdPath.getIconPath("ICON_PHOTO", "Review"));
            Assert.Equal("icons/photo.ico", IconIdPath.getIconPath("ICON_PHOTO", "Shortcut"));
            Assert.Equal("icons/photo_prev.png", IconIdPath.getIconPath("ICON_PHOTO", "ShortcutPreview"));
            // The reverse lookup finds the id from any of the entry's paths, here the review icon.
            Assert.Equal("ICON_PHOTO", IconIdPath.getIconId("icons/photo_review.png"));
            // an entry missing attributes is skipped; an unknown id gives ""
            Assert.Equal("", IconIdPath.getIconPath("ICON_BROKEN"));
            Assert.Equal("", IconIdPath.getIconPath("ICON_NONE"));
        }
    }
}
