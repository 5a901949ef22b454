using System;
using System.Collections.Generic;
using System.Web;

namespace Ralvevel.SinaV2API.SinaModels
{
    /// <summary>
    /// 统一返回结果集
    /// </summary>
    [Serializable]
    public class SinaMStatusList
    {
        /// <summary>
        /// Parameterless constructor for serializers. statuses stays null until it is assigned.
        /// </summary>
        public SinaMStatusList() { }
        /// <summary>
        /// 微博内容流
        /// </summary>
        public List<SinaMStatus> statuses { get; set; }
        /// <summary>
        /// 最前面一条微博的id，如果没有返回0
        /// </summary>
        public long next_cursor { get; set; }
        /// <summary>
        /// 最后一条微博的id,如果没有返回0
        /// </summary>
        public long previous_cursor { get; set; }
        /// <summary>
        /// 微博的总条数
        /// </summary>
        public int total_number { get; set; }
    }
}
