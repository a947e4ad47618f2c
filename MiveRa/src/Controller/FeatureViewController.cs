/*
 * Connects the feature view to the data layer: each call goes to the inherited _da object, mostly
 * for a single feature id. Project rights from UserState gate access. Reading a feature from an
 * inaccessible project throws InvalidProjectException, and edits, inserts and attachment saves
 * throw PrivilegeException without the matching right, while assignment returns false instead.
 * Saves and inserts stamp ModifiedBy with the current user first. The version helpers turn a
 * Versions list into IDNames headed by an all-versions entry, and MetaDatas supplies the field
 * metadata whose IDs index a Right for per-field checks.
 */
namespace MiveRa.Controller
{
	using MiveRa.BLL;
	using MiveRa.DAL;
	using MiveRa.UI;
	using MiveRa.Utils;

	public class FeatureViewController : RecordViewController
	{
		public FeatureViewController()
			: base()
		{
		}

		public override Attachments GetAttachments(long nRecID)
		{
			return _da.GetFeatureAttachments(nRecID);
		}

		public override IDNames GetWorkflow(long nStatusID)
		{
			return _da.GetWorkflow(EnumListType.Feature, nStatusID);
		}

		public Feature GetFeature(long nFeatureID)
		{
			// A feature that is not found comes back as null without the access check; only a
			// found feature in an inaccessible project throws.
			Feature f = _da.GetFeatureDetail(nFeatureID);
			if (f != null && !HasAccessToProject(f.RequestedInPrj.ID))
			{
				throw new InvalidProjectException();
			}			
			return f;
		}

		public bool SaveFeature(Feature f)
		{
			if (!UserState.GetProjectRight(f.RequestedInPrj.ID).FeatureEdit)
			{
				throw new PrivilegeException();
			}
			
			f.ModifiedBy = UserState.CurUser.AsIdName();
			return _da.UpdateFeature(f);
		}

		public bool InsertFeature(Feature f)
		{
			if (!UserState.GetProjectRight(f.RequestedInPrj.ID).FeatureAdd)
			{
				throw new PrivilegeException();
			}

			// Runs after the rights check, so a missing FeatureAdd right throws even when this
			// check would also fail; when it fails, false is returned and nothing is stamped or
			// inserted.
			if (!_Validator.CheckMaxRecord(_UserState, _AppSettings))
				return false;

			f.ModifiedBy = UserState.CurUser.AsIdName();
			return _da.InsertFeature(f);
		}

		public bool AssignFeatureToUser(Feature f, long[] ids, bool bAutoAssign)
		{
			MetaData metaData = MetaDatas.GetByFieldName(MetaData.FEATURE_ASSIGNED_TO_FLD);
			Right right = UserState.GetProjectRight(f.RequestedInPrj.ID);
			// bAutoAssign bypasses the per-field right on the assigned-to field; without either,
			// nothing is written and false comes back.
			if (!right[metaData.ID] && !bAutoAssign)
			{
				return false;
			}
			return _da.AssignFeatureToUser(f.ID, ids);
		}

		public IDNames GetFeatureAssignedToUsers(long FeatureID)
		{
			return _da.GetFeatureAssignedToUsers(FeatureID);
		}

		public IDNames GetRequestedInVers(Versions vers)
		{
			// A leading entry with ID 0 is removed from the caller's own vers object, which is
			// changed in place, before the 'Next' entry carrying _da.AllVersionId is put first.
			if (vers[0].ID == 0)
			{
				vers.RemoveAt(0);
			}

			IDNames names = vers.AsIdNames();
			names.Insert(0, new IDName(_da.AllVersionId, "Next"));
			return names;
		}

		public IDNames GetPlannedInVers(Versions vers)
		{
			// Planned-in and finished-in lists share one builder, headed by an AllVersionId entry
			// with an empty name.
			return GetFinishedInVers(vers);
		}

		public IDNames GetFinishedInVers(Versions vers)
		{
			if (vers[0].ID == 0)
			{
				vers.RemoveAt(0);
			}
			IDNames names = vers.AsIdNames();
			names.Insert(0, new IDName(_da.AllVersionId, ""));
			return names;
		}

		public IDNames GetRequestedBy(Feature f, IDNames PrjUsers)
		{
			IDName curname = new IDName(_UserState.CurUser.ID, _UserState.CurUser.UserName);
			Right right = _UserState.GetProjectRight(f.RequestedInPrj.ID);
			MetaData metaDataStatus = MetaDatas.GetByFieldName(MetaData.FEATURE_STATUS_FLD);
			MetaData metaDataRequestedBy = MetaDatas.GetByFieldName(MetaData.FEATURE_REQUEST_BY_FLD);
			// The rights on the status field and on the requested-by field both go to
			// GetUsersForDropList, together with the feature's current value and the current user.
			return GetUsersForDropList(f.RequestedBy, curname, PrjUsers, right[metaDataStatus.ID], right[metaDataRequestedBy.ID]);
		}

		public IDNames GetFinishedBy(Feature f, IDNames PrjUsers)
		{
			IDName curname = new IDName(_UserState.CurUser.ID, _UserState.CurUser.UserName);
			Right right = _UserState.GetProjectRight(f.RequestedInPrj.ID);
			MetaData metaDataStatus = MetaDatas.GetByFieldName(MetaData.FEATURE_STATUS_FLD);
			MetaData metaDataFinishedBy = MetaDatas.GetByFieldName(MetaData.FEATURE_FINISH_BY_FLD);
			return GetUsersForDropList(f.FinishedBy, curname, PrjUsers, right[metaDataStatus.ID], right[metaDataFinishedBy.ID]);
		}

		public void SaveAttachment(Feature f, Attachments attachments)
		{
			Right right = UserState.GetProjectRight(f.RequestedInPrj.ID);
			if (!right.FeatureEditAttachment)
			{
				throw new PrivilegeException();
			}

			// Each attachment gets its own insert call, in list order.
			foreach (Attachment att in attachments)
			{
				_da.InsertFeatureAttachment(f.ID, att);
			}
		}

		public MetaDatas MetaDatas
		{
			// Fetched from the data layer on every read, so each use in the methods above makes a
			// new GetSystemFeatureMetaDatas call.
			get { return _da.GetSystemFeatureMetaDatas(); }
		}

		public MetaDataGroups MetaDataGroups
		{
			get { return _da.GetMetaDataGroups(EnumListType.Feature); }
		}
	}
}
