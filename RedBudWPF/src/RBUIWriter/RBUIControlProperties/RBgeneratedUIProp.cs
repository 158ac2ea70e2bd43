/*
 * Base for generated layout-only properties such as rows and columns. It maps unit keys to WPF
 * grid unit types and produces no WPF element of its own.
 */
using System.Collections.Generic;
using System.Windows;
using RedBudWPF.UIWriter;

namespace RedBudWPF.RBUIWriter.RBUIControlProperties
{
    public class RBgeneratedUIProp : IRBUIControlsProp
    {
        protected IRBUIControlsProp m_pItem;
        /// <summary>
        /// Unit keys accepted by derived constructors and setters: "%" for star-proportional sizing
        /// and "px" for fixed pixels.
        /// </summary>
        protected Dictionary<string, GridUnitType> m_unitType = new Dictionary<string, GridUnitType>();

        public RBgeneratedUIProp(string elemId, double width, double height, RBMargin margin, bool hotkey,
                                 bool tooltip)
            : base(elemId, width, height, margin, hotkey, tooltip)
        {
            m_unitType["%"] = GridUnitType.Star;
            m_unitType["px"] = GridUnitType.Pixel;
        }

        public override FrameworkElement getWPFElement()
        {
            // Null, because these properties only shape the layout; no control is created for
            // them.
            return null;
        }
    }
}
