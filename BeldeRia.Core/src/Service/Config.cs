/*
 * Caches the lb_config record under one fixed key: Get loads it through the provider only on a
 * cache miss, and Update writes through the provider and then evicts the entry.
 */
namespace BeldeRia.Core.Service {
    public static class Config {
        private static readonly string cacheName = "belderia_servicecache_config";

        public static Entities.lb_config Get(Data.IDbProvider provider) {

            Entities.lb_config _config = Cache.ObjectCache.Get<Entities.lb_config>(cacheName);
            if (_config == null) {
                _config = Data.ProviderManager.Factory.Config.Get(provider);
                Cache.ObjectCache.Insert(cacheName, _config);
            }
            return _config;
        }
        public static void Update(Data.IDbProvider provider, Entities.lb_config config) {
            Data.ProviderManager.Factory.Config.Update(provider, config);
            // Evicting after the write makes the next Get reload fresh data.
            Remove();
        }

        public static void Remove() {
            Cache.ObjectCache.Remove(cacheName);
        }
    }
}
