/*
 * Renders status data into a status window. Render needs both the shared state and a
 * RedBudStatusWindow. It fetches the alert/warning tab from the shared state and keeps that tab's
 * first child as the device table for overriding renderers.
 */
using System;
using RedBudWPF.RedBudUI;
using RedBudWPF.RBVisitors;
using RedBudWPF.RBDataStore;
using RedBudWPF.RBUIWriter.RBUIControlProperties;
namespace RedBudWPF.RBVisitors.RBRenderers
{
    class StatusRenderer : IRBRenderer
    {
        protected CommonShare m_share;
        protected RedBudStatusWindow m_window;
        protected RBUITableProp m_devTable;
        public StatusRenderer(CommonShare share, RedbudWindow window)
        {
            m_share = share;
            try
            {
                // A window of another type fails the cast, and the catch sets m_window to null, so
                // Render then returns RB_ERROR. A null window also yields null.
                m_window = (RedBudStatusWindow)window;
            }
            catch (System.Exception)
            {
                m_window = null;
            }
        }
        public virtual int Render(IRBDataElement element)
        {
            int hr = RedBudWPF.ErrorResource.RBErrors.RB_ERROR;
            if (m_share != null && m_window != null)
            {
                RBUITabItemProp tab = m_share.GetTab(nodeType.kAlertWrnRootNode);
                if (tab != null)
                {
                    // The first child is cast to RBUITableProp. A child of another type throws
                    // here, and Render does not catch it.
                    m_devTable = (RBUITableProp)tab.getChildElementAt(0);
                    // NO_ERROR is returned only when the share, the window and the tab are all
                    // present.
                    hr = RedBudWPF.ErrorResource.RBErrors.NO_ERROR;
                }
            }
            return hr;
        }
    }
}
