/*
 * Names the settings dialog buttons as ints, from SettingAbout 0 through SettingsCancel 3.
 */
namespace RedBudWPF.RedBudUI
{
    public enum SettingsButtonTag : int 
    {
        SettingAbout,
        SettingsOK,
        SettingsApply,
        SettingsCancel
    };
}
