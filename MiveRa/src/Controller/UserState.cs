using MiveRa.DAL;
using MiveRa.UI;
using MiveRa.BLL;
using MiveRa.BLL.Query;
using MiveRa.Utils;
using MiveRa.Code;

namespace MiveRa.Controller
{
	/// <summary>
	/// Per-user session state: the data access object, the current project, version and category,
	/// the user, sort and paging choices, and project edits that are still pending.
	/// </summary>
	public interface IUserState
	{
		#region 所有数据存取的工具都必须先实现此接口
		/// <summary>
		/// Every data access tool must implement this interface first.
		/// </summary>
		IDataAccess DataAccess{ get; set; }
		#endregion
		#region 当前用户的状态数据
		/// <summary>
		/// Current user's current project right.
		/// </summary>
		Right CurProjectRight
		{
			get;
		}
		/// <summary>
		/// Current selected project ID.
		/// </summary>
		long CurProjectID
		{
			get;
		}
		/// <summary>
		/// Current selected version ID.
		/// </summary>
		long CurVersionID
		{
			get;
			set;
		}
		/// <summary>
		/// Current selected category Id.
		/// </summary>
		long CurCategoryID
		{
			get;
			set;
		}
		/// <summary>
		/// Current logged in user.
		/// </summary>
		User CurUser
		{
			get;set;
		}
		/// <summary>
		/// Current logged in user's projects.
		/// </summary>
		Projects CurUserProjects
		{
			get;set;
		}

		SortColumn CurSortColForBugList
		{
			get;set;
		}
		SortColumn CurSortColForFeatureList
		{
			get;set;
		}
		SortColumn CurSortColForTaskList
		{
			get;set;
		}

		UserOption CurUserOption
		{
			get;set;
		}
		/// <summary>
		/// Whether project treeview is shown.
		/// </summary>
		bool DisplayProjectPane
		{
			get;set;
		}
		#endregion
		#region 项目设置
		/// <summary>
		/// 在项目界面上编辑的Versions.
		/// </summary>
		Versions EditVersions
		{
			get;set;
		}
		/// <summary>
		/// Versions removed during project editing, kept until the edit is saved.
		/// </summary>
		Versions DeletedVersions
		{
			get;set;
		}

		Project EditProject
		{
			get;set;
		}
		Categories EditCategories
		{
			get;set;
		}
		Categories DeletedCategories
		{
			get;set;
		}
		#endregion
		// Token string from Client side.
		string SessionToken{get;set;}
		IDisplayTrialInfo Display{get;}
		/// <summary>
		/// Changes the project and the version together, so the right and the IDs stay consistent.
		/// </summary>
		void ChangeCurrentProject( long PrjID, long VerID );

		Right GetProjectRight( long PrjID );


        #region Bug View
        int CurrentPageInBugView { get; set; }
        long CurrentFilterIdInBugView { get; set; }
        #endregion Bug View

        #region Feature View
        int CurrentPageInFeatureView { get; set; }
        long CurrentFilterIdInFeatureView { get; set; }
        #endregion Feature View

        #region Task View
        int CurrentPageInTaskView { get; set; }
        long CurrentFilterIdInTaskView { get; set; }
        #endregion Task View

        QuickSearchKeyword BugQuickSearchKeyWord { get; set; }
        QuickSearchKeyword FeatureQuickSearchKeyWord { get; set; }
        QuickSearchKeyword TaskQuickSearchKeyWord { get; set; }
	}

    /// <summary>
    /// A tab's display name and its URL.
    /// </summary>
    public struct STab
	{
		public string strName;
		public string strUrl;
	}

}
