using System;
using System.Runtime.InteropServices;

namespace RedBudWPF.Utility
{
    /// <summary>
    /// Native calls: the framework library (LoadLibrary/GetProcAddress/FreeLibrary through NativeLibrary)
    /// and the window's system menu (user32).
    /// </summary>
    static class NativeDllUtil
    {
        #region Framework library

        /// <summary>Loads the library from the program's folder or the system path; IntPtr.Zero when it is not there.</summary>
        public static IntPtr LoadDll(string sDllName)
        {
            IntPtr hModule;
            // The bool result is ignored because IntPtr.Zero already marks a failed load. With a
            // null search path, the runtime's default search for this assembly is used.
            NativeLibrary.TryLoad(sDllName, typeof(NativeDllUtil).Assembly, null, out hModule);
            return hModule;
        }

        /// <summary>The export as a delegate of type T; null when the module or the export is missing.</summary>
        public static T GetFunctionPointer<T>(IntPtr hModule, string sExportName) where T : Delegate
        {
            IntPtr pFunction;
            if (hModule == IntPtr.Zero || !NativeLibrary.TryGetExport(hModule, sExportName, out pFunction))
            {
                return null;
            }
            // T must match the export's native signature; a mismatch is not detected here.
            return Marshal.GetDelegateForFunctionPointer<T>(pFunction);
        }

        public static void UnloadDll(IntPtr hModule)
        {
            if (hModule != IntPtr.Zero)
            {
                // Call this once for each handle from LoadDll; IntPtr.Zero is ignored.
                NativeLibrary.Free(hModule);
            }
        }

        #endregion

        #region System menu

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool InsertMenuW(IntPtr hMenu, uint uPosition, uint uFlags, UIntPtr uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool ModifyMenuW(IntPtr hMenu, uint uPosition, uint uFlags, UIntPtr uIDNewItem, string lpNewItem);

        public static IntPtr GetWindowSystemMenu(IntPtr hWnd, bool bRevert)
        {
            // With bRevert true, Win32 resets the system menu to the default and returns
            // IntPtr.Zero. With false, it returns the menu handle for editing.
            return GetSystemMenu(hWnd, bRevert);
        }

        public static bool InsertMenuItem(IntPtr hMenu, int iPosition, uint uFlags, uint uID, string sText)
        {
            // The unchecked cast turns -1 into 0xFFFFFFFF. With MF_BYPOSITION, Win32 treats that
            // as the end of the menu.
            return InsertMenuW(hMenu, (uint)iPosition, uFlags, (UIntPtr)uID, sText);
        }

        public static bool ModifyMenuItem(IntPtr hMenu, int iPosition, uint uFlags, uint uID, string sText)
        {
            return ModifyMenuW(hMenu, (uint)iPosition, uFlags, (UIntPtr)uID, sText);
        }

        #endregion
    }
}
