using System.Windows;
using System;
using System.Windows.Threading;

namespace Infrastructure.Services
{
    /// <summary>
    /// public class ExtensionMethods
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// Refresh the uiElement.
        /// </summary>
        /// <param name="uiElement">uiElement</param>
        public static void Refresh(this UIElement uiElement)
        {
            // Running an empty delegate at Render priority blocks until pending rendering has been
            // done, so the element repaints during long work on the UI thread.
            uiElement.Dispatcher.Invoke(DispatcherPriority.Render, EmptyDelegate);
        }

        /// <summary>
        /// The EmptyDelegate
        /// </summary>
        private static Action EmptyDelegate = delegate() { };
    }
}
