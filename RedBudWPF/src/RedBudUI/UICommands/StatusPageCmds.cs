/*
 * Holds two UI commands that take a UICommandInfo and return RedBudAPIConstants SUCCESS or
 * FAILURE. VisitDataStoreCmd passes the command's data store through a StringTranslator visitor
 * and then, when asked, through a UIRenderer that writes into the command's window.
 * CreateSettingsWindowCmd builds a RedBudSettingsWindow named after the print object and stores it
 * back into the UICommandInfo.
 */
namespace RedBudWPF.RedBudUI.UICommands {
 using System.Windows;
 using RedBudWPF.Utility;
 using RedBudWPF.RBVisitors;
 using RedBudWPF.UIWriter;
 using RedBudWPF.RBDataStore;

    class VisitDataStoreCmd : IUICommand { 
        ResourceManager m_RBResourceManager;

        public VisitDataStoreCmd(ResourceManager resourceMgr)
        {
            m_RBResourceManager = resourceMgr;
        }

        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            // FAILURE is returned unless both the data store and the window are present.
            int iError = RedBudAPIConstants.FAILURE;

            if (cmdInfo != null)
            {
                IRBDataElement xmlDS = cmdInfo.GetDataStore();
                RedbudWindow window = cmdInfo.GetRedudWindow();

                if (xmlDS != null && window != null)
                {
                    IRBVisitor strLocalizer = new StringTranslator(m_RBResourceManager, xmlDS);
                    // Translation runs first, so the renderer visits the store only after the
                    // StringTranslator has been applied.
                    xmlDS.Accept(strLocalizer);

                    if (cmdInfo.DoCreateXamlWriter() == true)
                    {
                        IRBUIWriter xamlWriter = new RBStatusXamlWriter(window);
                        IRBVisitor rendererVisitor = new UIRenderer(xamlWriter, window);
                        xmlDS.Accept(rendererVisitor);
                    }
                    // SUCCESS is reported whether or not rendering was requested.
                    iError = RedBudAPIConstants.SUCCESS;
                }
            }

            return iError;
        }
    }

    class CreateSettingsWindowCmd : IUICommand
    {
        public CreateSettingsWindowCmd() { }
        public int Execute(UICommandInfo cmdInfo, RBWindowHandler wndHandler)
        {
            int iError = RedBudAPIConstants.FAILURE;
            if (cmdInfo != null)
            {
                IRBDataElement ds = cmdInfo.GetDataStore();

                if (ds != null)
                {
                    RedbudWindow window = cmdInfo.GetRedudWindow();
                    // A window is created only when none is set yet; if one already exists it is
                    // kept and FAILURE is returned.
                    if (window == null)
                    {
                        // FAILURE is also returned when the store has no printer info element.
                        PrinterInfoNode printerDs = (PrinterInfoNode)ds.GetElement(DataElementName.PrinterInfoTagName);
                        
                        if (printerDs != null)
                        {
                            RedBudSettingsWindow settingsWindow = new RedBudSettingsWindow(wndHandler, printerDs.GetPrintObjectName());
                            cmdInfo.SetRedudWindow(settingsWindow);
                            iError = RedBudAPIConstants.SUCCESS;
                        }
                    }
                }
            }
            return iError;
        }
    }
}
