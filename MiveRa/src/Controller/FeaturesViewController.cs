/*
 * Supplies the feature list view with its data through the data access object _da: searchable
 * fields, saved filters, visible columns, counts, paged records and deletion. Reading and deleting
 * first check the current project's feature rights and throw PrivilegeException when they are
 * missing. Building project/version conditions first requires access to the project.
 */
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;

namespace MiveRa.Controller
{
	/// <summary>
	/// Summary description for FeaturesViewController.
	/// </summary>
	public class FeaturesViewController : ListViewController
	{
		public FeaturesViewController()
		{
		}

		public override MetaDatas SearchCtrlFields
		{
			get
			{
				// A pseudo-field with ID 0 named "All" goes first so the search control can offer
				// every field at once; it is inserted into the list returned by the data access
				// call.
				MetaDatas metas = _da.GetSystemFeatureMetaDatas().SearchableMetaData;
				MetaData allFields = new MetaData(EnumListType.Feature);
				allFields.ID = 0;
				allFields.DisplayName = "All";
				metas.Insert(0, allFields);
				return metas;
			}
		}

		public override IDNames DisplayedFilters
		{
			get
			{
				// A "None" entry with ID 0 heads the list so the user can pick no filter.
				Filters filters = _da.GetUserFeatureFilters(UserState.CurUser.ID);
				IDNames names = filters.ConvertToIDNames();
				IDName none = new IDName();
				none.ID = 0;
				none.Name = "None";
				names.Insert(0, none);
				return names;
			}
		}

		public override long GetRecordsCount(ConditionsSet conditions)
		{
			return _da.GetFeatureCount(conditions);
		}

		public override bool DeleteRecords(IDNames ids)
		{
			if(UserState.CurProjectRight.FeatureDelete == false)
			{
				throw new PrivilegeException();
			}
			// The privilege check runs first; an empty ID list then deletes nothing and returns
			// false.
			if(ids.Count > 0)
			{
				_da.DeleteFeatures(ids);
				return true;
			}
			return false;
		}

		public override GridColumns VisibleColumns
		{
			get
			{
				return _da.GetUserVisibleFeatureColumns(_UserState.CurUser.ID);
			}
		}

		public override Conditions CreateProjectVersionConditions(long CurPrjID, long CurVerID)
		{
			if(!HasAccessToProject(CurPrjID))
			{
				throw new InvalidProjectException();
			}
			Projects projects = UserState.CurUserProjects;
			// The ID that stands for all versions comes from the data layer and is handed to the
			// condition builder along with the user's projects.
			long AllVersionId = _da.AllVersionId;
			return ConditionBuilder.CreateProjectVersionForFeature(CurPrjID, CurVerID, AllVersionId,
				projects, MetaDatas);
		}

		public FeatureList GetRecords(int nPage, SortColumn sortCol, ConditionsSet conditions)
		{
			if(UserState.CurProjectRight.FeatureRead == false)
			{
				throw new PrivilegeException();
			}
			// The page size comes from the user's RecNumPerPage option; nPage is passed on
			// unchanged.
			int size = _UserState.CurUserOption.RecNumPerPage;
			return _da.GetFeatureList(nPage, size, sortCol, conditions);
		}

		public override MetaData GetCategoryMetaData()
		{
			return _da.GetSystemFeatureMetaDatas().GetByFieldName(MetaData.FEATURE_CATEGORY_FLD);
		}

		public override MetaDatas MetaDatas
		{
			get
			{
				return _da.GetSystemFeatureMetaDatas();
			}
		}
	}
}
