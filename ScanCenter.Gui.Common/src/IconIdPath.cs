/*
 * Keeps a process-wide map from each icon id to five icon paths and answers lookups in both
 * directions. CreatIconPathHashTable and AddIconPathId write to the shared static dictionary,
 * getIconPath reads one path by id and kind, and getIconId searches every path for a match.
 * Nothing here clears the map, so repeated loads merge and a later entry replaces an earlier one
 * with the same id. EncodeForXml is a separate helper that escapes text for XML content.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.IO;

namespace Calterel.Gui.Common
{
    /// <summary>
    /// This class IconIdPath creates a means for acquiring icon path from icon id.
    /// It has static Hash table which initializes from XML data.
    /// </summary>
    public static class IconIdPath
    {
        /// <summary>
        /// store the icon path name for each icon id.
        /// </summary>
        private class IconItem
        {
            public string icon_ = System.String.Empty;
            public string mainIcon_ = System.String.Empty;
            public string reviewIcon_ = System.String.Empty;
            public string shortcutIcon_ = System.String.Empty;
            public string shortcutPrev_ = System.String.Empty;

            /// <summary>
            /// All five paths are stored as given. AddIconPathId passes empty strings for the last
            /// four, so getIconPath returns an empty string for those kinds.
            /// </summary>
            public IconItem(string icon, string mainIcon, string reviewIcon, string shortcut, string shortcutPrev)
            {
                icon_ = icon;
                mainIcon_ = mainIcon;
                reviewIcon_ = reviewIcon;
                shortcutIcon_ = shortcut;
                shortcutPrev_ = shortcutPrev;
            }
        }

        /// <summary>
        /// Icon Id to Icon Path map
        /// </summary>
        private static Dictionary<string, IconItem> iconPathMap_ = new Dictionary<string, IconItem>();

        /// <summary>
        /// Create the Icon hash table from a data xml.
        /// </summary>
        /// <param name="presetIcons">Config Data as XML string</param>
        public static void CreatIconPathHashTable(string presetIcons)
        {
            // Malformed XML throws from Load and is not caught, so the map keeps whatever it held
            // before the call.
            XDocument doc = XDocument.Load(new StringReader(presetIcons));
            if (doc != null && doc.Root != null)
            {
                // Only direct children of the root are read, and each element's own name becomes
                // the icon id; for example, a <Scan .../> child yields the id "Scan".
                XElement child = doc.Root.Elements().FirstOrDefault();

                while (child != null)
                {
                    string id = child.Name.ToString();

                    XAttribute value = child.Attribute(XName.Get("value"));
                    XAttribute iconMain = child.Attribute(XName.Get("iconMain"));
                    XAttribute iconReview = child.Attribute(XName.Get("iconReview"));
                    XAttribute shortcut = child.Attribute(XName.Get("shortcut"));
                    XAttribute shortcutPrev = child.Attribute(XName.Get("shortcutPrev"));

                    // An element that lacks any one of the five attributes is skipped entirely
                    // rather than stored with blanks.
                    if (value != null && iconMain != null && iconReview != null && shortcut != null && shortcutPrev != null)
                    {
                        IconItem iconItem = new IconItem(value.Value, iconMain.Value, iconReview.Value, shortcut.Value, shortcutPrev.Value);
                        // This uses indexer assignment rather than Add, so a repeated id replaces
                        // the earlier entry instead of throwing.
                        iconPathMap_[id] = iconItem;
                    }

                    child = child.ElementsAfterSelf().FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Get the relative icon path corresponding to icon id.
        /// </summary>
        /// <param name="iconId"></param>
        /// <returns></returns>
        public static string getIconPath(string iconId, string iconType = "")
        {
            string result = "";

            try
            {
                // A missing id throws KeyNotFoundException, and the catch turns that into an empty
                // result.
                IconItem iconItem = iconPathMap_[iconId];
                
                // Kind names are matched case-sensitively, so an empty, unknown or differently
                // cased kind such as "main" falls through to the default plain icon path.
                switch (iconType)
                {
                    case "Main":
                        result = iconItem.mainIcon_;
                        break;
                    case "Review":
                        result = iconItem.reviewIcon_;
                        break;
                    case "Shortcut":
                        result = iconItem.shortcutIcon_;
                        break;
                    case "ShortcutPreview":
                        result = iconItem.shortcutPrev_;
                        break;

                    default:
                        result = iconItem.icon_;
                        break;
                }
            }
            catch (System.Exception e)
            {
            }

            return result;

        }

        public static void AddIconPathId(string iconId, string iconPath)
        {
            try
            {
                // Stores only the plain icon path. A null id makes the indexer throw, the
                // exception is swallowed and nothing is added.
                IconItem iconItem = new IconItem(iconPath, "", "", "", "");
                iconPathMap_[iconId] = iconItem;
            }
            catch (System.Exception e)
            {
            }
        }

        public static string getIconId(string icon)
        {
            string result = "";
            // A linear scan compares the argument against every path kind, and the first matching
            // entry in the dictionary's enumeration order wins. Entries added by AddIconPathId
            // hold empty strings, so an empty argument can match them. A null argument matches
            // nothing and yields "".
            foreach (KeyValuePair<string, IconItem> pair in iconPathMap_)
            {
                if (pair.Value.icon_.Equals(icon) ||
                    pair.Value.mainIcon_.Equals(icon) ||
                    pair.Value.reviewIcon_.Equals(icon) ||
                    pair.Value.shortcutIcon_.Equals(icon) ||
                    pair.Value.shortcutPrev_.Equals(icon))
                {
                    result = pair.Key;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Encodes data for xml.
        /// </summary>
        /// <param name="data">data</param>
        /// <returns>encoded string</returns>
        public static string EncodeForXml(string data)
        {
            // Setting InnerText and then writing only the node's content makes the writer escape
            // markup characters; for example, "a<b & c" becomes "a&lt;b &amp; c". The wrapping xml
            // element itself is not written.
            XmlDocument doc = new XmlDocument();
            XmlNode node = doc.AppendChild(doc.CreateElement("xml"));
            node.InnerText = data;
            StringWriter writer = new StringWriter();
            XmlTextWriter xwriter = new XmlTextWriter(writer);
            node.WriteContentTo(xwriter);
            return writer.ToString();
        }

    }


}
