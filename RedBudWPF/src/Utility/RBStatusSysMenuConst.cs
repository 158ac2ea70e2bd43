namespace RedBudWPF.Utility
{
    /*
     *  The items the status window adds to its system menu: Win32 values,
     *  menu ids (below 0xF000, low four bits clear) and string table ids.
     */
    class RBStatusSysMenuConst
    {
        /// <summary>
        /// Windows uses the low four bits of the WM_SYSCOMMAND wParam itself, so mask it with
        /// 0xFFF0 before comparing it with these ids.
        /// </summary>
        public const int WM_SYSCOMMAND = 0x0112;

        public const uint MF_STRING = 0x0000;
        public const uint MF_BYPOSITION = 0x0400;
        public const uint MF_SEPARATOR = 0x0800;

        public const int SystemIdSettingsMenu = 0x1000;
        public const int SystemIdAboutMenu = 0x1010;
        public const int SystemIdExitMenu = 0x1020;

        public const string strIDSettingsMenuText = "idSettingsMenu";
        public const string strIDAboutMenuText = "idAboutMenu";
        public const string strIDExitMenuText = "idExitMenu";
    }
}
