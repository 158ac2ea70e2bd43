/*
 * Base class for RedBud dialogs. It stores each window's identity (unique ID, print object name,
 * model, hardware and vendor names), its data store, language and right-to-left flag, display slot
 * and closed flag. Registration and actions are forwarded to an RBWindowHandler, which subclasses
 * must assign. Subclasses fill in the empty virtual hooks for showing the window, button clicks,
 * timers, flushing and language changes.
 */
using RedBudWPF.RBVisitors;
using System.Windows;
using System.Windows.Controls;
using RedBudWPF.RBDataStore;
using RedBudWPF.Utility;
using System.Windows.Threading;
namespace RedBudWPF.RedBudUI
{
    public class RedbudWindow : Window
    {
        /// <summary>
        /// While this is null, RegisterWindow, UnRegisterWindow and TakeAction do nothing.
        /// </summary>
        protected RBWindowHandler m_rbWindowHandler;
        protected int m_iDlgdisplaySlot = 0;
        protected bool m_bRtl = false;
        /// <summary>
        /// Set by subclasses when the window closes. IsClosed reports it so lookups can drop closed
        /// windows.
        /// </summary>
        protected bool m_closed = false;
        /// <summary>
        /// Data element that subclasses read their content and node type from.
        /// </summary>
        protected IRBDataElement m_datastore = null;
        protected string m_sPrintObjectName = "";
        protected string m_sUniqueID = "";
        protected string m_sModelName = "";
        protected string m_sHWName = "";
        protected string m_sLanguage = "";
        protected string m_sVendorName = "";
        protected string m_sDialogTitle = "";

        public RedbudWindow()
        {
        }
        public string GetUniqueID()
        {
            return m_sUniqueID;
        }
        public string GetHWName()
        {
            return m_sHWName;
        }
        public string GetModelName()
        {
            return m_sModelName;
        }
        public string GetPrintObjectName()
        {
            return m_sPrintObjectName;
        }
        public string GetVendorName()
        {
            return m_sVendorName;
        }
        public string GetDialogTitle()
        {
            return m_sDialogTitle;
        }
        public void SetUniqueID(string sUniqueID)
        {
            m_sUniqueID = sUniqueID;
        }
        public void SetHWName(string sHWName)
        {
            m_sHWName = sHWName;
        }
        public void SetModelName(string sModelName)
        {
            m_sModelName = sModelName;
        }
        public void SetPrintObjectName(string sPrintObjectName)
        {
            m_sPrintObjectName = sPrintObjectName;
        }
        public void SetVendorName(string sVendorName)
        {
            m_sVendorName = sVendorName;
        }
        /// <summary>
        /// Unlike the other setters, this also updates the visible window caption.
        /// </summary>
        public void SetDialogTitle(string sDlgTitle)
        {
            m_sDialogTitle = sDlgTitle;
            this.Title = m_sDialogTitle;
        }
        public void SetRBDialogData(IRBDataElement data)
        {
            m_datastore = data;
        }
        /// <summary>
        /// The slot is only recorded for GetDialogSlot. Left and Top move the window immediately.
        /// </summary>
        public void SetDialogPosition(double left, double top, int iDlgSlot)
        {
            m_iDlgdisplaySlot = iDlgSlot;
            this.Left = left;
            this.Top = top;
        }
        public int GetDialogSlot()
        {
            return m_iDlgdisplaySlot;
        }
        public void SetDlgLanguage(string sLang, bool bRtlNedded)
        {
            string sLast = m_sLanguage;
            m_sLanguage = sLang;
            m_bRtl = bRtlNedded;
            // The flag flips the layout direction of the whole window.
            if (m_bRtl)
            {
                this.FlowDirection = System.Windows.FlowDirection.RightToLeft;
            }
            else
            {
                this.FlowDirection = System.Windows.FlowDirection.LeftToRight;
            }
            // OnChangeLanguage fires only on a real change after a first language was set.
            // Example: "" to "en" does not call it, "en" to "fr" does, and "fr" to "fr" does not.
            if (sLast != "" && sLast != m_sLanguage)
            {
                OnChangeLanguage();
            }
        }
        public string GetLanguage()
        {
            return m_sLanguage;
        }
        public bool IsRTL()
        {
            return m_bRtl;
        }
        public void RegisterWindow(string sID)
        {
            if (m_rbWindowHandler != null)
            {
                m_rbWindowHandler.RegisterWindow(sID, this);
            }
        }
        public void UnRegisterWindow(string sID)
        {
            if (m_rbWindowHandler != null)
            {
                m_rbWindowHandler.UnRegisterWindow(sID);
            }
        }
        public bool IsClosed()
        {
            return m_closed;
        }
        public void TakeAction(string sActionInfo)
        {
            if (m_rbWindowHandler != null)
            {
                m_rbWindowHandler.TakeAction(sActionInfo);
            }
        }
        /// <summary>
        /// The default hooks below do nothing, so windows without timers or language handling need
        /// not override them.
        /// </summary>
        public virtual void StopTimer(bool bResumeAutomatically = true)
        {
        }
        public virtual void ResumeTimer()
        {
        }
        public virtual void ShowRBDialog(bool bWndStateMaximized, bool bIsTesting = false)
        {
        }
        public virtual void ButtonEventHandler(object sender, RoutedEventArgs e)
        {
        }
        public virtual void FlushWindow()
        {
        }
        public virtual void OnChangeLanguage()
        {
        }
    }
}
