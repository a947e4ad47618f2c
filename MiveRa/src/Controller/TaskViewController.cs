/*
 * Task screen controller: it checks project rights before reading, saving, inserting, assigning or
 * attaching to a task, stamps the current user as modifier, and builds the Assigned By and
 * Completed By drop lists through the base GetUsersForDropList. Field rights are looked up by
 * indexing the project Right with a metadata ID found by field name in the task metadata.
 */
using System;
using MiveRa.DAL;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;
using MiveRa.Controller;
using MiveRa.BLL.Query;
using MiveRa.Code;
using Version = MiveRa.BLL.Version;

namespace MiveRa.Controller
{
    public class TaskViewController : RecordViewController
    {
        public TaskViewController()
            : base()
        {
        }

        public override Attachments GetAttachments(long nRecID)
        {
            return _da.GetTaskAttachments(nRecID);
        }

        public override IDNames GetWorkflow(long nStatusID)
        {
            return _da.GetWorkflow(EnumListType.Task, nStatusID);
        }

        public Task GetTask(long nTaskID)
        {
            Task task = _da.GetTaskDetail(nTaskID);

            // A missing task is returned as null without a project check.
            if (task != null && !HasAccessToProject(task.ForProject.ID))
                throw new InvalidProjectException();

            return task;
        }

        public bool SaveTask(Task t)
        {
            if (!(UserState.GetProjectRight(t.ForProject.ID).TaskEdit))
                throw new PrivilegeException();

            t.ModifiedBy = this.UserState.CurUser.AsIdName();
            return _da.UpdateTask(t);
        }

        public bool InsertTask(Task t)
        {
            if (!(UserState.GetProjectRight(t.ForProject.ID).TaskAdd))
                throw new PrivilegeException();

            // When the session token checker's record limit check fails, nothing is inserted and
            // false comes back instead of an exception.
            if (!_Validator.CheckMaxRecord(_UserState, _AppSettings))
                return false;

            t.ModifiedBy = this.UserState.CurUser.AsIdName();
            return _da.InsertTask(t);
        }

        public bool AssignTaskToUser(Task t, long[] ids, bool bAutoAssign)
        {
            MetaData md = MetaDatas.GetByFieldName(MetaData.TASK_ASSIGNED_TO_FLD);
            // Needs the right on the Assigned To field unless bAutoAssign is set; a refusal
            // returns false rather than throwing.
            if (!(UserState.GetProjectRight(t.ForProject.ID)[md.ID] || bAutoAssign))
                return false;

            return (_da.AssignTaskToUser(t.ID, ids));
        }

        public IDNames GetTaskAssignedToUsers(long TaskID)
        {
            return _da.GetTaskAssignedToUsers(TaskID);
        }

        public IDNames GetForVers(Versions vers)
        {
            // Removes an entry with ID 0 from the front of the caller's list; vers must hold at
            // least one item. An All entry is then put first, so versions 0, 3, 4 give All, 3, 4.
            if (vers[0].ID == 0) //If BLLVersion[0] is no ver
                vers.RemoveAt(0);

            IDNames ret = new IDNames();
            foreach (Version v in vers)
            {
                ret.Add(new IDName(v.ID, v.Name));
            }
            ret.Insert(0, new IDName(_da.AllVersionId, "All"));
            return ret;
        }

        public IDNames GetAssignedBy(Task t, IDNames PrjUsers)
        {
            IDName curUser = new IDName(this._UserState.CurUser.ID, this._UserState.CurUser.UserName);
            Right r = this._UserState.GetProjectRight(t.ForProject.ID);
            MetaData aTaskStatus = MetaDatas.GetByFieldName(MetaData.TASK_STATUS_FLD);
            MetaData aTaskAssignedBy = MetaDatas.GetByFieldName(MetaData.TASK_ASSIGNED_BY_FLD);
            // The status right is passed as canEditStatus and the Assigned By right as
            // canEditUser; GetCompletedBy does the same with the Completed By field.
            return GetUsersForDropList(t.AssignedBy, curUser, PrjUsers, r[aTaskStatus.ID], r[aTaskAssignedBy.ID]);
        }

        public IDNames GetCompletedBy(Task t, IDNames PrjUsers)
        {
            IDName curUser = new IDName(this._UserState.CurUser.ID, this._UserState.CurUser.UserName);
            Right r = this._UserState.GetProjectRight(t.ForProject.ID);
            MetaData aTaskStatus = MetaDatas.GetByFieldName(MetaData.TASK_STATUS_FLD);
            MetaData aTaskCompletedBy = MetaDatas.GetByFieldName(MetaData.TASK_COMPLETED_BY);
            return GetUsersForDropList(t.CompeletedBy, curUser, PrjUsers, r[aTaskStatus.ID], r[aTaskCompletedBy.ID]);
        }

        public void SaveAttachment(Task t, Attachments attachments)
        {
            if (!(UserState.GetProjectRight(t.ForProject.ID).TaskEditAttachment))
                throw new PrivilegeException();

            // Each attachment is inserted with its own call, in list order.
            foreach (Attachment att in attachments)
            {
                _da.InsertTaskAttachment(t.ID, att);
            }
        }

        public MetaDatas MetaDatas
        {
            // Fetched from the data access layer on every read, so callers that look up several
            // fields query it each time.
            get { return _da.GetSystemTaskMetaDatas(); }
        }

        public MetaDataGroups MetaDataGroups
        {
            get { return _da.GetMetaDataGroups(EnumListType.Task); }
        }
    }
}
