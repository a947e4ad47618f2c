/*
 * Serves the saved-filter screens. It loads and stores the current user's bug, feature and task
 * filters through DataAccess, decides which filter tabs the current project rights allow, and
 * builds the operators and values offered for each field. GetFieldValuesAndLogicConds and
 * GetFilterConditions choose one of three per-list-type builders. Each builder branches first on
 * the field's data type and, for pick lists, on its field name. Operator lists come from four
 * small builders that pair an EnumOperator value with its text from OperatorToString. The class
 * declares no fields, so filter lists, metadata and value lists are fetched again on every call.
 */
#region

using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.UI;

#endregion

namespace MiveRa.Controller
{
    /// <summary>
    /// Controller for saved list filters of the current user. Every member reads UserState.CurUser
    /// or UserState.CurProjectRight, so a user must be set before any call.
    /// </summary>
    public class FilterController : ViewController
    {
        /// <summary>
        /// Does no setup. Every member works from UserState and DataAccess at the moment it is
        /// called.
        /// </summary>
        public FilterController()
        {
        }

        public Filters BugFilters
        {
            get
            {
                // A new query runs on each get; callers that read this more than once should keep
                // the result.
                return DataAccess.GetUserBugFilters(UserState.CurUser.ID);
            }
        }

        /// <summary>
        /// Like BugFilters, each read runs a fresh query, here for the current user's feature
        /// filters.
        /// </summary>
        public Filters FeatureFilters
        {
            get
            {
                return DataAccess.GetUserFeatureFilters(UserState.CurUser.ID);
            }
        }

        /// <summary>
        /// Each read queries the task filters of the user who is current at that moment.
        /// </summary>
        public Filters TaskFilters
        {
            get
            {
                return DataAccess.GetUserTaskFilters(UserState.CurUser.ID);
            }
        }

        /// <summary>
        /// Every list type updates through the same DataAccess.UpdateFilter call. An unknown
        /// ListType does nothing and raises no error.
        /// </summary>
        public void SaveFilter(Filter f, EnumListType ListType)
        {
            // ListType only gates the call. The three known values all make the identical update,
            // so the filter object alone determines what is written.
            switch (ListType)
            {
                case EnumListType.Bug:
                    DataAccess.UpdateFilter(f);
                    return;
                case EnumListType.Feature:
                    DataAccess.UpdateFilter(f);
                    return;
                case EnumListType.Task:
                    DataAccess.UpdateFilter(f);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Inserts are split by list type and always owned by the current user. An unknown ListType
        /// is silently ignored.
        /// </summary>
        public void InsertFilter(Filter f, EnumListType ListType)
        {
            // The owner ID comes from UserState.CurUser at call time and not from the filter
            // object. The same filter inserted under another current user is stored for that user.
            switch (ListType)
            {
                case EnumListType.Bug:
                    DataAccess.InsertBugFilter(f, UserState.CurUser.ID);
                    return;
                case EnumListType.Feature:
                    DataAccess.InsertFeatureFilter(f, UserState.CurUser.ID);
                    return;
                case EnumListType.Task:
                    DataAccess.InsertTaskFilter(f, UserState.CurUser.ID);
                    return;
                default:
                    return;
            }
        }


        /// <summary>
        /// SaveBugFilter, SaveFeatureFilter and SaveTaskFilter make the same single call that
        /// SaveFilter makes, for derived controllers that already know the list type.
        /// </summary>
        protected void SaveBugFilter(Filter f)
        {
            DataAccess.UpdateFilter(f);
        }


        protected void SaveFeatureFilter(Filter f)
        {
            DataAccess.UpdateFilter(f);
        }


        /// <summary>
        /// AddBugFilter, AddFeatureFilter and AddTaskFilter match the InsertFilter cases one to one
        /// and take the owner from the current user in the same way.
        /// </summary>
        protected void AddBugFilter(Filter f)
        {
            DataAccess.InsertBugFilter(f, UserState.CurUser.ID);
        }


        protected void AddFeatureFilter(Filter f)
        {
            DataAccess.InsertFeatureFilter(f, UserState.CurUser.ID);
        }


        protected void AddTaskFilter(Filter f)
        {
            DataAccess.InsertTaskFilter(f, UserState.CurUser.ID);
        }


        protected void SaveTaskFilter(Filter f)
        {
            DataAccess.UpdateFilter(f);
        }

        /// <summary>
        /// Passes the ID straight to DataAccess and returns its result unchanged. AllowToEditFilter
        /// is not consulted here.
        /// </summary>
        public bool DeleteFilter(long FilterID)
        {
            return DataAccess.DeleteFilter(FilterID);
        }


        /// <summary>
        /// Loads the stored conditions and, for pick-list conditions only, swaps the stored
        /// pick-list value for the matching entry from the current value list, so the display name
        /// is current.
        /// </summary>
        public Conditions GetFilterConditions(long FilterID, EnumListType ListType)
        {
            // The loaded collection itself is returned after its pick-list entries are changed in
            // place. Callers get the same object with refreshed values.
            Conditions _cond = DataAccess.GetFilterConditions(FilterID);
            foreach (Condition c in _cond)
            {
                // Conditions of any other data type keep the value they were loaded with.
                if (c.DataType == EnumDataType.PickList)
                {
                    MetaData _meta = c.MetaData;
                    switch (ListType)
                    {
                        // An unknown ListType falls back to the bug field lists.
                        case EnumListType.Bug:
                        default:
                            IDNames bugLogicConds;
                            IDNames bugValues;
                            // Builds the same value list the filter editor offers for this field,
                            // so the restored value is the very entry the editor would show.
                            GetBugFieldValuesAndLogicConds(_meta, out bugLogicConds, out bugValues);
                            // GetByID is given c.PickListValue.ID, so a pick-list condition needs
                            // a PickListValue.
                            c.Value = bugValues.GetByID(c.PickListValue.ID);
                            break;
                        // Feature pick lists resolve against the feature builder. Category,
                        // project and version values come only from the current user's projects.
                        case EnumListType.Feature:
                            IDNames featureLogicConds;
                            IDNames featureValues;
                            GetFeatureFieldValuesAndLogicConds(_meta, out featureLogicConds, out featureValues);
                            c.Value = featureValues.GetByID(c.PickListValue.ID);
                            break;
                        // Task conditions look up their value in the list built for the same field
                        // on the task screen.
                        case EnumListType.Task:
                            IDNames taskLogicConds;
                            IDNames taskValues;
                            GetTaskFieldValuesAndLogicConds(_meta, out taskLogicConds, out taskValues);
                            c.Value = taskValues.GetByID(c.PickListValue.ID);
                            break;
                    }
                }
            }
            return _cond;
        }


        /// <summary>
        /// The metadata calls take no user ID, so each user gets the same field list. Each read
        /// queries it again.
        /// </summary>
        public MetaDatas BugMetaData
        {
            get
            {
                return DataAccess.GetSystemBugMetaDatas();
            }
        }

        public MetaDatas FeatureMetaData
        {
            get
            {
                return DataAccess.GetSystemFeatureMetaDatas();
            }
        }

        public MetaDatas TaskMetaData
        {
            get
            {
                return DataAccess.GetSystemTaskMetaDatas();
            }
        }

        /// <summary>
        /// Get Id/name pair of the filter tabs
        /// According to the user's right, 
        /// the tabs may be in different number of tabs 
        /// ID=TabIndex in user control
        /// </summary>
        public IDNames FilterTabs
        {
            // The tab ID is the fixed tab index (Bug=0, Feature=1, Task=2), not the position in
            // this list. With only task read rights the list holds one entry, and its ID is 2.
            get
            {
                // Entries are always added in the order Bug, Feature, Task. If the project right
                // has none of the three read flags, the list is empty.
                IDNames results = new IDNames();
                Right right = UserState.CurProjectRight;
                if (right.BugRead)
                {
                    results.Add(new IDName(0, "Bug Filters"));
                }
                if (right.FeatureRead)
                {
                    results.Add(new IDName(1, "Feature Filters"));
                }
                if (right.TaskRead)
                {
                    results.Add(new IDName(2, "Task Filters"));
                }
                return results;
            }
        }

        public Filter GetFilterDetail(long FilterID)
        {
            return DataAccess.GetFilterDetail(FilterID);
        }

        /// <summary>
        /// Both outputs stay null for an unknown ListType.
        /// </summary>
        public void GetFieldValuesAndLogicConds(MetaData FldMeta, out IDNames LogicConds, out IDNames Values,
                                                EnumListType ListType)
        {
            // Set before the switch because C# requires out parameters to be assigned on every
            // path, the default case included. The default case therefore leaves both null.
            LogicConds = null;
            Values = null;
            switch (ListType)
            {
                case EnumListType.Bug:
                    GetBugFieldValuesAndLogicConds(FldMeta, out LogicConds, out Values);
                    return;
                case EnumListType.Feature:
                    GetFeatureFieldValuesAndLogicConds(FldMeta, out LogicConds, out Values);
                    return;
                case EnumListType.Task:
                    GetTaskFieldValuesAndLogicConds(FldMeta, out LogicConds, out Values);
                    return;
                default:
                    break;
            }
        }

        /// <summary>
        /// Chooses the operators a field offers and, for pick lists, the values to choose from.
        /// Numeric and duration fields share the date operator set.
        /// </summary>
        protected void GetBugFieldValuesAndLogicConds(MetaData FldMeta, out IDNames LogicConds, out IDNames Values)
        {
            // Both outputs start null. Each branch below overwrites only the outputs it sets, and
            // a path that sets neither returns the null pair.
            LogicConds = null;
            Values = null;
            switch (FldMeta.DataType)
            {
                // Int, BigInt and Duration fall through to the date case. For example, a BigInt
                // field is offered six operators: Equal, Not equal, Larger than, Larger equal,
                // Smaller than and Smaller equal, and no value list.
                case EnumDataType.Int:
                case EnumDataType.BigInt:
                case EnumDataType.Duration:
                case EnumDataType.Date:
                case EnumDataType.DateTime:
                    LogicConds = GetLogicConditionsForDateField();
                    Values = null;
                    break;
                case EnumDataType.PickList:
                    // Customizable pick lists take their values from metadata and skip the
                    // field-name checks below.
                    if (FldMeta.Customizable)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = FldMeta.CustomizableListValues;
                        break;
                    }
                    // String == is an ordinal, case-sensitive comparison, so FieldName must match
                    // the MetaData constant exactly to reach a branch.
                    string fldName = FldMeta.FieldName;
                    if (fldName == MetaData.BUG_STATUS_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = DataAccess.GetBugStatus();
                    }
                    else if (fldName == MetaData.BUG_CATEGORY_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        // Categories from all of the user's projects go into one list. The project
                        // name is appended so that categories with the same name stay apart, for
                        // example "UI (Alpha)".
                        Values = new IDNames();
                        // Makes one DataAccess call per project in CurUserProjects. With no
                        // projects the value list is empty, not null.
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Categories cs = DataAccess.GetProjectCategories(p.ID);
                            foreach (Category c in cs)
                            {
                                IDName idname = new IDName();
                                idname.ID = c.ID;
                                idname.Name = c.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }
                    }
                    else if (fldName == MetaData.BUG_REPORTED_BY_FLD
                             || fldName == MetaData.BUG_MOIDFIED_BY_FLD
                             || fldName == MetaData.BUG_RESOLVED_BY_FLD
                             || fldName == MetaData.BUG_VERIFIED_BY_FLD
                             || fldName == MetaData.BUG_ASSIGNED_TO_FLD)
                    {
                        // The five reported, modified, resolved, verified and assigned fields
                        // share one user list, built by converting the GetAllUsers result with
                        // ToIDNames.
                        LogicConds = GetLogicConditionsForListField();
                        // Every user-reference field offers all users, not only the members of the
                        // current projects.
                        Values = DataAccess.GetAllUsers().ToIDNames();
                    }
                    else if (fldName == MetaData.BUG_REPORTED_IN_PRJ_FLD)
                    {
                        // Project entries keep the project's own ID and plain name, in the order
                        // CurUserProjects yields them.
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            IDName idname = new IDName();
                            idname.ID = p.ID;
                            idname.Name = p.Name;
                            Values.Add(idname);
                        }
                    }
                    else if (fldName == MetaData.BUG_REPORTED_IN_VER_FLD
                             || fldName == MetaData.BUG_RESOLVED_IN_VER_FLD)
                    {
                        // Reported-in and resolved-in version fields share one list. The versions
                        // come from each Project's Versions property rather than a DataAccess
                        // call, and each name gets its project appended, as in "1.0 (Alpha)".
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Versions vs = p.Versions;
                            foreach (Version v in vs)
                            {
                                IDName idname = new IDName();
                                idname.ID = v.ID;
                                idname.Name = v.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }
                    }
                    // A pick-list field that matches no known name leaves both outputs null.
                    break;
                // Bool fields get Equal and Not equal and no value list, since the value is
                // entered directly rather than picked.
                case EnumDataType.Bool:
                    LogicConds = GetLogicConditionsForBoolField();
                    Values = null;
                    break;
                // Every other data type, text included, is handled as a string field and offered
                // Include and Not Include only.
                default:
                    LogicConds = GetLogicConditionsForStringField();
                    Values = null;
                    break;
            }
        }

        /// <summary>
        /// Feature counterpart of GetBugFieldValuesAndLogicConds, with the same layout and the same
        /// null outputs for an unknown pick-list field.
        /// </summary>
        protected void GetFeatureFieldValuesAndLogicConds(MetaData FldMeta, out IDNames LogicConds,
                                                          out IDNames Values)
        {
            LogicConds = null;
            Values = null;
            switch (FldMeta.DataType)
            {
                case EnumDataType.Int:
                case EnumDataType.BigInt:
                case EnumDataType.Duration:
                case EnumDataType.Date:
                case EnumDataType.DateTime:
                    LogicConds = GetLogicConditionsForDateField();
                    Values = null;
                    break;
                case EnumDataType.PickList:
                    if (FldMeta.Customizable)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = FldMeta.CustomizableListValues;
                        break;
                    }
                    string fldName = FldMeta.FieldName;
                    // Feature statuses come from their own DataAccess call, separate from the bug
                    // status list.
                    if (fldName == MetaData.FEATURE_STATUS_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = DataAccess.GetFeatureStatus();
                    }
                    else if (fldName == MetaData.FEATURE_CATEGORY_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Categories cs = DataAccess.GetProjectCategories(p.ID);
                            foreach (Category c in cs)
                            {
                                IDName idname = new IDName();
                                idname.ID = c.ID;
                                idname.Name = c.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }
                    }
                    else if (fldName == MetaData.FEATURE_REQUEST_BY_FLD
                             || fldName == MetaData.FEATURE_MOIDFIED_BY_FLD
                             || fldName == MetaData.FEATURE_FINISH_BY_FLD
                             || fldName == MetaData.FEATURE_ASSIGNED_TO_FLD)
                    {
                        // Four user fields here: requested by, modified by, finished by and
                        // assigned to. Each is offered every user from GetAllUsers.
                        LogicConds = GetLogicConditionsForListField();
                        Values = DataAccess.GetAllUsers().ToIDNames();
                    }
                    else if (fldName == MetaData.FEATURE_REQUEST_IN_PRJ_FLD)
                    {
                        // Only the requested-in project field takes the project list. Each entry
                        // carries the project's own ID and name.
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            IDName idname = new IDName();
                            idname.ID = p.ID;
                            idname.Name = p.Name;
                            Values.Add(idname);
                        }

                    }
                    else if (fldName == MetaData.FEATURE_REQUEST_IN_VER_FLD
                             || fldName == MetaData.FEATURE_PLAN_IN_VER_FLD
                             || fldName == MetaData.FEATURE_FINISH_IN_VER_FLD)
                    {
                        // Three version fields share one list here: requested in, planned in and
                        // finished in. Each version is suffixed with its project name.
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Versions vs = p.Versions;
                            foreach (Version v in vs)
                            {
                                IDName idname = new IDName();
                                idname.ID = v.ID;
                                idname.Name = v.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }

                    }
                    break;
                case EnumDataType.Bool:
                    LogicConds = GetLogicConditionsForBoolField();
                    Values = null;
                    break;
                default:
                    LogicConds = GetLogicConditionsForStringField();
                    Values = null;
                    break;
            }
        }

        /// <summary>
        /// Task counterpart of GetBugFieldValuesAndLogicConds, with the same layout and the same
        /// null outputs for an unknown pick-list field.
        /// </summary>
        protected void GetTaskFieldValuesAndLogicConds(MetaData FldMeta, out IDNames LogicConds, out IDNames Values)
        {
            LogicConds = null;
            Values = null;
            switch (FldMeta.DataType)
            {
                case EnumDataType.Int:
                case EnumDataType.BigInt:
                case EnumDataType.Duration:
                case EnumDataType.Date:
                case EnumDataType.DateTime:
                    LogicConds = GetLogicConditionsForDateField();
                    Values = null;
                    break;
                case EnumDataType.PickList:
                    if (FldMeta.Customizable)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = FldMeta.CustomizableListValues;
                        break;
                    }
                    string fldName = FldMeta.FieldName;
                    // Task statuses come from GetTaskStatus, so their IDs are looked up in a list
                    // separate from the bug and feature statuses.
                    if (fldName == MetaData.TASK_STATUS_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = DataAccess.GetTaskStatus();
                    }
                    else if (fldName == MetaData.TASK_ASSIGNED_BY_FLD
                             || fldName == MetaData.TASK_COMPLETED_BY
                             || fldName == MetaData.TASK_MOIDFIED_BY_FLD
                             || fldName == MetaData.TASK_ASSIGNED_TO_FLD)
                    {
                        // Task user fields are assigned by, completed by, modified by and assigned
                        // to, and each is offered all users.
                        LogicConds = GetLogicConditionsForListField();
                        Values = DataAccess.GetAllUsers().ToIDNames();
                    }
                    else if (fldName == MetaData.TASK_CATEGORY_FLD)
                    {
                        // Task categories are gathered the same way as bug categories, one query
                        // per project, with the project name appended to each category name.
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Categories cs = DataAccess.GetProjectCategories(p.ID);
                            foreach (Category c in cs)
                            {
                                IDName idname = new IDName();
                                idname.ID = c.ID;
                                idname.Name = c.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }
                    }
                    else if (fldName == MetaData.TASK_PRJ_FLD)
                    {
                        // One project field and one version field cover tasks, listed in the same
                        // way as their bug counterparts.
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            IDName idname = new IDName();
                            idname.ID = p.ID;
                            idname.Name = p.Name;
                            Values.Add(idname);
                        }
                    }
                    else if (fldName == MetaData.TASK_VER_FLD)
                    {
                        LogicConds = GetLogicConditionsForListField();
                        Values = new IDNames();
                        foreach (Project p in UserState.CurUserProjects)
                        {
                            Versions vs = p.Versions;
                            foreach (Version v in vs)
                            {
                                IDName idname = new IDName();
                                idname.ID = v.ID;
                                idname.Name = v.Name + " (" + p.Name + ")";
                                Values.Add(idname);
                            }
                        }
                    }
                    break;
                case EnumDataType.Bool:
                    LogicConds = GetLogicConditionsForBoolField();
                    Values = null;
                    break;
                default:
                    LogicConds = GetLogicConditionsForStringField();
                    Values = null;
                    break;
            }
        }

        /// <summary>
        /// Admins may edit any filter. Everyone else may edit only a filter they created.
        /// </summary>
        public bool AllowToEditFilter(long FilterID)
        {
            // An admin returns true before any database call. Other users cost one creator lookup
            // per check.
            if(UserState.CurUser.IsAdmin)
            {
                return true;
            }
            IDName creater = DataAccess.GetFilterCreatedBy(FilterID);
            // Only the ID half of the returned pair is compared. The creator's name plays no part.
            return creater.ID == UserState.CurUser.ID;
        }


        /// <summary>
        /// Display text for operators offered in the filter UI. An operator value not listed here
        /// throws BLLException.
        /// </summary>
        protected string OperatorToString(EnumOperator opt)
        {
            // These strings become the Name of each operator pair shown in the UI. Saved
            // conditions are matched by the int ID, so changing a text here changes only the
            // label.
            switch (opt)
            {
                case EnumOperator.Equal:
                    return "Equal";
                case EnumOperator.Larger:
                    return "Larger than";
                case EnumOperator.Smaller:
                    return "Smaller than";
                case EnumOperator.SmallerEqual:
                    return "Smaller equal";
                case EnumOperator.LargerEqual:
                    return "Larger equal";
                case EnumOperator.NotEqual:
                    return "Not equal";
                case EnumOperator.Include:
                    return "Include";
                case EnumOperator.NotInclude:
                    return "Not Include";
                default:
                    throw new BLLException("Invalid Operator");
            }
        }


        /// <summary>
        /// Each operator's ID is its EnumOperator value cast to int, so a saved condition maps back
        /// to its operator.
        /// </summary>
        protected IDNames GetLogicConditionsForStringField()
        {
            // Each call returns a new list. A caller that edits one field's operator list does not
            // affect another field's list.
            IDNames _ids = new IDNames();
            _ids.Add(new IDName((int) EnumOperator.Include, OperatorToString(EnumOperator.Include)));
            _ids.Add(new IDName((int) EnumOperator.NotInclude, OperatorToString(EnumOperator.NotInclude)));
            return _ids;
        }


        /// <summary>
        /// Bool fields offer two entries with IDs (int)EnumOperator.Equal and
        /// (int)EnumOperator.NotEqual, labelled "Equal" and "Not equal".
        /// </summary>
        protected IDNames GetLogicConditionsForBoolField()
        {
            IDNames _ids = new IDNames();
            _ids.Add(new IDName((int) EnumOperator.Equal, OperatorToString(EnumOperator.Equal)));
            _ids.Add(new IDName((int) EnumOperator.NotEqual, OperatorToString(EnumOperator.NotEqual)));

            return _ids;
        }


        /// <summary>
        /// Also used for Int, BigInt and Duration fields, so these get ordering operators as well.
        /// </summary>
        protected IDNames GetLogicConditionsForDateField()
        {
            // The six entries are added in this fixed order, and the UI shows them in that order:
            // equality tests first, then the larger and smaller pairs.
            IDNames _ids = new IDNames();
            _ids.Add(new IDName((int) EnumOperator.Equal, OperatorToString(EnumOperator.Equal)));
            _ids.Add(new IDName((int) EnumOperator.NotEqual, OperatorToString(EnumOperator.NotEqual)));
            _ids.Add(new IDName((int) EnumOperator.Larger, OperatorToString(EnumOperator.Larger)));
            _ids.Add(new IDName((int) EnumOperator.LargerEqual, OperatorToString(EnumOperator.LargerEqual)));
            _ids.Add(new IDName((int) EnumOperator.Smaller, OperatorToString(EnumOperator.Smaller)));
            _ids.Add(new IDName((int) EnumOperator.SmallerEqual, OperatorToString(EnumOperator.SmallerEqual)));
            return _ids;
        }


        /// <summary>
        /// Pick lists offer only equality tests.
        /// </summary>
        protected IDNames GetLogicConditionsForListField()
        {
            // Holds the same two entries as the bool list, so a pick-list field and a bool field
            // offer identical operator choices.
            IDNames _ids = new IDNames();
            _ids.Add(new IDName((int) EnumOperator.Equal, OperatorToString(EnumOperator.Equal)));
            _ids.Add(new IDName((int) EnumOperator.NotEqual, OperatorToString(EnumOperator.NotEqual)));
            return _ids;
        }
    }
}
