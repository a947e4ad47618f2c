/*
 * A serializable list of metadata items under a group name and a numeric group ID. The name is
 * fixed at construction, while the ID can still be changed later.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace MiveRa.BLL
{
    [Serializable()]
    public class MetaDataGroup : List<MetaData>
    {
        private string _groupName;
        private int _groupId;

        public MetaDataGroup(int id, string groupname)
        {
            _groupId = id;
            _groupName = groupname;
        }

        /// <summary>
        /// Groups built from a name alone start with ID 0, and the settable GroupId lets an ID be
        /// given to them afterwards.
        /// </summary>
        public MetaDataGroup(string groupname)
            : this(0, groupname)
        {
        }

        public string GroupName
        {
            get { return _groupName; }
        }

        public int GroupId
        {
            get { return _groupId; }
            set { _groupId = value; }
        }
    }
}
