/*
 * Region name strings kept as constants so callers share one spelling.
 */
namespace Infrastructure.Constants
{
    public class RegionNames
    {
        public const string MainRegion = "MainRegion";

        public const string BaseRegion = "BaseRegion";
    }
}
