/*
 * Holds one post, its id, text and author, under names that match the API's JSON keys so
 * deserialization fills them; Serializable lets the binary formatter copy it along with its user.
 */
namespace Ralvevel.SinaV2API.SinaModels
{
    [System.Serializable]
    public class SinaMStatus
    {
        public SinaMStatus()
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

        private SinaMUser _user;
        public SinaMUser user
        {
            get { return _user; }
            set { _user = value; }
        }
    }
}
