/*
 * Describes one field of a bug, feature or task list: its ID, display name, lower-cased field
 * name, data type, list type and layout sizes. For pick-list fields it also works out which lookup
 * table, table alias, value column and column alias a query should use to show a readable value.
 * That lookup is resolved lazily: the first read of any Linked* property calls SetForValueList,
 * which stores the result in the four _linked fields for later reads. Customizable pick lists
 * share one list-values table with aliases built from the field name and ID. Built-in pick lists
 * are matched by name against the lower-cased static constants for their list type.
 */
using System;
using MiveRa.Utils;
using System.Xml.Serialization;
namespace MiveRa.BLL
{
    [Serializable]
    public class MetaData
    {
        #region memembers

        private long _ID;
        private string _displayName;
        /// <summary>
        /// Kept lower-cased by the full constructor and the FieldName setter. It stays null when
        /// the object is built with the list-type-only constructor.
        /// </summary>
        protected string _fieldName;
        protected MiveRa.UI.EnumListType _listType;
        protected bool _customizable;
        protected int _height;

        protected EnumDataType _DataType = EnumDataType.String;
        /// <summary>
        /// Default width is 100, the same default GridColumn uses for its own separate width.
        /// </summary>
        protected int _width = 100;

        /// <summary>
        /// Starts as an empty collection and is only replaced through SetCustomizableListValues.
        /// </summary>
        IDNames _listValues = new IDNames();    
        MetaDataGroup _group;
        private MiveRa.Utils.IDName _defaultListValue; 
        
        /// <summary>
        /// These four stay null until SetForValueList resolves them. A non-null _linkedTableAlias
        /// marks the lookup as already resolved.
        /// </summary>
        string _linkedTableName;
        string _linkedTableAlias;
        string _linkedValueFieldName;
        string _LinkedValueFieldAlias;

        /// <summary>
        /// Lower-cased once here so they can be compared directly with the lower-cased _fieldName.
        /// Bug, feature and task share several names, such as "id", "statusid" and "assignedto", so
        /// a check that ignores the list type matches all three.
        /// </summary>
        public static readonly string BUG_ID_FLD = "Id".ToLower();
        public static readonly string BUG_STATUS_FLD = "StatusId".ToLower();
        public static readonly string BUG_CATEGORY_FLD = "CategoryId".ToLower();
        public static readonly string BUG_REPORTED_IN_PRJ_FLD = "ReportedInPrjId".ToLower();
        public static readonly string BUG_REPORTED_IN_VER_FLD = "ReportedInVerId".ToLower();
        public static readonly string BUG_RESOLVED_IN_VER_FLD = "ResolvedInVerID".ToLower();
        public static readonly string BUG_REPORTED_BY_FLD = "ReportedById".ToLower();
        public static readonly string BUG_RESOLVED_BY_FLD = "ResolvedById".ToLower();
        public static readonly string BUG_VERIFIED_BY_FLD = "VerifiedById".ToLower();
        public static readonly string BUG_MOIDFIED_BY_FLD = "ModByUserId".ToLower();
        public static readonly string BUG_ASSIGNED_TO_FLD = "AssignedTo".ToLower();

        public static readonly string FEATURE_ID_FLD = "Id".ToLower();
        public static readonly string FEATURE_STATUS_FLD = "StatusId".ToLower();
        public static readonly string FEATURE_CATEGORY_FLD = "CategoryId".ToLower();
        public static readonly string FEATURE_REQUEST_IN_PRJ_FLD = "RequestedInPrjId".ToLower();
        public static readonly string FEATURE_REQUEST_IN_VER_FLD = "RequestedInVerId".ToLower();
        public static readonly string FEATURE_REQUEST_BY_FLD = "RequestedById".ToLower();
        public static readonly string FEATURE_PLAN_IN_VER_FLD = "PlanInVerId".ToLower();
        public static readonly string FEATURE_FINISH_IN_VER_FLD = "FinishedInVerId".ToLower();
        public static readonly string FEATURE_FINISH_BY_FLD = "FinishedById".ToLower();
        public static readonly string FEATURE_MOIDFIED_BY_FLD = "ModByUserId".ToLower();
        public static readonly string FEATURE_ASSIGNED_TO_FLD = "AssignedTo".ToLower();

        public static readonly string TASK_ID_FLD = "Id".ToLower();
        public static readonly string TASK_STATUS_FLD = "StatusId".ToLower();
        public static readonly string TASK_CATEGORY_FLD = "CategoryId".ToLower(); 
        public static readonly string TASK_PRJ_FLD = "ForPrjId".ToLower();
        public static readonly string TASK_VER_FLD = "ForVerId".ToLower();
        public static readonly string TASK_ASSIGNED_BY_FLD = "AssignedById".ToLower();
        public static readonly string TASK_COMPLETED_BY = "CompletedById".ToLower();
        public static readonly string TASK_MOIDFIED_BY_FLD = "ModByUserId".ToLower();
        public static readonly string TASK_ASSIGNED_TO_FLD = "AssignedTo".ToLower();
        #endregion

        /// <summary>
        /// An unrecognised list type falls back to the bug alias "b".
        /// </summary>
        public string MainTableAlias
        {
            get
            {
                switch (_listType)
                {
                    case MiveRa.UI.EnumListType.Bug: return "b";
                    case MiveRa.UI.EnumListType.Feature: return "f";
                    case MiveRa.UI.EnumListType.Task: return "tk";
                    default: return "b";
                }
           }
        }

          /// <summary>
          /// Leaves the field name null and the data type at String until the properties are set.
          /// </summary>
          public MetaData(MiveRa.UI.EnumListType type)
        {
            _listType = type;
        }
        /// <summary>
        /// fieldName must not be null, because it is lower-cased here.
        /// </summary>
        public MetaData(long id, string displayName, string fieldName, EnumDataType datatype, MiveRa.UI.EnumListType listType, bool cutomizable)
        {
            _ID = id;
            _displayName = displayName;
            _fieldName = fieldName.ToLower();
            _DataType = datatype;
            _listType = listType;
            _customizable = cutomizable; 

        }

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public EnumDataType DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }

        public MiveRa.UI.EnumListType ListType
        {
            get { return _listType; }
        }

        public string FieldName
        {
            get { return _fieldName; }
            // Lower-cases the assigned name. Assigning null throws a NullReferenceException.
            set { _fieldName = value.ToLower(); }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        /// <summary>
        /// True only for Int, BigInt, String and BigString. PickList and every other type report
        /// false.
        /// </summary>
        public bool Searchable
        {
            get
            {
                return
                    _DataType == EnumDataType.Int
                    || _DataType == EnumDataType.BigInt
                || _DataType == EnumDataType.String
                  || _DataType == EnumDataType.BigString
                    ;
            }
        }

        public bool Customizable
        {
            get { return _customizable; }
            set { _customizable = value; }
        }
       
        public int Width
        {
            get { return _width; }
            set { _width = value; }
        }

        public int Height
        {
            get { return _height; }
            set { _height = value; }
        }

        /// <summary>
        /// Fills the four linked fields at most once for a recognised pick list. For a
        /// non-pick-list type it sets only the table name to empty and leaves the alias null, so
        /// the work repeats on each read. An unmatched pick list also leaves every field null and
        /// re-runs each time. Example for a customizable field "Priority" with ID 7: table
        /// "ListValues", alias "LV7", value column "ListValue", column alias "priority_LV_7".
        /// </summary>
        void SetForValueList()
        {
            // The alias is the marker, because every branch that resolves a lookup assigns it.
            if (_linkedTableAlias != null)
                return;

            if (DataType == EnumDataType.PickList)
            {
                // Customizable lists put the ID in the aliases, so two such fields in one query
                // get different aliases.
                if (Customizable)
                {
                    _linkedTableName = "ListValues";
                    _linkedTableAlias = "LV" + ID;
                    _linkedValueFieldName = "ListValue";
                    _LinkedValueFieldAlias = _fieldName + "_LV_" + ID;
                    
                }               
                else
                {
                    // An unknown list type, or a field name the matching method does not
                    // recognise, leaves all four fields null.
                    switch (ListType)
                    {
                        case MiveRa.UI.EnumListType.Bug:
                            SetNameForBug();
                            break;
                        case MiveRa.UI.EnumListType.Feature:
                            SetNameForFeature();
                            break;
                        case MiveRa.UI.EnumListType.Task:
                            SetNameForTask();
                            break;
                    } 
                }
            }
            else
                _linkedTableName = string.Empty;
        }

        /// <summary>
        /// Maps a built-in bug field to its lookup table. Each link to User or Version gets its own
        /// alias, so the same table can be joined more than once in one query. A name that matches
        /// no constant leaves the fields untouched.
        /// </summary>
        void SetNameForBug()
        {
            // FieldName is already lower-case, so this call does not change the value.
            string name = FieldName.ToLower();

            if (name == BUG_STATUS_FLD)
            {
                _linkedTableName = "BugStatus";
                _linkedTableAlias = "Status";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "StatusName";
            }
            else if (name == BUG_CATEGORY_FLD)
            {
                _linkedTableName = "Category";
                _linkedTableAlias = "Category";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "CatName";
            }

            else if (name == BUG_REPORTED_IN_PRJ_FLD)
            {
                _linkedTableName = "Project";
                _linkedTableAlias = "Prj";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "RepInPrj";
            }
            else if (name == BUG_REPORTED_IN_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "RepVer";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "RepInVer";
            }
            else if (name == BUG_RESOLVED_IN_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "ResVer";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "ResInPrj";
            }
            else if (name == BUG_REPORTED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "RepUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "RepBy";
            }
            else if (name == BUG_RESOLVED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "ResUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ResBy";
            }
            else if (name == BUG_VERIFIED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "VerUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "RevBy";
            }
            else if (name == BUG_MOIDFIED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "ModUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ModBy";
            }
            else if (name == BUG_ASSIGNED_TO_FLD)
            {
                // Unlike the other fields, assignment links to a separate table whose value column
                // is the bug ID rather than a name.
                _linkedTableName = "BugAssignedTo";
                _linkedTableAlias = "AssignedTo";
                _linkedValueFieldName = "BugId";
                _LinkedValueFieldAlias = "BugId";
            }
           
        }

        /// <summary>
        /// Works like SetNameForBug, but uses the feature constants and feature tables.
        /// </summary>
        void SetNameForFeature()
        {
            string name = FieldName.ToLower();

            if (name == FEATURE_STATUS_FLD)
            {
                _linkedTableName = "FeatureStatus";
                _linkedTableAlias = "Status";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "StatusName";
            }
            else if (name == FEATURE_CATEGORY_FLD)
            {
                _linkedTableName = "Category";
                _linkedTableAlias = "Category";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "CatName";
            }

            else if (name == FEATURE_REQUEST_IN_PRJ_FLD)
            {
                _linkedTableName = "Project";
                _linkedTableAlias = "Prj";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "ReqInPrj";
            }
            else if (name == FEATURE_REQUEST_IN_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "ReqVer";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "ReqInVer";
            }
            else if (name == FEATURE_REQUEST_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "ReqUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ReqBy";
            }
            else if (name == FEATURE_PLAN_IN_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "PlanVer";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "PlanInVer";
            }
            else if (name == FEATURE_FINISH_IN_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "FinVer";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "FinInVer";
            }
            else if (name == FEATURE_FINISH_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "FinUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "FinBy";
            }
            else if (name == FEATURE_MOIDFIED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "ModUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ModBy";
            }
            else if (name == FEATURE_ASSIGNED_TO_FLD)
            {
                _linkedTableName = "FeatureAssignedTo";
                _linkedTableAlias = "AssignedTo";
                _linkedValueFieldName = "FeatureId";
                _LinkedValueFieldAlias = "FeatureId";
            }
           
        }

        /// <summary>
        /// Works like SetNameForBug, but uses the task constants. The assigned-to column alias here
        /// is "TId" rather than the column name.
        /// </summary>
        void SetNameForTask()
        {
            string name = FieldName.ToLower();

            if (name == TASK_STATUS_FLD)
            {
                _linkedTableName = "TaskStatus";
                _linkedTableAlias = "Status";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "StatusName";
            }
            else if (name == TASK_CATEGORY_FLD)
            {
                _linkedTableName = "Category";
                _linkedTableAlias = "Category";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "CatName";
            }

            else if (name == TASK_PRJ_FLD)
            {
                _linkedTableName = "Project";
                _linkedTableAlias = "Prj";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "ForPrj";
            }
            else if (name == TASK_VER_FLD)
            {
                _linkedTableName = "Version";
                _linkedTableAlias = "Ver";
                _linkedValueFieldName = "Name";
                _LinkedValueFieldAlias = "ForVer";
            }
            else if (name == TASK_ASSIGNED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "AssbyUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ABy";
            }
            else if (name == TASK_COMPLETED_BY)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "CompUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "CompBy";
            }
            else if (name == TASK_MOIDFIED_BY_FLD)
            {
                _linkedTableName = "User";
                _linkedTableAlias = "ModUser";
                _linkedValueFieldName = "UserName";
                _LinkedValueFieldAlias = "ModBy";
            }
            else if (name == TASK_ASSIGNED_TO_FLD)
            {
                _linkedTableName = "TaskAssignedTo";
                _linkedTableAlias = "AssignedTo";
                _linkedValueFieldName = "TaskId";
                _LinkedValueFieldAlias = "TId";
            }
        }


        /// <summary>
        /// Each Linked* getter calls SetForValueList first, so the four values agree whichever one
        /// is read first.
        /// </summary>
        public string LinkedTableName
        {
            get
            {
                this.SetForValueList();
                return _linkedTableName;
            }
        }
        public string LinkedTableAlias
        {
            get 
            {
                this.SetForValueList();
                return _linkedTableAlias;
            }
        }
        public string LinkedValueFieldName
        {
            get  { 
                this.SetForValueList();
                return _linkedValueFieldName; 
            }
        }
        public string LinkedValueFieldAlias
        {
            get { 
                this.SetForValueList();
                return _LinkedValueFieldAlias; 
            }
        }

        /// <summary>
        /// Returns null for an instance whose field name was never set.
        /// </summary>
        public override string ToString()
        {
            return _fieldName;
        }

        /// <summary>
        /// All three constants equal "assignedto", so this is true for that field in any list type.
        /// The comparison ignores case under the current culture.
        /// </summary>
        public bool IsAssignedTo()
        {
            bool is_assigned = false;
            is_assigned |= this.FieldName.Equals(MetaData.BUG_ASSIGNED_TO_FLD, StringComparison.CurrentCultureIgnoreCase);
            is_assigned |= this.FieldName.Equals(MetaData.FEATURE_ASSIGNED_TO_FLD, StringComparison.CurrentCultureIgnoreCase);
            is_assigned |= this.FieldName.Equals(MetaData.TASK_ASSIGNED_TO_FLD, StringComparison.CurrentCultureIgnoreCase);

            return is_assigned;
        }

        /// <summary>
        /// Uses an ordinal, case-sensitive comparison, which depends on _fieldName already being
        /// lower-cased. It throws if the field name was never set.
        /// </summary>
        public bool IsID()
        {
            return _fieldName.Equals(MetaData.BUG_ID_FLD)
                || _fieldName.Equals(MetaData.FEATURE_ID_FLD)
                || _fieldName.Equals(MetaData.TASK_ID_FLD);
        }

        /// <summary>
        /// Returns the stored collection itself, not a copy made here.
        /// </summary>
        public IDNames CustomizableListValues
        {
            get { return _listValues; }
        }
        
        public IDName DefaultListValue
        {
            get { return _defaultListValue; }
            set { _defaultListValue  = value; }
        }

        /// <summary>
        /// Ignored unless DataType is already PickList when called, so set the data type before the
        /// values.
        /// </summary>
        public void SetCustomizableListValues(IDNames values)
        {
            if (_DataType == EnumDataType.PickList)
                _listValues = values;
        }

        public MetaDataGroup Group
        {
            get { return _group; }
            set { _group = value; }
        }
    }
}
