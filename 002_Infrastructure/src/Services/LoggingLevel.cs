namespace Infrastructure.Services
{
    /// <summary>
    /// Logging levels compared with the LoggingLevel setting: a message is written when the
    /// setting is above the level below its own, and start/end traces need a setting above
    /// Information.
    /// </summary>
    public enum LoggingLevel
    {
        None = 0,
        Error = 1,
        Warning = 2,
        Information = 3
    }
}
