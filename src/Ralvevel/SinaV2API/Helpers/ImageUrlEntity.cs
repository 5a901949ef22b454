namespace Ralvevel.SinaV2API.Helpers
{
    /// <summary>
    /// 图片类型
    /// </summary>
    public enum ImageUrlEntity
    {
        /// <summary>
        /// 小图
        /// </summary>
        small = 30,
        /// <summary>
        /// 中图
        /// </summary>
        middle = 50,
        /// <summary>
        /// 大图
        /// </summary>
        big = 180
    }
}
