namespace Ralvevel.SinaV2API.Entitys
{
    /// <summary>
    /// 缓存模式
    /// </summary>
    public enum ApiCacheMode
    {
        /// <summary>
        /// 会话缓存
        /// </summary>
        Session = 0,
        /// <summary>
        /// 客户端缓存
        /// </summary>
        Cookies = 1,
        /// <summary>
        /// 应用程序缓存
        /// </summary>
        Cache = 2
    }
}
