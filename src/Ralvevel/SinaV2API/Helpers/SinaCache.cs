/*
 * Keeps one access token under the app's name in the place its mode picks: the ASP.NET session, a
 * request and response cookie pair, or HttpRuntime.Cache, which also takes any mode value other
 * than Session and Cookies. The AccessToken property switches on the mode on every get and set, so
 * the session and cookie branches need HttpContext.Current with a session or a request and
 * response; only the cache branch works without one.
 */
using System;
using System.Web;
using System.Web.Caching;
using Ralvevel.SinaV2API.Entitys;

namespace Ralvevel.SinaV2API.Helpers
{
    /// <summary>
    /// 访问凭证缓存，按ApiCacheMode放在会话、Cookies或应用程序缓存中
    /// </summary>
    public class SinaCache
    {
        private string _name;
        private ApiCacheMode _mode;
        /// <summary>
        /// Minutes to keep a written token; the session branch ignores it.
        /// </summary>
        private int _timeout;

        public SinaCache(string appName, ApiCacheMode cacheMode, int cacheTimeout)
        {
            _name = appName;
            _mode = cacheMode;
            _timeout = cacheTimeout;
        }

        /// <summary>
        /// 访问凭证，设为null时移除
        /// </summary>
        public string AccessToken
        {
            get
            {
                switch (_mode)
                {
                    case ApiCacheMode.Session:
                        return HttpContext.Current.Session[_name] as string;
                    case ApiCacheMode.Cookies:
                        HttpCookie cookie = HttpContext.Current.Request.Cookies[_name];
                        return cookie == null ? null : cookie.Value;
                    default:
                        return HttpRuntime.Cache[_name] as string;
                }
            }
            set
            {
                switch (_mode)
                {
                    case ApiCacheMode.Session:
                        if (value == null)
                            HttpContext.Current.Session.Remove(_name);
                        else
                            HttpContext.Current.Session[_name] = value;
                        break;
                    case ApiCacheMode.Cookies:
                        HttpCookie cookie = new HttpCookie(_name, value);
                        // A null token is sent as a cookie dated a day back, which tells the
                        // browser to drop it; otherwise a timeout of 30 expires the cookie 30
                        // minutes after this write.
                        cookie.Expires = value == null ? DateTime.Now.AddDays(-1) : DateTime.Now.AddMinutes(_timeout);
                        HttpContext.Current.Response.Cookies.Set(cookie);
                        break;
                    default:
                        if (value == null)
                            HttpRuntime.Cache.Remove(_name);
                        else
                            HttpRuntime.Cache.Insert(_name, value, null, DateTime.Now.AddMinutes(_timeout), Cache.NoSlidingExpiration);
                        break;
                }
            }
        }
    }
}
