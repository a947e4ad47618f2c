using System;
using System.Collections;
using System.Collections.Generic;
using MiveRa.UI;
using MiveRa.Utils;

namespace MiveRa.BLL
{
	/// <summary>
	/// Rights for one role: fixed read/add/delete/attachment flags per list, a category-edit flag,
	/// and a per-metadata-field edit map.
	/// </summary>
	public class Right
	{
		#region member vars
		private long _RoleID;
		private bool _bBugRead;
		private bool _bFeatureRead;
		private bool _bTaskRead;
		private bool _bBugEdit;
		private bool _bFeatureEdit;
		private bool _bTaskEdit;
		protected bool _bBugAdd;
		protected bool _bBugDelete;
		private bool _bBugAttachment;
		protected bool _bFeatureAdd;
		protected bool _bFeatureDelete;
		private bool _bFeatureAttachment;
		private bool _bTaskAdd;
		private bool _bTaskDelete;
		private bool _bTaskAttachment;
		protected bool _bEditCategory;
        // key = meta data id, value = Boolean, true if it is enable
        private Hashtable _metaRightMap = new Hashtable();
		#endregion

		/// <summary>
		/// An ID that is not registered reads as false instead of throwing.
		/// </summary>
		public bool this[long metaDataId]
		{
			get
			{
				object enabled = _metaRightMap[metaDataId];
				return enabled == null ? false : (bool)enabled;
			}
		}

		/// <summary>
		/// Only changes IDs already registered with AddMetaDataRight. Unknown IDs are ignored, so
		/// fields must be added before they are set.
		/// </summary>
		public void SetRight(long metaDataId, bool enable)
		{
			object current = _metaRightMap[metaDataId];
			if (current != null)
				_metaRightMap[metaDataId] = enable;
		}

		/// <summary>
		/// Add a new meta data's right item
		/// </summary>
		/// <param name="meta">Meta data</param>
		/// <param name="enable">Is the meta data enable?</param>
		public void AddMetaDataRight(MetaData meta, bool enable)
		{
			AddMetaDataRight(meta.ID, meta.ListType, enable);
		}

		/// <summary>
		/// Add a new meta data's right item
		/// </summary>
		/// <param name="metaId">Meta data id</param>
		/// <param name="list">List type (bug, feature or task)</param>
		/// <param name="enable">Is the meta data enable?</param>
		public void AddMetaDataRight(long metaId, EnumListType list, bool enable)
		{
			// Hashtable.Add throws if the ID is already present, so each field may be registered
			// only once per Right.
			_metaRightMap.Add(metaId, enable);
			switch (list)
			{
				case EnumListType.Bug:
					// The list-level edit flag is the OR of its fields. It is set here and by
					// SetAll; later SetRight calls do not update BugEdit, FeatureEdit or
					// TaskEdit.
					_bBugEdit |= enable;
					break;
				case EnumListType.Feature:
					_bFeatureEdit |= enable;
					break;
				case EnumListType.Task:
					_bTaskEdit |= enable;
					break;
			}
		}

		/// <summary>
		/// Registers every system bug, feature and task field with the same enabled state.
		/// </summary>
		public void AddMetaDataRight(DAL.IDataAccess da, bool enable)
		{
			MetaDatas metadatas = da.GetSystemBugMetaDatas();
			foreach (MetaData m in metadatas)
				AddMetaDataRight(m, enable);
			metadatas = da.GetSystemFeatureMetaDatas();
			foreach (MetaData m in metadatas)
				AddMetaDataRight(m, enable);
			metadatas = da.GetSystemTaskMetaDatas();
			foreach (MetaData m in metadatas)
				AddMetaDataRight(m, enable);
		}

        /// <summary>
        /// Return the meta data id of all the metadatas
        /// </summary>
        /// <remarks>Invariant: _metaRightMap contains all the
        /// metadaid of bug, feature, and task</remarks>
        public List<long> Keys
        {
            get
            {
                // This returns a copy of the keys, so callers such as SetAll can write to the map
                // while iterating it.
                IDictionaryEnumerator en = _metaRightMap.GetEnumerator();
                List<long> keys = new List<long>();
                while (en.MoveNext())
                {
                    DictionaryEntry e = en.Entry;
                    keys.Add(Convert.ToInt64(e.Key));
                }
                return keys;
            }
        }

		public Right()
		{
		}

		public long RoleID
		{
			get
			{
				return _RoleID;
			}
			set
			{
				_RoleID = value;
			}
		}

		public bool BugAdd
		{
			get
			{
				return _bBugAdd;
			}
			set
			{
				_bBugAdd = value;
			}
		}
		
		public bool BugRead
		{
			get
			{
				return _bBugRead;
			}
			set
			{
				_bBugRead = value;
			}
		}
		
		public bool BugDelete
		{
			get
			{
				return _bBugDelete;
			}
			set
			{
				_bBugDelete = value;
			}
		}

		public bool BugEditAttachment
		{
			get
			{
				return _bBugAttachment;
			}
			set
			{
				_bBugAttachment = value;
			}
		}

		public bool FeatureAdd
		{
			get
			{
				return _bFeatureAdd;
			}
			set
			{
				_bFeatureAdd = value;
			}
		}
		
		public bool FeatureRead
		{
			get
			{
				return _bFeatureRead;
			}
			set
			{
				_bFeatureRead = value;
			}
		}
		
		public bool FeatureDelete
		{
			get
			{
				return _bFeatureDelete;
			}
			set
			{
				_bFeatureDelete = value;
			}
		}

		public bool FeatureEditAttachment
		{
			get
			{
				return _bFeatureAttachment;
			}
			set
			{
				_bFeatureAttachment = value;
			}
		}

		public bool TaskAdd
		{
			get
			{
				return _bTaskAdd;
			}
			set
			{
				_bTaskAdd = value;
			}
		}
		
		public bool TaskRead
		{
			get
			{
				return _bTaskRead;
			}
			set
			{
				_bTaskRead = value;
			}
		}
		
		public bool TaskDelete
		{
			get
			{
				return _bTaskDelete;
			}
			set
			{
				_bTaskDelete = value;
			}
		}

		public bool TaskEditAttachment
		{
			get
			{
				return _bTaskAttachment;
			}
			set
			{
				_bTaskAttachment = value;
			}
		}

		public bool EditCategory
		{
			get
			{
				return _bEditCategory;
			}
			set
			{
				_bEditCategory = value;
			}
		}

		/// <summary>
		/// Sets every fixed flag and every registered field, and with them the derived BugEdit,
		/// FeatureEdit and TaskEdit flags.
		/// </summary>
		public void SetAll(bool enable)
		{
			_bBugEdit = _bFeatureEdit = _bTaskEdit = enable;
			_bBugAdd =_bBugDelete =_bBugRead = _bBugAttachment = enable;
			_bFeatureAdd = _bFeatureDelete = _bFeatureAttachment = _bFeatureRead = enable;
			_bTaskAdd = _bTaskDelete = _bTaskRead = _bTaskAttachment = enable;
			_bEditCategory = enable;
            // Iterates a copied key list, because writing to a Hashtable while enumerating it
            // directly would throw.
            foreach (long key in this.Keys)
                _metaRightMap[key] = enable;
		}

		/// <summary>
		/// Bug right to edit meta data of bugs
		/// </summary>
		public bool BugEdit
		{
			get { return _bBugEdit; }
		}

		/// <summary>
		/// Feature right to edit meta data of features
		/// </summary>
		public bool FeatureEdit
		{
			get { return _bFeatureEdit; }
		}

		/// <summary>
		/// Task right to edit meta data of tasks
		/// </summary>
		public bool TaskEdit
		{
			get { return _bTaskEdit; }
		}
	}
}
