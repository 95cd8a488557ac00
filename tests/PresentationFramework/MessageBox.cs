// Test-only stand-in for WPF's MessageBox (assembly PresentationFramework): it only lets the
// net48 code load under the tests on Linux, where WPF does not run. It holds the one overload
// the code calls and the members it names.
namespace System.Windows
{
    /// <summary>The buttons of a message box.</summary>
    public enum MessageBoxButton
    {
        OK = 0,
    }

    /// <summary>The icon of a message box.</summary>
    public enum MessageBoxImage
    {
        Error = 16,
    }

    /// <summary>The button a message box was closed with.</summary>
    public enum MessageBoxResult
    {
    }

    /// <summary>
    /// Nobody can answer a message box under the tests, so showing one fails the calling test
    /// with its text.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            throw new InvalidOperationException(caption + ": " + messageBoxText);
        }
    }
}
