namespace Infrastructure.Services
{
    /// <summary>
    /// Logging levels compared with the LoggingLevel setting: errors are written when it is above
    /// None, warnings above Error, information above Warning, start/end traces above Information.
    /// </summary>
    public enum LoggingLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Information = 3
    }
}
