/*
 * Maps help context names to topic ids read from res\ConfigData.xml next to the assembly. It opens
 * the language-specific res\helps\<lang>\scanhelp.chm at the matching topic, or at its table of
 * contents when there is no match. The static constructor builds the single instance, which loads
 * the map once. The language comes from a localization adapter set later and falls back to en.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Calterel.Gui.Common
{
    public class SytatiaHelpManager
    {
        private ILocalizeAdapter localizeAdapter_;
        private static SytatiaHelpManager instance_;
        private Dictionary<string, string> helpIdMap_ = new Dictionary<string, string>();

        public static SytatiaHelpManager Instance
        {
            get { return instance_; }
        }

        static SytatiaHelpManager()
        {
            instance_ = new SytatiaHelpManager();
        }

        private SytatiaHelpManager()
        {
            CreateHelpIdMap();
        }

        public string LangCode
        {
            get
            {
                if (localizeAdapter_ != null)
                {
                    return localizeAdapter_.AppLangCode;
                }
                return "en";
            }
        }

        private void CreateHelpIdMap()
        {
            string helpTopicsXml = string.Empty;
            try
            {
                // Any failure here ends loading silently: a missing file, no HelpTopics node
                // (which leaves an empty string that Parse rejects), or a duplicate child name
                // rejected by Add. Entries added before a duplicate stay in the map.
                XDocument configDoc = XDocument.Load(GetConfigFile());
                if (configDoc != null)
                {
                    XElement root = configDoc.Root;
                    XPathNavigator navigator = root.CreateNavigator();
                    // The leading // searches the whole document, so the first HelpTopics element
                    // directly under any config element is used.
                    XPathNavigator helpNode = navigator.SelectSingleNode("//config/HelpTopics");
                    if (helpNode != null)
                    {
                        helpTopicsXml = helpNode.OuterXml;
                    }
                }

                XDocument helpDoc = XDocument.Parse(helpTopicsXml);
                if (helpDoc != null && helpDoc.Root != null)
                {
                    // Walks sibling nodes. Because NextNode as XElement yields null for a comment
                    // or text node, loading stops at the first non-element node between entries.
                    XElement child = helpDoc.Root.FirstNode as XElement;
                    while (child != null)
                    {
                        // The key is the element's local name and the value is its full text, so
                        // <Scan>42</Scan> maps "Scan" to "42".
                        helpIdMap_.Add(child.Name.LocalName, child.Value);
                        child = child.NextNode as XElement;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetLocalizeAdapter(ILocalizeAdapter localizeAdapter)
        {
            localizeAdapter_ = localizeAdapter;
        }

        private string GetHelpFile()
        {
            string helpFile = string.Empty;
            string location = Assembly.GetExecutingAssembly().Location;
            int lastSlash = location.LastIndexOf("\\");
            string directory = location.Substring(0, lastSlash);
            helpFile += directory;
            helpFile += "\\res\\helps\\";
            // The language code is read on each call, so setting the adapter after construction
            // still selects the right folder; for example, de gives ...\res\helps\de\scanhelp.chm.
            helpFile += LangCode;
            helpFile += "\\scanhelp.chm";
            return helpFile;
        }

        private string GetConfigFile()
        {
            string configFile = string.Empty;
            string location = Assembly.GetExecutingAssembly().Location;
            int lastSlash = location.LastIndexOf("\\");
            string directory = location.Substring(0, lastSlash);
            configFile += directory;
            configFile += "\\res";
            configFile += "\\ConfigData.xml";
            return configFile;
        }

        public void ShowHelpTopic(string context)
        {
            string topicId = string.Empty;
            // TryGetValue sets topicId to null on a miss, which routes to the table of contents. A
            // null context throws ArgumentNullException.
            helpIdMap_.TryGetValue(context, out topicId);
            if (topicId != null)
            {
                Help.ShowHelp(null, GetHelpFile(), HelpNavigator.TopicId, topicId);
                return;
            }
            Help.ShowHelp(null, GetHelpFile(), HelpNavigator.TableOfContents);
        }
    }
}
