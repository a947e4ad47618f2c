/*
 * Serves the bug view by passing reads and writes through to the data access object held by the
 * base controller. Before a write it checks the current user's rights on the bug's project. Rights
 * come from the project the bug was reported in, so ReportedInPrj must be set before saving,
 * inserting, assigning or attaching. Missing edit, add or attachment rights throw
 * PrivilegeException, while an assignment without the right returns false.
 */
namespace MiveRa.Controller {
	using MiveRa.BLL;
	using MiveRa.DAL;
	using MiveRa.Utils;

	public class BugViewController : RecordViewController {
		public BugViewController() {
		}

		public override Attachments GetAttachments(long nRecID) {
			return _da.GetBugAttachments(nRecID);
		}

		public override IDNames GetWorkflow(long nStatusID) {
			return _da.GetWorkflow(MiveRa.UI.EnumListType.Bug, nStatusID);
		}

		public Bug GetBug(long nBugID) {
			Bug bug = _da.GetBugDetail(nBugID);
			// A missing bug is returned as null. Only a bug that was found is checked against the
			// user's project access.
			if (bug != null && !this.HasAccessToProject(bug.ReportedInPrj.ID)) {
				throw new InvalidProjectException();
			}

			return bug;
		}

		public bool SaveBug(Bug b) {
			if (!UserState.GetProjectRight(b.ReportedInPrj.ID).BugEdit) {
				throw new PrivilegeException();
			}

			// Stamps the current user as the last modifier before the update is sent.
			b.ModifiedBy = UserState.CurUser.AsIdName();
			return _da.UpdateBug(b);
		}

		public bool InsertBug(Bug b) {
			if (!UserState.GetProjectRight(b.ReportedInPrj.ID).BugAdd) {
				throw new PrivilegeException();
			}

			// When the record limit check fails, the bug is not inserted and false is returned
			// instead of an exception.
			if (!_Validator.CheckMaxRecord(_UserState, _AppSettings)) {
				return false;
			}

			b.ModifiedBy = UserState.CurUser.AsIdName();
			return _da.InsertBug(b);
		}

		public bool AssignBugToUser(Bug bug, long[] ids, bool bAutoAssign) {
			MetaData md = MetaDatas.GetByFieldName(MetaData.BUG_ASSIGNED_TO_FLD);
			// The right is looked up by the assigned-to field's metadata ID. bAutoAssign lets the
			// assignment through even without that right.
			if (!(UserState.GetProjectRight(bug.ReportedInPrj.ID)[md.ID] || bAutoAssign)) {
				return false;
			}

			return _da.AssignBugToUser(bug.ID, ids);
		}

		public IDNames GetBugAssignedToUsers(long BugID) {
			return _da.GetBugAssignedToUsers(BugID);
		}

		public IDNames Severity {
			get {
				return _da.GetSeverity();
			}
		}

		public IDNames Reproduced {
			get {
				return _da.GetReproduced();
			}
		}

		public IDNames GetReportedInVers(Versions vers) {
			// remove the first empty record inserted by database
			if (vers[0].ID == 0) {
				vers.RemoveAt(0);
			}

			IDNames idNames = vers.AsIdNames();
			idNames.Insert(0, new IDName(_da.AllVersionId, "All"));
			return idNames;
		}

		public IDNames GetResolvedInVers(IDNames vers) {
			// remove the first empty record inserted by database
			if (vers[0].ID == 0) {
				vers.RemoveAt(0);
			}

			// Copies into a new list before adding the blank all-versions entry, so only the
			// removal of the ID 0 entry touches the caller's list.
			IDNames idNames = new IDNames();
			idNames.AddRange(vers);
			idNames.Insert(0, new IDName(_da.AllVersionId, ""));
			return idNames;
		}

		public IDNames GetReportedBy(Bug b, IDNames PrjUsers) {
			IDName self = new IDName(_UserState.CurUser.ID, _UserState.CurUser.UserName);
			Right right = _UserState.GetProjectRight(b.ReportedInPrj.ID);
			MetaData statusMeta = MetaDatas.GetByFieldName(MetaData.BUG_STATUS_FLD);
			MetaData reportedByMeta = MetaDatas.GetByFieldName(MetaData.BUG_REPORTED_BY_FLD);
			// The drop list depends on two rights: one on the status field and one on the
			// reported-by field. The resolved-by and verified-by methods below repeat this pattern
			// with their own field.
			return GetUsersForDropList(b.ReportedBy, self, PrjUsers, right[statusMeta.ID], right[reportedByMeta.ID]);
		}

		public IDNames GetResolvedBy(Bug b, IDNames PrjUsers) {
			IDName self = new IDName(_UserState.CurUser.ID, _UserState.CurUser.UserName);
			Right right = _UserState.GetProjectRight(b.ReportedInPrj.ID);
			MetaData statusMeta = MetaDatas.GetByFieldName(MetaData.BUG_STATUS_FLD);
			MetaData resolvedMeta = MetaDatas.GetByFieldName(MetaData.BUG_RESOLVED_BY_FLD);
			return GetUsersForDropList(b.ResolvedBy, self, PrjUsers, right[statusMeta.ID], right[resolvedMeta.ID]);
		}

		public IDNames GetVerifiedBy(Bug b, IDNames PrjUsers) {
			IDName self = new IDName(_UserState.CurUser.ID, _UserState.CurUser.UserName);
			Right right = _UserState.GetProjectRight(b.ReportedInPrj.ID);
			MetaData statusMeta = MetaDatas.GetByFieldName(MetaData.BUG_STATUS_FLD);
			MetaData verifiedMeta = MetaDatas.GetByFieldName(MetaData.BUG_VERIFIED_BY_FLD);
			return GetUsersForDropList(b.VerifiedBy, self, PrjUsers, right[statusMeta.ID], right[verifiedMeta.ID]);
		}

		public void SaveAttachment(Bug bug, Attachments attachments) {
			if (!UserState.GetProjectRight(bug.ReportedInPrj.ID).BugEditAttachment) {
				throw new PrivilegeException();
			}

			// Attachments are inserted one at a time after a single right check.
			foreach (Attachment att in attachments) {
				_da.InsertBugAttachment(bug.ID, att);
			}
		}

		/// <summary>
		/// Each read calls the data layer again, so GetReportedBy and the similar methods fetch the
		/// metadata twice.
		/// </summary>
		public MetaDatas MetaDatas { get { return _da.GetSystemBugMetaDatas(); } }
		public MetaDataGroups MetaDataGroups {
			get {
				return _da.GetMetaDataGroups(MiveRa.UI.EnumListType.Bug);
			}
		}
	} // end of class
} // end of namespace
