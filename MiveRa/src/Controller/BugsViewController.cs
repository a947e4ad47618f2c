using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.DAL;
using MiveRa.UI;

namespace MiveRa.Controller
{
	/// <summary>
	/// controller of the bug list view
	/// </summary>
	public class BugsViewController : ListViewController
	{
		/// <summary>
		/// constructor
		/// </summary>
		public BugsViewController()
			: base()
		{
		}

		/// <summary>
		/// get searchable controls
		/// </summary>
		/// <returns></returns>
		public override MetaDatas SearchCtrlFields
		{
			get
			{
				// The "All" pseudo-field with ID 0 heads the list of searchable fields.
				MetaDatas fields = _da.GetSystemBugMetaDatas().SearchableMetaData;
				MetaData md = new MetaData(MiveRa.UI.EnumListType.Bug);
				md.ID = 0;
				md.DisplayName = "All";
				fields.Insert(0, md);
				return fields;
			}
		}

		/// <summary>
		/// The bug list can be filtered in various way
		/// </summary>
		/// <returns></returns>
		public override IDNames DisplayedFilters
		{
			get
			{
				// The "None" entry with ID 0 is placed first to mean no filter.
				Filters filters = _da.GetUserBugFilters(UserState.CurUser.ID);
				IDNames idnames = filters.ConvertToIDNames();
				IDName name = new IDName();
				name.ID = 0;
				name.Name = "None";
				idnames.Insert(0, name);

				return idnames;
			}
		}

		/// <summary>
		/// get the count of the bugs based on the condtions
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public override long GetRecordsCount(ConditionsSet conditions)
		{
			return _da.GetBugCount(conditions);
		}

		/// <summary>
		/// delete the selected bugs
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public override bool DeleteRecords(IDNames ids)
		{
			// The right is checked before the count, so an empty selection still throws for a user
			// without the delete right.
			if (!this.UserState.CurProjectRight.BugDelete)
			{
				throw new PrivilegeException();
			}

			// Returns false when the selection is empty.
			if (ids.Count >0 )
			{
				_da.DeleteBugs(ids);
				return true;
			}

			return false;
		}

		/// <summary>
		/// get current visible columns
		/// </summary>
		/// <returns></returns>
		public override GridColumns VisibleColumns
		{
			get
			{
				return _da.GetUserVisibleBugColumns(_UserState.CurUser.ID);
			}
		}

		/// <summary>
		/// Create a condiiton based on current filter user selected from drop down boxes
		/// default is All project
		/// </summary>
		/// <param name="CurPrjID"></param>
		/// <param name="CurVerID"></param>
		/// <returns></returns>
		public override Conditions CreateProjectVersionConditions(long CurPrjID, long CurVerID)
		{
			// An inaccessible project id is rejected before any condition is built.
			if (!this.HasAccessToProject(CurPrjID))
			{
				throw new InvalidProjectException();
			}

			Projects UserPrjs = this.UserState.CurUserProjects;
			long AllVerID = _da.AllVersionId;

			return ConditionBuilder.CreateProjectVersionForBug(CurPrjID, CurVerID, AllVerID, UserPrjs, MetaDatas);
		}

		/// <summary>
		/// return a list of bugs which match the condition
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public BugList GetRecords(int nPage, SortColumn sortCol, ConditionsSet conditions)
		{
			// The bug read right on the current project is required before a page is fetched.
			if (!this.UserState.CurProjectRight.BugRead)
			{
				throw new PrivilegeException();
			}

			int nRows = _UserState.CurUserOption.RecNumPerPage;
			return _da.GetBugList(nPage, nRows, sortCol, conditions);
		}

		/// <summary>
		/// return the category meta
		/// </summary>
		/// <returns></returns>
		public override MetaData GetCategoryMetaData()
		{
			return _da.GetSystemBugMetaDatas().GetByFieldName(MiveRa.BLL.MetaData.BUG_CATEGORY_FLD);
		}

		/// <summary>
		/// return the meta datas
		/// </summary>
		/// <returns></returns>
		public override MetaDatas MetaDatas
		{
			get
			{
				return _da.GetSystemBugMetaDatas();
			}
		}
	}
}
