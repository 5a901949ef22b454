namespace Ralvevel.SinaV2API.Entitys
{
    /// <summary>
    /// 应用Key信息
    /// </summary>
    public class AppEntity
    {
        /// <summary>
        /// 配置中的名称，也是缓存的名称
        /// </summary>
        public string AppName { get; set; }
        public string AppKey { get; set; }
    }
}
