using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Shell;

namespace Calterel.App {

    /// <summary>
    /// Win32 services of the host window: system menu items and their WM_SYSCOMMAND hook,
    /// bringing the window to the front, the screen position of its client area.
    /// </summary>
    public static class Win32Helper {

        private const int WM_SYSCOMMAND = 0x0112;
        private const uint MF_BYPOSITION = 0x400;
        private const uint MF_STRING = 0x0;
        private const uint MF_SEPARATOR = 0x800;

        // Windows whose system menu was changed (restored by ClearMenus)
        private static List<IntPtr> changedMenus_ = new List<IntPtr>();

        [DllImport("user32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool InsertMenuW(IntPtr hMenu, uint uPosition, uint uFlags, UIntPtr uIDNewItem, string lpNewItem);

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Calls handler(window, menu id) for every WM_SYSCOMMAND of the window; handled when it returns true.
        /// </summary>
        public static void AddWin32Handler(Window window, Func<Window, int, bool> handler) {
            // The window must already have its handle, so call this once it is loaded; before that
            // FromHwnd finds no source.
            HwndSource source = HwndSource.FromHwnd(new WindowInteropHelper(window).Handle);
            source.AddHook(delegate(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
                if (msg == WM_SYSCOMMAND) {
                    // The low word of wParam carries the item id given to InsertMenuW, for example
                    // 1000 for About.
                    handled = handler(window, (int)(wParam.ToInt64() & 0xFFFF));
                }
                // When the handler answers false, the system command (move, size, close) still
                // goes on to default handling.
                return IntPtr.Zero;
            });
        }

        /// <summary>
        /// Inserts a separator or an item into the window's system menu; an item with a command line
        /// also becomes a task of the taskbar jump list (starting the program with that command).
        /// </summary>
        public static void InsertSystemMenu(Window window, bool isSeparator, int position, int id,
            string command, string textWithAccelerator, string text) {
            IntPtr hwnd = new WindowInteropHelper(window).Handle;
            IntPtr menu = GetSystemMenu(hwnd, false);
            // MF_BYPOSITION makes position a zero-based index into the current menu. A separator
            // takes no text.
            InsertMenuW(menu, (uint)position, MF_BYPOSITION | (isSeparator ? MF_SEPARATOR : MF_STRING),
                new UIntPtr((uint)id), isSeparator ? null : textWithAccelerator);
            // Each window is recorded once, so ClearMenus reverts it once.
            if (!changedMenus_.Contains(hwnd)) {
                changedMenus_.Add(hwnd);
            }
            // For an item, command must not be null; an empty command adds no jump task.
            if (!isSeparator && command.Length > 0) {
                JumpList jumpList = JumpList.GetJumpList(Application.Current);
                if (jumpList == null) {
                    jumpList = new JumpList();
                    JumpList.SetJumpList(Application.Current, jumpList);
                }
                // A task with the same arguments already present is kept, so a second host window
                // adds no duplicate; the menu item itself is inserted anyway.
                foreach (JumpItem item in jumpList.JumpItems) {
                    JumpTask existing = item as JumpTask;
                    if (existing != null && existing.Arguments == command) {
                        return;
                    }
                }
                JumpTask task = new JumpTask();
                task.Title = text;
                task.Arguments = command;
                // The task starts this same executable with command as its arguments.
                task.ApplicationPath = Environment.ProcessPath;
                jumpList.JumpItems.Add(task);
                // Changes reach the taskbar only after Apply.
                jumpList.Apply();
            }
        }

        /// <summary>
        /// Restores the system menus changed by InsertSystemMenu.
        /// </summary>
        public static void ClearMenus() {
            foreach (IntPtr hwnd in changedMenus_) {
                // bRevert true drops the changed copy and restores the default system menu.
                GetSystemMenu(hwnd, true);
            }
            changedMenus_.Clear();
        }

        /// <summary>
        /// Restores the window when minimized and brings it to the front.
        /// </summary>
        public static void SC_ShowWindow(Window window) {
            if (window.WindowState == WindowState.Minimized) {
                window.WindowState = WindowState.Normal;
            }
            window.Activate();
            SetForegroundWindow(new WindowInteropHelper(window).Handle);
        }

        /// <summary>
        /// Screen position (device-independent units) of the window's client area.
        /// </summary>
        public static Point GetClientLeftTop(Window window) {
            Point leftTop = window.PointToScreen(new Point(0, 0));
            PresentationSource source = PresentationSource.FromVisual(window);
            if (source != null) {
                // PointToScreen gives device pixels, while Left and Top are device-independent. At
                // 150 % scaling, pixel (300, 150) becomes (200, 100).
                leftTop = source.CompositionTarget.TransformFromDevice.Transform(leftTop);
            }
            return leftTop;
        }

        /// <summary>
        /// Places a popup (a PopupContainer or MessageBox being shown) in the middle of its owner's client area.
        /// </summary>
        internal static void CenterOnClient(Window popup, Point clientLeftTop) {
            FrameworkElement client = popup.Owner != null ? popup.Owner.Content as FrameworkElement : null;
            if (client != null) {
                // Uses ActualWidth and ActualHeight, so call it after the popup has been laid out.
                // Example: client 580 wide at left 100, popup 300 wide gives Left = 100 + 140 =
                // 240. Without an owner the popup is not moved.
                popup.Left = clientLeftTop.X + (client.ActualWidth - popup.ActualWidth) / 2;
                popup.Top = clientLeftTop.Y + (client.ActualHeight - popup.ActualHeight) / 2;
            }
        }
    }
}
