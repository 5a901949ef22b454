using System;

using Ralvevel.SinaV2API;
using Ralvevel.SinaV2API.Entitys;
using Ralvevel.SinaV2API.SinaServices;
using Ralvevel.SinaV2API.Helpers;

namespace Ralvevel.SinaV2API
{
    /// <summary>
    /// Sina基类
    /// </summary>
    public static class SinaBase
    {
        /// <summary>
        /// Sina基材实例化
        /// </summary>
        /// <returns>oAuthSina信息实例</returns>
        public static oAuthSina oAuth()
        {
            // Each call builds a new instance, so changes a caller makes to it do not reach other
            // callers.
            oAuthSina oauth = new oAuthSina();
            oauth.ClientId = "YOUR_CLIENT_ID";
            oauth.ClientSecret = "YOUR_CLIENT_SECRET";
            oauth.RedirectUri = "http://apps.weibo.com/sampleapp";
            return oauth;
        }

        /// <summary>
        /// Defaults used until Init is called. UpdateCache applies both values, and ClearCache
        /// applies only the mode.
        /// </summary>
        private static ApiCacheMode CacheMode = ApiCacheMode.Session;
        private static int CacheTimeout = 1440;

        /// <summary>
        /// 验证
        /// </summary>
        public static bool HasCache
        {
            get
            {
                try
                {
                    // The check only asks whether a non-empty token is present, so any failure is
                    // logged and reported as no cache.
                    var sc = new SinaCache(SinaApp.Application.AppName, CacheMode, 1440);
                    return !string.IsNullOrEmpty(sc.AccessToken);
                }
                catch (Exception ex)
                {
                    ApiLogHelper.Append(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// 更新访问凭证
        /// </summary>
        public static void UpdateCache(string accessToken)
        {
            try
            {
                // Failures are logged and swallowed, so the caller cannot tell whether the token
                // was stored.
                var sc = new SinaCache(SinaApp.Application.AppName, CacheMode, CacheTimeout);
                sc.AccessToken = accessToken;
            }
            catch (Exception ex)
            {
                ApiLogHelper.Append(ex);
            }
        }

        /// <summary>
        /// 清除访问凭证
        /// </summary>
        public static void ClearCache()
        {
            // Unlike the other cache calls, exceptions here are not caught and reach the caller.
            var sc = new SinaCache(SinaApp.Application.AppName, CacheMode, 0);
            sc.AccessToken = null;
        }

        /// <summary>
        /// 更新缓存信息
        /// </summary>
        public static void Init(ApiCacheMode cacheMode, int cacheTimeout)
        {
            // Only cache objects created after this call use the new mode and timeout.
            CacheMode = cacheMode;
            CacheTimeout = cacheTimeout;
        }
    }
}
