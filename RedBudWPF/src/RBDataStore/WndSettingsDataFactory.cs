/*
 * Builds a WindowSettingsNode from an XML element by reading the inner text of ten descendant
 * elements. These cover display name, priority tab, notifications, dispose flag, display time,
 * maximize flag, ISO language, dialog position, right-to-left flag and parent type id. Each value
 * defaults to an empty string when its element is absent. The node is created with the element's
 * name and then filled through one setter per value, all as raw strings. Exceptions are swallowed.
 */
using System;
using System.Xml;
using RedBudWPF.RBVisitors;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBDataStore
{
    class WndSettingsDataFactory : IDataFactory
    {
        /// <summary>
        /// Each descendant:: query searches at any depth under dataNode and keeps only the first
        /// match in document order. A second DisplayName deeper in the tree, for example, is
        /// ignored.
        /// </summary>
        public IRBDataElement Parse(XmlNode dataNode)
        {
            WindowSettingsNode windowSettingsNode = null;
            if (null != dataNode)
            {
                // The element's own tag name becomes the node's id when the node is constructed
                // below.
                String nodeName = dataNode.Name;
                try
                {
                    string sDisplayName = "";
                    string sPriorityTab = "";
                    string sInterestedNotification = "";
                    string sDisposeWindow = "";
                    string sDisplayTime = "";
                    string sShowMaximized = "";
                    string sLanguage = "";
                    string sDialogPosition = "";
                    string sRTLflag = "";
                    string sparentTypeId = "";
                    // 1 display name
                    var displayName = dataNode.SelectSingleNode("descendant::DisplayName");
                    // An empty element and a missing element both yield "", so the setters cannot
                    // tell them apart. The same holds for every value read here.
                    if (null != displayName)
                    {
                        sDisplayName = displayName.InnerText;
                    }

                    var xnPriorityTab = dataNode.SelectSingleNode("descendant::PriorityTab");
                    if (null != xnPriorityTab)
                    {
                        sPriorityTab = xnPriorityTab.InnerText;
                    }

                    var interestedNotification = dataNode.SelectSingleNode("descendant::InterestedNotification");
                    if (null != interestedNotification)
                    {
                        sInterestedNotification = interestedNotification.InnerText;
                    }

                    var disposeFlag = dataNode.SelectSingleNode("descendant::DisposeWindow");
                    if (null != disposeFlag)
                    {
                        sDisposeWindow = disposeFlag.InnerText;
                    }

                    var displayTime = dataNode.SelectSingleNode("descendant::DisplayTime");
                    if (null != displayTime)
                    {
                        sDisplayTime = displayTime.InnerText;
                    }

                    var showMaximized = dataNode.SelectSingleNode("descendant::ShowMaximized");
                    if (null != showMaximized)
                    {
                        sShowMaximized = showMaximized.InnerText;
                    }

                    // The ISOLanguage element is stored through SetLanguage.
                    var ISOlanguage = dataNode.SelectSingleNode("descendant::ISOLanguage");
                    if (null != ISOlanguage)
                    {
                        sLanguage = ISOlanguage.InnerText;
                    }

                    var dialogPosition = dataNode.SelectSingleNode("descendant::DialogDisplayPosition");
                    if (null != dialogPosition)
                    {
                        sDialogPosition = dialogPosition.InnerText;
                    }

                    // ReadingOrderRTL is passed to SetRTLFlag as text; any conversion is left to
                    // that setter.
                    var readingOrder = dataNode.SelectSingleNode("descendant::ReadingOrderRTL");
                    if (null != readingOrder)
                    {
                        sRTLflag = readingOrder.InnerText;
                    }

                    var parenTypeId = dataNode.SelectSingleNode("descendant::ParentTypeID");
                    if (null != parenTypeId)
                    {
                        sparentTypeId = parenTypeId.InnerText;
                    }

                    // 1 node
                    windowSettingsNode = new WindowSettingsNode(nodeName, "");
                    // The setters run after construction. If one throws, the catch keeps the
                    // partly filled node, and it is returned instead of null.
                    windowSettingsNode.SetDisplayName(sDisplayName);
                    windowSettingsNode.SetPriorityTab(sPriorityTab);
                    windowSettingsNode.SetInterestedNotification(sInterestedNotification);
                    windowSettingsNode.SetDisposeWndFlag(sDisposeWindow);
                    windowSettingsNode.SetDisplayTime(sDisplayTime);
                    windowSettingsNode.SetShowMaximize(sShowMaximized);
                    windowSettingsNode.SetLanguage(sLanguage);
                    windowSettingsNode.SetDialogPosition(sDialogPosition);
                    windowSettingsNode.SetRTLFlag(sRTLflag);
                    windowSettingsNode.SetParentType(sparentTypeId);                    
                }
                catch (Exception )
                {
                }
            }
            // Null only when dataNode is null or an exception occurred before the node was
            // constructed.
            return windowSettingsNode;
        }
    }
}
