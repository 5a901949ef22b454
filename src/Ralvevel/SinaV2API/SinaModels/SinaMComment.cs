/*
 * Serializable data holder for one comment. Each value sits in a private backing field behind a
 * public property with a plain getter and setter, so nothing is validated or computed. Members
 * never set keep their type defaults: 0 for the ids, null for the strings, false for the flags and
 * DateTime.MinValue for created_at.
 */
using System;
using Ralvevel.SinaV2API.Helpers;

namespace Ralvevel.SinaV2API.SinaModels
{
    [System.Serializable]
    public class SinaMComment
    {
        public SinaMComment()
        { }

        private long _id;
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _text;
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        private string _source;
        public string source
        {
            get { return _source; }
            set { _source = value; }
        }

        private bool _favorited;
        public bool favorited
        {
            get { return _favorited; }
            set { _favorited = value; }
        }

        private bool _truncated;
        public bool truncated
        {
            get { return _truncated; }
            set { _truncated = value; }
        }

        /// <summary>
        /// The value is stored exactly as given, with no time zone conversion, so it keeps whatever
        /// DateTimeKind the caller supplied.
        /// </summary>
        private DateTime _created_at;
        public DateTime created_at
        {
            get { return _created_at; }
            set { _created_at = value; }
        }

        private long _user_id;
        public long user_id
        {
            get { return _user_id; }
            set { _user_id = value; }
        }


        private long _status_id;
        public long status_id
        {
            get { return _status_id; }
            set { _status_id = value; }
        }

        /// <summary>
        /// Stays 0 unless set, so code reading it cannot tell an unset value from a stored 0.
        /// </summary>
        private long _reply_comment_id;
        public long reply_comment_id
        {
            get { return _reply_comment_id; }
            set { _reply_comment_id = value; }
        }

    }
}
