/*
 * Gateway for named invocation with loose arguments, flag lookup and passing a Win32 handle by
 * type.
 */
namespace Calterel.Gui.Common
{
    public interface IController
    {
        object Invoke(string name, params object[] args);
        bool GetFlag(string flagid);
        void SetWin32Handle(string type, uint handle);
    }
}
