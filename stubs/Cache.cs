// Stand-in for the framework's GALREVAN.Framework.Cache: a cache service over IMemoryCache.
using Microsoft.Extensions.Caching.Memory;

namespace GALREVAN.Framework.Cache
{
    public interface ICacheService
    {
        Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory);

        void Remove(string key);
    }

    public class MemoryCacheService : ICacheService
    {
        private readonly IMemoryCache _memoryCache;

        public MemoryCacheService(IMemoryCache memoryCache)
        {
            _memoryCache = memoryCache;
        }

        public Task<T> GetOrCreate<T>(string key, Func<Task<T>> factory)
        {
            return _memoryCache.GetOrCreateAsync(key, _ => factory());
        }

        public void Remove(string key)
        {
            _memoryCache.Remove(key);
        }
    }
}
