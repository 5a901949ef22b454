/*
 * Data-contract types for user JSON. Userjson carries user fields plus a nested UserInfo under
 * status, and converts itself to and from a UTF-8 JSON string with DataContractJsonSerializer.
 * Only members marked DataMember take part, with the property names used as the JSON keys. Both
 * conversion methods swallow every exception, so callers get an empty string or a default object
 * rather than an error.
 */
using System.Runtime.Serialization;
using System.IO;
using System.Text;
using System.Runtime.Serialization.Json;

namespace SinaAPITool.Item
{
    [DataContract]
    public class Userjson
    {
        private UserInfo _status;
        private long _id;
        private string _screen_name;
        private string _name;
        private string _profile_image_url;
        private int _followers_count;
        private int _friends_count;
        private int _statuses_count;
        private string _avatar_large;
        /// <summary>
        /// The nested object is written and read under the key status, using the UserInfo contract.
        /// </summary>
        [DataMember]
        public UserInfo status
        {
            get { return _status; }
            set { _status = value; }
        }
        [DataMember]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        [DataMember]
        public string screen_name
        {
            get { return _screen_name; }
            set { _screen_name = value; }
        }
        [DataMember]
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        [DataMember]
        public string profile_image_url
        {
            get { return _profile_image_url; }
            set { _profile_image_url = value; }
        }
        [DataMember]
        public int followers_count
        {
            get { return _followers_count; }
            set { _followers_count = value; }
        }
        [DataMember]
        public int friends_count
        {
            get { return _friends_count; }
            set { _friends_count = value; }
        }
        [DataMember]
        public int statuses_count
        {
            get { return _statuses_count; }
            set { _statuses_count = value; }
        }
        [DataMember]
        public string avatar_large
        {
            get { return _avatar_large; }
            set { _avatar_large = value; }
        }

        /// <summary>
        /// Serializes this instance into a memory stream and decodes the bytes as UTF-8. Any
        /// failure returns an empty string, which callers cannot tell apart from other empty
        /// output.
        /// </summary>
        public string objectTtext()
        {
            try
            {
                MemoryStream stream1 = new MemoryStream();
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(Userjson));
                ser.WriteObject(stream1, this);
                // The bytes are copied out before the stream is closed.
                byte[] dataBytes = stream1.ToArray();
                stream1.Close();
                return Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);
            }
            catch { return ""; }
        }

        /// <summary>
        /// Starts from a fresh Userjson, so a null or malformed input returns an object whose
        /// members all hold defaults instead of throwing.
        /// </summary>
        public static Userjson textTobject(string str)
        {            
            Userjson jsoninfo = new Userjson();
            try
            {
                // A null str makes GetBytes throw, and that exception is swallowed by the empty
                // catch below.
                MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(str));
                DataContractJsonSerializer deseralizer = new DataContractJsonSerializer(jsoninfo.GetType());
                jsoninfo = deseralizer.ReadObject(ms) as Userjson;
                ms.Close();
            }
            catch
            { }            
            return jsoninfo;
        }
    }
    /// <summary>
    /// Contract for the nested status object, holding an id and a text value.
    /// </summary>
    [DataContract]
    public class UserInfo
    {
        private long _id;
        [DataMember]
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }
        private string _text;
        [DataMember]
        public string text
        {
            get { return _text; }
            set { _text = value; }
        }
    }
}
