/*
 * Defines DataContract types for Sina JSON replies: a status list whose entries each carry a
 * nested user, and an access-token reply. The list type and the token type each get helpers that
 * write an instance as UTF-8 JSON text and parse text back into an instance. Only members marked
 * DataMember are read or written, and DataContractJsonSerializer ignores any other keys in a
 * reply. Both parse helpers start from a freshly constructed object and return that object
 * unchanged when parsing fails, so callers never see a parse exception.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.IO;

namespace SinaAPITool.Item
{
    /// <summary>
    /// No DataMember gives a Name, so the JSON keys must match the property names exactly, such as
    /// "statuses" and "total_number".
    /// </summary>
    [DataContract]
    class StatusListJson
    {
        [DataMember]
        public List<statuses> statuses { get; set; }
        [DataMember]
        public int total_number { get; set; }
        public StatusListJson()
        {
            // This runs only for `new StatusListJson()`. DataContractJsonSerializer skips constructors, so
            // a reply without "statuses" leaves the list null.
            this.statuses = new List<statuses>();
        }

        /// <summary>
        /// json对象转换为文本（用于解析）
        /// </summary>
        /// <returns></returns>
        public string objectTtext()
        {
            // Serializes with the same contract that textTobject reads, so its output can be
            // parsed back; any serialization error yields an empty string instead.
            try
            {
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(StatusListJson));//产生json串
                ds.WriteObject(stream, this);
                byte[] dataBytes = stream.ToArray();
                stream.Close();
                // WriteObject writes UTF-8 to the stream, so decoding the bytes as UTF-8 gives
                // back the JSON text.
                return Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);

            }
            catch
            {
            }
            return "";
        }

        /// <summary>
        /// 解析json
        /// </summary>
        /// <param name="str">文本串</param>
        /// <returns>json对象</returns>
        public static StatusListJson textTobject(string str)
        {
            // A failed parse, whether from null text, malformed JSON or a value of the wrong type,
            // returns this object with an empty statuses list and total_number 0.
            StatusListJson obj = new StatusListJson();
            try
            {
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(str));
                DataContractJsonSerializer deseralizer = new DataContractJsonSerializer(obj.GetType());
                // On success the fallback is replaced. JSON text that is just null makes obj null.
                obj = deseralizer.ReadObject(stream) as StatusListJson;
                stream.Close();
            }
            catch
            {
            }
            return obj;
        }

    }

    /// <summary>
    /// Each status keeps only its id, its text and its nested user. A status whose "user" key is
    /// absent ends up with user set to null.
    /// </summary>
    [DataContract]
    class statuses
    {
        [DataMember]
        public long id { get; set; }

        [DataMember]
        public string text { get; set; }

        [DataMember]
        public WBuser user { get; set; }
    }

    /// <summary>
    /// friends_count and statuses_count are int, so a count beyond the int range makes the whole
    /// parse fail, and textTobject returns its fallback.
    /// </summary>
    [DataContract]
    class WBuser
    {
        [DataMember]
        public long id { get; set; }

        [DataMember]
        public string screen_name { get; set; }

        [DataMember]
        public int friends_count { get; set; }

        [DataMember]
        public int statuses_count { get; set; }

        [DataMember]
        public string location { get; set; }

    }

    [DataContract]
    class AcckeyJson
    {
        [DataMember]
        public string access_token { get; set; }
        [DataMember]
        public string expires_in { get; set; }
        [DataMember]
        public string refresh_token { get; set; }
        [DataMember]
        public string uid { get; set; }

        /// <summary>
        /// json对象转换为文本（用于解析）
        /// </summary>
        /// <returns></returns>
        public string objectTtext()
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                DataContractJsonSerializer ds = new DataContractJsonSerializer(typeof(AcckeyJson));//产生json串
                ds.WriteObject(stream, this);
                byte[] dataBytes = stream.ToArray();
                stream.Close();
                return Encoding.UTF8.GetString(dataBytes, 0, dataBytes.Length);

            }
            catch
            {
            }
            return "";
        }
        /// <summary>
        /// When parsing fails, this returns a new AcckeyJson with every member null. Callers should
        /// therefore check access_token, not the returned object, for null.
        /// </summary>
        public static AcckeyJson textTobject(string str)
        {
            AcckeyJson obj = new AcckeyJson();
            try
            {
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(str));
                DataContractJsonSerializer deseralizer = new DataContractJsonSerializer(obj.GetType());
                obj = deseralizer.ReadObject(stream) as AcckeyJson;
                stream.Close();
            }
            catch
            {
            }
            return obj;
        }

    }

}
