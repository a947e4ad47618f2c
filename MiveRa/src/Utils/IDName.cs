/*
 * An ID with a display name, used for list and drop-down entries; equality and hashing go by ID,
 * while ordering goes by name.
 */
using System;

namespace MiveRa.Utils
{
    [Serializable]
    public class IDName : IComparable<IDName>
    {
        protected long _ID;
        protected string _strName;

        public IDName()
        {
            _ID = 0;
            _strName = "";
        }

        public IDName(long nID, string strName)
        {
            _ID = nID;
            _strName = strName;
        }

        public string Name
        {
            get { return _strName; }
            set { _strName = value; }
        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public override string ToString()
        {
            return Name;
        }

        // if object to compare to this is if type IDName and the ID is
        // same,then return true
        public override bool Equals(object obj)
        {
            // Name is ignored, so (1, "A") equals (1, "B"); subclasses such as Version also match
            // here when compared from the IDName side.
            if (!(obj is IDName))
                return false;
            IDName other = (IDName)obj;
            return ID == other.ID;
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        public int CompareTo(IDName other)
        {
            // Sorts by name with the culture-aware string compare, so two entries can be equal by
            // ID yet not compare as zero.
            return _strName.CompareTo(other._strName);
        }
    }
}
