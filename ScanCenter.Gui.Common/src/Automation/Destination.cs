/*
 * Plain settable pair of an Automation string and an EnableButton flag, which start as null and
 * false.
 */
namespace Calterel.Gui.Common.Automation
{
    public class Destination
    {
        public string Automation { get; set; }

        public bool EnableButton { get; set; }
    }
}
