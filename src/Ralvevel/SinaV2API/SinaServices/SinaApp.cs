/*
 * Keeps one process-wide application entry in a static field that all callers share. RegisterKey
 * must run before Application is read: it loads the entry by configuration key name through
 * SinaConfig.GetAppKey and stores it. Failures on either path are passed to ApiLogHelper.Append
 * and then thrown again.
 */
using System;
using System.Linq;
using Ralvevel.SinaV2API.Entitys;
using Ralvevel.SinaV2API.Helpers;

namespace Ralvevel.SinaV2API.SinaServices
{
    public static class SinaApp
    {
        private static AppEntity _application = null;
        public static AppEntity Application
        {
            set { _application = value; }
            get
            {
                try
                {
                    // Reading before registration raises an ArgumentException telling the caller
                    // to use RegisterKey. The catch below logs it and throws it on.
                    if (_application == null)
                    {
                        throw new ArgumentException("AppKey还没有注册。请使用RegisterKey方法进行注册");
                    }
                    return _application;
                }
                catch (Exception err)
                {
                    ApiLogHelper.Append(err);
                    throw err;
                }
            }
        }

        /// <summary>
        /// 注册key
        /// </summary>
        /// <param name="configAppKeyName"></param>
        public static void RegisterKey(string configAppKeyName)
        {
            try
            {
                Application = SinaConfig.GetAppKey(configAppKeyName);
            }
            catch (Exception err)
            {
                ApiLogHelper.Append(err);
                throw err;
            }
        }


    }
}
