/*
 * Contract for an object that renders one data element and returns an int status.
 */
using RedBudWPF.RBDataStore;
namespace RedBudWPF.RBVisitors.RBRenderers
{
    public interface IRBRenderer
    {
        int Render (IRBDataElement element);
    }
}
