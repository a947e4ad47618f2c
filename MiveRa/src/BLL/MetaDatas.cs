/*
 * Keeps MetaData entries both in list order and in a dictionary keyed by lowercased field name, so
 * lookups by ID scan the list while lookups by field name are case-insensitive dictionary hits.
 * The searchable view copies matching entries into a new collection sorted by display name. A
 * small page-size option class, defaulting to 20 rows, sits alongside.
 */
using System;
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class MetaDatas:List<MetaData>
    {
        Dictionary<string, MetaData> _metaDataFieldNameMap = new Dictionary<string, MetaData>();
        public MetaDatas()
        {
        }

        public MetaData GetByID(long ID)
        {
            foreach (MetaData md in this)
            {
                if (md.ID == ID)
                {
                    return md;
                }
            }

            return null;

        }

        /// <summary>
        /// This method hides List.Add, so the dictionary stays in step only when callers hold a
        /// MetaDatas reference. A second field name that differs only in case throws from
        /// Dictionary.Add before the list is changed.
        /// </summary>
        public void Add(MetaData meta)
        {
            _metaDataFieldNameMap.Add(meta.FieldName.ToLower(), meta);
            base.Add(meta);
        }

        /// <summary>
        /// Returns null when no field matches; a null fieldName throws on ToLower.
        /// </summary>
        public MetaData GetByFieldName(string fieldName)
        {
            MetaData meta;

            _metaDataFieldNameMap.TryGetValue(fieldName.ToLower(), out meta);

            return meta;
        }

        /// <summary>
        /// Builds a new collection on each read through the overriding Add, so its own field-name
        /// map is filled too.
        /// </summary>
        public MetaDatas SearchableMetaData
        {
            get
            {
                MetaDatas searchableMeta = new MetaDatas();
                foreach (MetaData md in this)
                {
                    if (md.Searchable)
                        searchableMeta.Add(md);

                }

                searchableMeta.Sort(new MetaDataNameComparator());

                return searchableMeta;
            }

        }
    }

    public class MetaDataNameComparator : IComparer<MetaData> 
    {
        #region IComparer<MetaData> Members

        public int Compare(MetaData x, MetaData y)
        {
            return x.DisplayName.CompareTo(y.DisplayName);
        }

        #endregion
    }

    public class UserOption
    {
        protected int _RecNumPerPage = 20;

        public UserOption()
        {
        }

        public int RecNumPerPage
        {
            get { return this._RecNumPerPage; }
            set { this._RecNumPerPage = value; }
        }
    }
}
