/*
 * Models a named permission with an on/off flag and an optional metadata ID. Fixed subclasses
 * supply preset names and IDs: 0 for the management right, -1 for Read and Add, -2 for Delete and
 * Edit Attachment. RightInfoList stores per-field rights both in its base list and in a hashtable
 * keyed by name, so they can be looked up by name. The Read, Add, Delete and attachment rights are
 * kept apart as separate members and are not in that hashtable.
 */
using System.Collections;
using System.Collections.Generic;


namespace MiveRa.Controller
{
    public class RightInfo
    {
        #region members

        private string _Name;
        private bool _Has;
        private long _MetaDataId;
        #endregion

        #region ctors

        /// <summary>
        /// This constructor leaves MetaDataId at 0.
        /// </summary>
        public RightInfo(string name, bool enable)
        {
            _Name = name;
            _Has = enable;
        }
        #endregion

        #region properties

        public RightInfo(long metaDataId, string name, bool enable)
        {
            _MetaDataId = metaDataId;
            _Name = name;
            _Has = enable;
        }

        public long MetaDataId
        {
            get { return _MetaDataId; }
        }

        public string Name
        {
            get { return _Name; }
        }
        public bool Has
        {
            get { return _Has; }
            set { _Has = value; }
        }
        #endregion

    }
    public class ManagementRight : RightInfo
    {
        public ManagementRight(bool enable)
            : base(0, "Edit Project Categories", enable)
        {
        }
    }
    public class ReadRight : RightInfo
    {
        public ReadRight(bool enable)
            : base(-1, "Read", enable)
        {
        }
    }
    public class AddRight : RightInfo
    {
        public AddRight(bool enable)
            : base(-1, "Add", enable)
        {
        }
    }
    public class DeleteRight : RightInfo
    {
        public DeleteRight(bool enable)
            : base(-2, "Delete", enable)
        {
        }
    }
    public class EditAttachmentRight : RightInfo
    {
        public EditAttachmentRight(bool enable)
            : base(-2, "Edit Attachment", enable)
        {
        }
    }


    public class RightInfoList : List<RightInfo>
    {
        #region Memebers

        /// <summary>
        /// Filled only by the Add override below, and keyed by right name.
        /// </summary>
        Hashtable _PropNameHash = new Hashtable();
        List<RightInfo> _MiscRightList = new List<RightInfo>();


        ReadRight _Read = new ReadRight(false);
        AddRight _Add = new AddRight(false);
        DeleteRight _Delete = new DeleteRight(false);
        EditAttachmentRight _attachment = new EditAttachmentRight(false);

        #endregion

        #region Ctors

        /// <summary>
        /// Puts Read, Add and Delete into the misc list. The attachment right is not included and
        /// is reachable only through AttachmentRight.
        /// </summary>
        public RightInfoList()
        {
            _MiscRightList.Add(_Read);
            _MiscRightList.Add(_Add);
            _MiscRightList.Add(_Delete);
        }

        /// <summary>
        /// With false, the misc list stays empty, but the four right objects still exist through
        /// their properties.
        /// </summary>
        public RightInfoList(bool addMisc)
        {
            if (addMisc)
            {
                _MiscRightList.Add(_Read);
                _MiscRightList.Add(_Add);
                _MiscRightList.Add(_Delete);
            }
        }
        #endregion
        #region Properties

        public List<RightInfo> MiscRightList
        {
            get { return _MiscRightList; }
        }
        /// <summary>
        /// Builds a new list on every call from the hashtable values. Hashtable order is
        /// unspecified, so it may differ from the order in the base list.
        /// </summary>
        public List<RightInfo> FieldEditRightList
        {
            get
            {
                List<RightInfo> list = new List<RightInfo>();

                foreach (RightInfo r in _PropNameHash.Values)
                {
                    list.Add(r);
                }

                return list;
            }
        }

        public ReadRight ReadRight
        {
            get { return _Read; }
        }
        public RightInfo AddRight
        {
            get { return _Add; }
        }
        public RightInfo DeleteRight
        {
            get { return _Delete; }
        }

        public RightInfo AttachmentRight
        {
            get { return _attachment; }
        }

        #endregion



        /// <summary>
        /// A name that was never added gives null.
        /// </summary>
        public RightInfo this[string name]
        {
            get { return _PropNameHash[name] as RightInfo; }
        }

        /// <summary>
        /// This hides List.Add rather than overriding it, so calls made through a
        /// List&lt;RightInfo&gt; reference skip the hashtable. A duplicate name makes Hashtable.Add
        /// throw before base.Add runs, which leaves the list unchanged.
        /// </summary>
        public new void Add(RightInfo value)
        {
            _PropNameHash.Add(value.Name, value);
            base.Add(value);
        }


    }


}
