using System;
using System.Collections.Generic;

namespace Ralvevel.SinaV2API.SinaModels
{
    /// <summary>
    /// Binary serialization of this type also requires SinaMUser to be serializable, because the
    /// users list is one of its fields.
    /// </summary>
    [Serializable]
    public class SinaMUserList
    {

        /// <summary>
        /// Stays null until a caller assigns a list.
        /// </summary>
        private List<SinaMUser> _users;
        /// <summary>
        /// 的用户列表
        /// </summary>
        public List<SinaMUser> users
        {
            get { return _users; }
            set { _users = value; }
        }

        private int _next_cursor;
        /// <summary>
        /// 下一页的起始游标
        /// </summary>
        public int next_cursor
        {
            get { return _next_cursor; }
            set { _next_cursor = value; }
        }

        private int _previous_cursor;
        /// <summary>
        /// 前一页的起始游标
        /// </summary>
        public int previous_cursor
        {
            get { return _previous_cursor; }
            set { _previous_cursor = value; }
        }

        private int _total_number;

        /// <summary>
        /// 用户列表所属总数，为旧版接口的兼容字段，表示满足查询条件的数目，遵循5000阶段原则
        /// </summary>
        public int total_number
        {
            get { return _total_number; }
            set { _total_number = value; }
        }
    }
}
