/*
 * Holds one shared PropertyChangedCache, created with the class and exposed read-only.
 */
namespace GarsaLix.Integration
{
    public static class PropertyChangedHelper
    {
        public static PropertyChangedCache Cache { get { return _cache; } }

        private static PropertyChangedCache _cache = new PropertyChangedCache();
    }
}
