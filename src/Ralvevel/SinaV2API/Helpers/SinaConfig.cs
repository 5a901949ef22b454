/*
 * Turns a named appSettings entry into an AppEntity whose name is the setting's own name, and
 * supplies the API base address with a built-in default.
 */
using System;
using System.Configuration;
using Ralvevel.SinaV2API.Entitys;

namespace Ralvevel.SinaV2API.Helpers
{
    /// <summary>
    /// 读取调用方配置文件(appSettings)
    /// </summary>
    public static class SinaConfig
    {
        public static AppEntity GetAppKey(string configAppKeyName)
        {
            string key = ConfigurationManager.AppSettings[configAppKeyName];
            // An empty value fails the same way as an absent one.
            if (string.IsNullOrEmpty(key))
            {
                throw new ConfigurationErrorsException("配置文件appSettings中没有" + configAppKeyName);
            }
            AppEntity app = new AppEntity();
            app.AppName = configAppKeyName;
            app.AppKey = key;
            return app;
        }

        /// <summary>
        /// API地址，appSettings的SinaApiUrl，默认为新浪API
        /// </summary>
        public static string ApiUrl
        {
            // The base ends in a slash since SinaApiService appends relative paths to it directly.
            get { return ConfigurationManager.AppSettings["SinaApiUrl"] ?? "https://api.weibo.com/2/"; }
        }
    }
}
