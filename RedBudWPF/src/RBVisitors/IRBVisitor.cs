/*
 * Declares a visitor over data-store elements. Each Process method handles one kind of node, takes
 * the element as an IRBDataElement and returns an int. The nodeType enum lists the node kinds as
 * numbered constants.
 */
using RedBudWPF.RedBudUI ;
using RedBudWPF.RBDataStore ;
using RedBudWPF.RBVisitors.RBRenderers ;
using RedBudWPF.UIWriter;
using RedBudWPF.Utility;
using RedBudWPF.RedBudUI.UICommands;

namespace RedBudWPF.RBVisitors
{
    /// <summary>
    /// An implementer must supply every method, even for kinds it ignores; what the int result
    /// means is left to each implementation.
    /// </summary>
    public interface IRBVisitor
    {
        
        //Visit Methods
        int ProcessStatusRootNode (IRBDataElement element);
        int ProcessSettingsRootNode (IRBDataElement element);
        int ProcessAlertWarnRootNode (IRBDataElement element);
        int ProcessAlertRootNode (IRBDataElement element);
        int ProcessAlertNode (IRBDataElement element);
        int ProcessWarnRootNode (IRBDataElement element);
        int ProcessWarnNode (IRBDataElement element);
        int ProcessSupplyRootNode (IRBDataElement element);
        int ProcessSupplyInkRootNode (IRBDataElement element);
        int ProcessSupplyInkNode (IRBDataElement element);
        int ProcessSupplyButtonRootNode (IRBDataElement element);
        int ProcessSupplyButtonNode (IRBDataElement element);
        int ProcessSupplyAlertNode (IRBDataElement element);
        int ProcessSupplyWarnNode (IRBDataElement element);
        int ProcessJobRootNode (IRBDataElement element);
        int ProcessJobNode (IRBDataElement element);
        int ProcessDlgInfoNode (IRBDataElement element);
        int ProcessCommFailAlertNode (IRBDataElement element); 
       int ProcessDrawing(IRBDataElement element);

       
       
        
    }
    /// <summary>
    /// Members take implicit values from 0 in declaration order, so kPrnInfoNode is 0,
    /// kStatusRootNode is 2 and kUnknownNode is 27. Inserting or reordering a member shifts every
    /// later value wherever these are stored or compared as numbers.
    /// </summary>
    public enum nodeType
    {
        kPrnInfoNode,
        kDlgInfoNode,
        kStatusRootNode,
        kSettingsRootNode,
        kAlertNode,
        kWarningNode, 
        kSupplyAlertNode,
        kSupplyWarningNode,
        kJobRootNode,
        kJobNode,
        kSupplyRootNode,
        kSupplyButtonNode,
        kSupplyInkNode,
        kSupplyButtonRootNode,
        kSupplyInkRootNode,
        kAlertWrnRootNode,
        kAlertRootNode,
        kWarningRootNode, 
        kCommFailAlert, 
        kPrinterSettingsNode, 
        kAboutRootNode,
        kAboutDetailsNode,
        kMessageWindowRootNode,
        kMessageDetailsNode,
        kSupplyEmailRootNode,
        kDevSuppLangRootNode, 
        kDevSuppLangDetailsNode,
        kUnknownNode
    };
}
