/*
 * Creates a ResourceCache for the Bootstrap type on the first read of Cache, keeps it in a static
 * field, and returns that stored instance on later reads.
 */
namespace Cyotek.WebCopy.Client
{
    internal static class ResourceCacheHolder
    {
        #region Fields

        private static ResourceCache _cache;

        #endregion

        #region Properties

        public static ResourceCache Cache
        {
            get
            {
                ResourceCache cache;

                cache = _cache;

                if (cache == null)
                {
                    cache = new ResourceCache(typeof(Bootstrap));
                    _cache = cache;
                }

                return cache;
            }
        }

        #endregion
    }
}
