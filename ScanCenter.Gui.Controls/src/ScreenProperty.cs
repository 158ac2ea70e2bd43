/*
 * Splits a "Screen.property" id and keeps a control's registration with the property manager in
 * step with the screen part.
 */
using Calterel.Gui.Common;
using Calterel.Gui.Common.Property;

namespace Calterel.Gui.Controls
{
    /// <summary>
    /// Registration of a property control from its "Screen.property" id (as SytatiaButton.ScreenPropertyId does).
    /// </summary>
    internal static class ScreenProperty
    {
        public static void Register(IScanPropertyControl ctrl, string screenPropertyId, ref string screenId, ref string propertyId)
        {
            string oldScreenId = screenId;
            string[] ids = screenPropertyId.Split(new char[] { '.' });
            // Ids without exactly one dot change nothing, e.g. "Scan" or "A.B.C" leave both ids
            // and the registration as they were.
            if (ids.Length == 2)
            {
                screenId = ids[0];
                propertyId = ids[1];
                // Re-registration happens only when the screen part changes, so going from
                // "Main.a" to "Main.b" updates propertyId alone.
                if (!oldScreenId.Equals(screenId))
                {
                    if (oldScreenId.Length > 0)
                    {
                        SytatiaPropertyManager.Instance.UnregisterProperyControl(oldScreenId, ctrl);
                    }
                    SytatiaPropertyManager.Instance.RegisterPropertyControl(screenId, ctrl);
                }
            }
        }
    }
}
