/*
 * Wraps Json.NET deserialization so that text which fails to parse yields a value for the caller
 * rather than an exception.
 */
using System;
using Newtonsoft.Json;

namespace Ralvevel.SinaV2API.Helpers
{
    public static class HttpUtil
    {
        /// <summary>
        /// 解析JSON，不能解析时返回default(T)
        /// </summary>
        public static T ParseJson<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception)
            {
                // Reached on any exception; for a class type T this is null, which LibraryTests
                // checks with non-JSON text.
                return default(T);
            }
        }
    }
}
