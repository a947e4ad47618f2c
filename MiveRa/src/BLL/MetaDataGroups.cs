/*
 * Keeps a list of metadata groups in step with two lookup maps, one by group name and one by group
 * ID.
 */
using System.Collections.Generic;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class MetaDataGroups : List<MetaDataGroup>
    {
        /// <summary>
        /// A duplicate name or ID makes Dictionary.Add throw ArgumentException before the list
        /// itself changes. Because this hides List.Add rather than overriding it, groups added
        /// through a List&lt;MetaDataGroup&gt; reference skip the maps.
        /// </summary>
        public void Add(MetaDataGroup g)
        {
            _groupMap.Add(g.GroupName, g);
            _groupIdMap.Add(g.GroupId, g);
            base.Add(g);
        }

        /// <summary>
        /// Returns null when no group has that name; the ID overload behaves the same way.
        /// </summary>
        public MetaDataGroup GetGroup(string groupName)
        {
            MetaDataGroup group = null;
            _groupMap.TryGetValue(groupName, out group);
            return group;
        }

        public MetaDataGroup GetGroup(int id)
        {
            MetaDataGroup group = null;
            _groupIdMap.TryGetValue(id, out group);
            return group;
        }

        public bool IsNameExist(string GroupName)
        {
            return _groupMap.ContainsKey(GroupName);
        }

        public void Clear()
        {
            base.Clear();
            _groupMap.Clear();
            _groupIdMap.Clear();
        }
        private Dictionary<string, MetaDataGroup> _groupMap = new Dictionary<string, MetaDataGroup>();
        private Dictionary<int, MetaDataGroup> _groupIdMap = new Dictionary<int, MetaDataGroup>();
    }
}
