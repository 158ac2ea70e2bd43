/*
 * Builds the XML strings sent with user actions by nesting simple elements with WrapStringXML, and
 * works out a smaller font size for text too wide for its box. The GetActionString overloads put
 * device details into a DeviceInformation block and follow it with an action fragment, such as the
 * Action XML built by the data nodes, all inside a TakeAction element.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using RedBudWPF.RedBudUI;


namespace RedBudWPF.Utility
{
    class RBGenericUtil
    {
        #region Public static functions

        /// <summary>
        /// Neither content nor attribute value is escaped, so callers pass text already escaped or
        /// meant as markup. The attribute is written only when both name and value are non-empty:
        /// ("x","a","k","v") gives &lt;a k="v"&gt;x&lt;/a&gt;, while ("x","a","k","") gives
        /// &lt;a&gt;x&lt;/a&gt;.
        /// </summary>
        public static string WrapStringXML(string content, string wrapper, string attrName = "", string attrVal = "")
        {
            string xmlStr = "";
            string attrStr = "";
            if (attrName != "" && attrVal != "")
            {
                attrStr = " " + attrName + "=";
                attrStr += "\"";
                attrStr += attrVal;
                attrStr += "\"";
            }

            xmlStr += "<" + wrapper + attrStr + ">";
            xmlStr += content;
            xmlStr += "</" + wrapper + ">";
            return xmlStr;
        }

        public static string GetActionString(string actionString, string sUniqueID, string sPrintObjectName, string sModelName, string sHWName, string sDialogTitle, Int32 pType)
        {
            // Result:
            // <TakeAction><DeviceInformation><uniqueId>…</uniqueId><PRINTOBJECTNAME>…</PRINTOBJECTNAME><ModelName>…</ModelName><HardwareName>…</HardwareName><DisplayName>…</DisplayName><ParentTypeID>n</ParentTypeID></DeviceInformation>action</TakeAction>,
            // each device value escaped and the action string inserted unchanged.
            string infoBufferXML = RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(sUniqueID), "uniqueId");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(sPrintObjectName), "PRINTOBJECTNAME");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(sModelName), "ModelName");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(sHWName), "HardwareName");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(sDialogTitle), "DisplayName");
            infoBufferXML += RBGenericUtil.WrapStringXML(Convert.ToString(pType), "ParentTypeID");
            infoBufferXML = RBGenericUtil.WrapStringXML(infoBufferXML, "DeviceInformation");
            infoBufferXML += actionString;
            infoBufferXML = RBGenericUtil.WrapStringXML(infoBufferXML, "TakeAction");

            return infoBufferXML;
        }

        public static string GetActionString(string actionString, Int32 pType, RedbudWindow wnd)
        {

            // Same envelope as the overload above, with the device values read from the window's
            // getters.
            string infoBufferXML = RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(wnd.GetUniqueID()), "uniqueId");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(wnd.GetPrintObjectName()), "PRINTOBJECTNAME");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(wnd.GetModelName()), "ModelName");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(wnd.GetHWName()), "HardwareName");
            infoBufferXML += RBGenericUtil.WrapStringXML(System.Security.SecurityElement.Escape(wnd.GetDialogTitle()), "DisplayName");
            infoBufferXML += RBGenericUtil.WrapStringXML(Convert.ToString(pType), "ParentTypeID");
            infoBufferXML = RBGenericUtil.WrapStringXML(infoBufferXML, "DeviceInformation");
            infoBufferXML += actionString;
            infoBufferXML = RBGenericUtil.WrapStringXML(infoBufferXML, "TakeAction");

            return infoBufferXML;
        }

        public static string OnClosejobList(string JobInfoXML)
        {
            // Produces an Action element holding the fixed ONCLOSE INFO block followed by
            // ADDITIONALINFO, with the job XML inserted as markup.
            string sJobInfoXML = RBGenericUtilConst.CloseInfo;
            sJobInfoXML += RBGenericUtil.WrapStringXML(JobInfoXML, "ADDITIONALINFO");
            sJobInfoXML = RBGenericUtil.WrapStringXML(sJobInfoXML, "Action");

            return sJobInfoXML;
        }

        public static double GetActualFontSize(string text,
                                                          double textBoxWidth,
                                                          double textFontSize,
                                                          Typeface typeFace, FlowDirection flowDir, Brush br)
        {
            double desiredFontSize = 0;
            if (text.Length > 0)
            {
                // Aims for 99 percent of the box width to leave a small margin.
                double aTextBoxWidth = (textBoxWidth) * 0.99f;
                FormattedText pFormatTxt = new FormattedText(text, CultureInfo.CurrentCulture, flowDir, typeFace, textFontSize, br);
                // Returns 0 when the text is empty or already fits, so 0 means no change is
                // needed. Otherwise the size is scaled linearly: box 200 gives target 198, text
                // measuring 264 at size 12 gives ratio 0.75 and size 9.
                if (aTextBoxWidth < pFormatTxt.Width)
                {
                    double RatioWidth = aTextBoxWidth / pFormatTxt.Width;
                    desiredFontSize = textFontSize * RatioWidth;
                }
            }

            return desiredFontSize;
        }
        #endregion
    }
}
