/*
 * Reports whether a reference ID and account code pair was already seen within the last two
 * minutes, keeping the record in the process-wide MemoryCache.Default so every instance shares it.
 */
using System;
using System.Web;
using System.Web.Http;
using System.Web.Http.Filters;
using System.Runtime.Caching;

namespace Britevan.Center.RestApi.Handlers
{
    public class DuplicateRequestFilter
    {
        private readonly MemoryCache _cache = MemoryCache.Default;
        private readonly TimeSpan _cacheDuration = TimeSpan.FromMinutes(2);

        public bool IsDuplicateRequest(string referenceId, string cariKodu)
        {
            var cacheKey = referenceId + "_" + cariKodu;
            var cacheItem = new CacheItem(cacheKey, true); // true olarak işaretliyoruz
            // Add never replaces an existing entry, so the expiry counts from the first call and
            // repeats inside the window do not extend it.
            var policy = new CacheItemPolicy { AbsoluteExpiration = DateTimeOffset.UtcNow.Add(_cacheDuration) };

            // Eğer cache'e ekleyemezsek, bu talep duplicate demektir
            return !_cache.Add(cacheItem, policy);
        }
    }

}
