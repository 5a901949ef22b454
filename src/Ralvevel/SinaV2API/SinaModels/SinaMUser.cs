/*
 * Holds a user's id and two names under the JSON key names; it must stay Serializable because user
 * lists holding it are copied with BinaryFormatter, as LibraryTests does.
 */
namespace Ralvevel.SinaV2API.SinaModels
{
    [System.Serializable]
    public class SinaMUser
    {
        public SinaMUser()
        { }

        private long _id;
        public long id
        {
            get { return _id; }
            set { _id = value; }
        }

        private string _screen_name;
        public string screen_name
        {
            get { return _screen_name; }
            set { _screen_name = value; }
        }

        private string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
    }
}
