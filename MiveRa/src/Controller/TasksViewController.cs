using MiveRa.BLL;
using MiveRa.Utils;
using MiveRa.DAL;
using MiveRa.UI;

namespace MiveRa.Controller
{
	/// <summary>
	/// controller of the task list view
	/// </summary>
	public class TasksViewController : ListViewController
	{
		/// <summary>
		/// constructor
		/// </summary>
		public TasksViewController()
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
				// The "All" entry with ID 0 is inserted at the front, so real searchable fields
				// start at index 1.
				MetaDatas fields = _da.GetSystemTaskMetaDatas().SearchableMetaData;
				MetaData md = new MetaData(MiveRa.UI.EnumListType.Task);
				md.ID = 0;
				md.DisplayName = "All";
				fields.Insert(0, md);
				return fields;
			}
		}

		/// <summary>
		/// The record list can be filtered in various way
		/// </summary>
		/// <returns></returns>
		public override IDNames DisplayedFilters
		{
			get
			{
				// The "None" entry with ID 0 comes first, so ID 0 always means no filter is
				// applied.
				Filters filters = _da.GetUserTaskFilters(UserState.CurUser.ID);
				IDNames idnames = filters.ConvertToIDNames();
				IDName name = new IDName();
				name.ID = 0;
				name.Name = "None";
				idnames.Insert(0, name);

				return idnames;
			}
		}

		/// <summary>
		/// get the count of the records based on the condtions
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public override long GetRecordsCount(ConditionsSet conditions)
		{
			return _da.GetTaskCount(conditions);
		}

		/// <summary>
		/// delete the selected tasks
		/// </summary>
		/// <param name="ids"></param>
		/// <returns></returns>
		public override bool DeleteRecords(IDNames ids)
		{
			// The delete right is checked before the empty-list test, so a user without the right
			// gets an exception even for an empty selection.
			if (!this.UserState.CurProjectRight.TaskDelete)
			{
				throw new PrivilegeException();
			}

			// Returns false when nothing is selected, without calling the data layer.
			if (ids.Count >0 )
			{
				_da.DeleteTasks(ids);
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
				return _da.GetUserVisibleTaskColumns(_UserState.CurUser.ID);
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
			// An inaccessible project is rejected before the conditions are built. The
			// all-projects id then narrows to projects with task read rights.
			if (!this.HasAccessToProject(CurPrjID))
			{
				throw new InvalidProjectException();
			}

			Projects UserPrjs = this.UserState.CurUserProjects;
			long AllVerID = _da.AllVersionId;
			return ConditionBuilder.CreateProjectVersionForTask(CurPrjID, CurVerID, AllVerID, UserPrjs, this.MetaDatas);
		}

		/// <summary>
		/// return a list of tasks which match the condition
		/// </summary>
		/// <param name="conditions"></param>
		/// <returns></returns>
		public TaskList GetRecords(int nPage, SortColumn sortCol, ConditionsSet conditions)
		{
			// The read right of the current project is checked before fetching a page.
			if (!this.UserState.CurProjectRight.TaskRead)
			{
				throw new PrivilegeException();
			}

			// The page size comes from the user's own option.
			int nRows = _UserState.CurUserOption.RecNumPerPage;
			return _da.GetTaskList(nPage, nRows, sortCol, conditions);
		}

		/// <summary>
		/// return the category metadata
		/// </summary>
		/// <returns></returns>
		public override MetaData GetCategoryMetaData()
		{
			return _da.GetSystemTaskMetaDatas().GetByFieldName(MiveRa.BLL.MetaData.TASK_CATEGORY_FLD);
		}

		/// <summary>
		/// return the meta data
		/// </summary>
		/// <returns></returns>
		public override MetaDatas MetaDatas
		{
			get
			{
				return _da.GetSystemTaskMetaDatas();
			}
		}
	}
}
