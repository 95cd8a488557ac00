namespace Infrastructure.Services
{
    /// <summary>
    /// Error logging levels from None up to Level5.
    /// </summary>
    public enum MelvadexErrorLoggingLevel
    {
        None = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
        Level5 = 5
    }
}
