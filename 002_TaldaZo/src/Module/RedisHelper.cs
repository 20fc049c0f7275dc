using StackExchange.Redis;
using TaldaZo.Util;
using System;

namespace TaldaZo.Module
{
    /// <summary>
    /// Redis 缓存：地址为 config.ini 的 redisHost，未设置时为本机
    /// </summary>
    public class RedisHelper
    {
        private static readonly Lazy<ConnectionMultiplexer> redis = new Lazy<ConnectionMultiplexer>(() => ConnectionMultiplexer.Connect(ClientUtil.redisHost));

        public static string GetKeyValue(string key)
        {
            return redis.Value.GetDatabase().StringGet(key);
        }

        public static void AddKeyValue(string key, string value, int seconds)
        {
            redis.Value.GetDatabase().StringSet(key, value, TimeSpan.FromSeconds(seconds));
        }
    }
}
