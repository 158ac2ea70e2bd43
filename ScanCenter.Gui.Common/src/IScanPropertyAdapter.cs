/*
 * Declares one callback that takes a control and a dictionary of string key-value pairs.
 */
namespace Calterel.Gui.Common
{
    using System.Collections.Generic;

    public interface IScanPropertyAdapter
    {
        bool OnControlValueChange(IScanPropertyControl ctrl,Dictionary< string, string > values );
    }
}
