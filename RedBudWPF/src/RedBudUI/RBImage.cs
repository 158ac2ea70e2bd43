/*
 * A WPF Image with its own automation peer and a flag saying whether it counts as a control
 * element; the class stores the flag but does not read it.
 */
using System.Windows.Controls;
using System.Windows.Automation.Peers;

namespace RedBudWPF.RedBudUI
{
    public class RBImage : Image
    {
        private bool m_bIsControlElement;

        #region Properities
        public bool isControlElement
        {
            get
            {
                return m_bIsControlElement;
            }
            set
            {
                m_bIsControlElement = value;
            }
        }
        #endregion
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new RBImageAutomationPeer(this);
        }

    }
}
