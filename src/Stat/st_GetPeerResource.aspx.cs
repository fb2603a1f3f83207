/*
 * KeyValueObject is a small mutable holder that pairs a string key with an integer value; both are
 * set in the constructor and can be changed through properties.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using GM.Orm.Db;

namespace Stat
{
    public class KeyValueObject
    {
        private string _key;

        public string Key
        {
            get { return _key; }
            set { _key = value; }
        }

        private int _value;

        public int Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public KeyValueObject(string key, int value)
        {
            _key = key;
            _value = value;
        }
    }
}
