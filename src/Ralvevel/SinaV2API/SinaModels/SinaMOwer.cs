/*
 * Serializable owner record whose id and name getters return fixed built-in values when nothing
 * usable has been stored.
 */
namespace Ralvevel.SinaV2API.SinaModels
{
    [System.Serializable]
    public class SinaMOwer
    {
        public SinaMOwer()
        { }

        /// <summary>
        /// -1 marks the id as unset. The getter returns the stored value only when it is 0 or
        /// greater, so setting -5 still reads back the fixed number below.
        /// </summary>
        private long _id = -1;
        public long id
        {
            get
            {
                if (_id > -1)
                {
                    return _id;
                }
                else
                {
                    return 1899952770;
                }
            }
            set
            {
                _id = value;
            }
        }

        string _name;
        public string name
        {
            get
            {
                // A null or empty name reads back as the fixed placeholder text, never as null.
                if (!string.IsNullOrEmpty(_name))
                {
                    return _name;
                }
                else
                {
                    return "示例站点";
                }
            }
            set
            {
                _name = value;
            }
        }
        private bool _following;
        public bool following
        {
            get { return _following; }
            set { _following = value; }
        }
    }
}
