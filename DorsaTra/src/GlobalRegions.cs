/*
 * Added (missing): the shell's region names as the program's code names them; each is the shared
 * navigation name of the same region.
 */
using DorsaTra.Shared.Navigation;

namespace DorsaTra
{
    public static class GlobalRegions
    {
        public const string ContentRegion = RegionNames.CONTENT_REGION;
    }
}
