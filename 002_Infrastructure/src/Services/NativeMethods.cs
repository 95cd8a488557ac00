using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Infrastructure.Services
{
    /// <summary>
    /// Thin wrappers over user32 and kernel32 calls plus a helper that edits a window's style bits.
    /// </summary>
    public static class NativeMethods
    {
        /// <summary>
        /// Successful execution.
        /// </summary>
        public const int ERROR_SUCCESS = 0;

        /// <summary>
        /// Passed as the function code to EscapeCommFunction; the value is handed to the system
        /// unchanged.
        /// </summary>
        public const uint CLRDTR = 6;

        /// <summary>
        /// Retrieves a handle to the system menu.
        /// </summary>
        /// <param name="window">Handle to the window.</param>
        /// <param name="revert">
        /// Specifies whether the menu System is created.
        /// <para>Specify FALSE(0) to create menu, TRUE(1), if not creating.</para>
        /// </param>
        /// <returns>
        /// <para>The return value is a handle to the menu associated with the window.
        /// The system menu is the menu that appears when the user right-clicks the title bar.</para>
        /// </returns>
        /// <remarks>
        /// If the <paramref name="revert"/> parameter is TRUE, GetSystemMenu returns a handle
        /// to the window's existing System menu, but resets it to the default state.
        /// </remarks>
        [DllImport("user32.dll")]
        public static extern IntPtr GetSystemMenu(IntPtr window, Int32 revert);

        /// <summary>
        /// Enables (enables, disables, or grays) the specified menu item.
        /// </summary>
        /// <param name="menu">A handle to the menu.</param>
        /// <param name="enableItem">
        /// The menu item that an application wants to enable, disable, or gray,
        /// as determined by the <paramref name="enable"/>.
        /// </param>
        /// <param name="enable">Specifies what constant indicates whether <paramref name="enableItem"/> is enabled.</param>
        /// <returns>
        /// The previous state of the menu item (that is, MF_DISABLED,MF_ENABLED, or MF_GRAYED)
        /// if the given menu item is valid, or 0xFFFFFFFF otherwise.
        /// </returns>
        /// <remarks>
        /// <para>
        /// EnableMenuItem specifies both the menu item as an offset (POSITION) and
        /// as a command ID (UIDCHECKITEM), depending on how the <paramref name="enable"/> parameter is set.
        /// </para>
        /// <para>
        /// * If uEnableItem is set to MF_BYCOMMAND, this function searches for a menu
        /// item that has a menu-item ID that matches the value in uIDEnableItem.
        /// If <paramref name="enableItem"/> identifies a pop-up menu, the menu-item ID is
        /// assumed to be the identifier of the first item in the pop-up menu.
        /// </para>
        /// <para>
        /// * If uEnableItem is set to MF_BYPOSITION, EnableMenuItem uses uIDEnableItem
        /// as a zero based offset to identify the command to change.
        /// </para>
        /// </remarks>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int EnableMenuItem(
            IntPtr menu,
            Int32 enableItem,
            Int32 enable);

        /// <summary>
        /// Retrieves information about the specified window.
        /// The function also retrieves the value at a specified offset into the extra window memory.
        /// </summary>
        /// <param name="window">Handle to the window.</param>
        /// <param name="index">
        /// Specifies the zero-based offset to the value to be retrieved.
        /// Valid values are in the range – 20 to the number of bytes of extra window memory, minus four;
        /// for example, if you specified 12 or more bytes of extra memory, a value of 8 would be an index
        /// to the third 32-bit integer.
        /// </param>
        [DllImport("user32.dll")]
        public static extern Int32 GetWindowLong(IntPtr window, Int32 index);

        /// <summary>
        /// Changes an attribute of the specified window.
        /// The function also sets a value at the specified offset in the extra window memory.
        /// </summary>
        /// <param name="window">Handle to the window.</param>
        /// <param name="index">
        /// Specifies the zero-based offset to the value to be set.
        /// Valid values are in the range – 20 to the number of bytes of extra window memory, minus four;
        /// for example, if you specified 12 or more bytes of extra memory, a value of 8 would be an index
        /// to the third 32-bit integer.
        /// </param>
        /// <param name="newValue">Specifies the replacement value.</param>
        [DllImport("user32.dll")]
        public static extern Int32 SetWindowLong(IntPtr window, Int32 index, Int32 newValue);

        /// <summary>
        /// Returns false when the system call fails; callers must check it themselves.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetCommMask(IntPtr hFile, uint dwEvtMask);

        [DllImport("kernel32.dll")]
        public static extern bool EscapeCommFunction(IntPtr hFile, uint dwFunc);

        /// <summary>
        /// Returns true only when the style actually changed, so a call that neither adds nor
        /// removes a bit skips the write.
        /// </summary>
        public static bool ModifyStyle(IntPtr handle, Int32 remove, Int32 add)
        {
            Int32 currentStyle = NativeMethods.GetWindowLong(handle, NativeConstants.GWL_STYLE);
            // Removal happens before addition, so a bit present in both remove and add ends up
            // set. Example: current 0b1010, remove 0b0010, add 0b0010 gives 0b1010 and returns
            // false.
            Int32 newStyle = (currentStyle & ~remove) | add;

            // Skipping the write when nothing changes avoids a needless SetWindowLong call on the
            // window.
            if (currentStyle == newStyle) { return false; }

            NativeMethods.SetWindowLong(handle, NativeConstants.GWL_STYLE, newStyle);

            return true;
        }
    }

    /// <summary>
    /// Constants passed to the user32 calls in <see cref="NativeMethods"/>.
    /// </summary>
    public static class NativeConstants
    {
        /// <summary>
        /// Index of the window style for GetWindowLong and SetWindowLong.
        /// </summary>
        public const int GWL_STYLE = -16;
    }
}
