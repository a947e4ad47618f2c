/*
 * Keeps per-user web state in the ASP.NET session of the page given to the constructor. That state
 * covers the logged-in user, their projects and current rights, and the current project, version
 * and category. It also holds list sort columns, paging and filter positions, quick-search
 * keywords, edit buffers for versions, categories and a project, the tab list, allowed pages and a
 * random session token. Each property reads or writes one named session slot, so values persist
 * across requests and across instances built on the same session. Getters behave differently when
 * a slot is empty: some throw BLLException, some return a default, some store a new default first,
 * and some return null. DataAccess must be set before the sort-column defaults exist and before
 * CurUserOption or ChangeCurrentProject query data.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Collections;
using System.Security.Cryptography;
using MiveRa.DAL;
using MiveRa.Controller;
using MiveRa.BLL;
using MiveRa.Utils;
using NorroVik.UserControls;
using MiveRa.UI;

namespace MiveRa.Controller
{
    public class AspUserState : IUserState
    {
        private Page _Page = null;
        private IDataAccess _da = null;
        private DisplayTrialInfo _Display;

        /// <summary>
        /// Default sort-column metadata for the three list kinds. It is filled only by the
        /// DataAccess setter, so it stays null until that setter runs.
        /// </summary>
        private MetaData _defaultBugSortColMetaData;
        private MetaData _defaultFeatureSortColMetaData;
        private MetaData _defaultTaskSortColMetaData;

        /// <summary>
        /// Session key names, one per property. Changing a value changes which slot is used, and
        /// values already stored under the old key in live sessions are no longer found.
        /// </summary>
        private string _strCurRight     = "CurUserRight";
        private string _strCurPrjID     = "CurProjectID";
        private string _strCurVerID     = "CurVersionID";
        private string _strCurCatID     = "CurCategoryID";
        private string _strProjects     = "CurProjects";
        private string _strCurUser      = "CurUser";
        private string _strBugSorCol    = "BugCurSortColumn";
        private string _strFeatureSorCol = "FeatureCurSortColumn";
        private string _strTaskSorCol   = "TaskCurSortColumn";
        private string _strUserOption   = "UserOption";
        private string _strShowPrjPane  = "ShowProjectPane";
        private string _strUserTabs     = "UserTabs";
        private string _strAllowedPages = "AllowedPages";
        private string _strVersions     = "EditVersions";
        private string _strDelVersions  = "DelVersions";
        private string _strEditProject  = "EditProject";
        private string _strSessionToken = "Login";
        private string _strEditCategories = "EditCategories";
        private string _strDeletedCategories = "DelCategories";
        private string _strCurBugFilter = "CurrentBugFilter";
        private string _strCurBugPage = "CurrentBugPage";

        private string _strCurFeatureFilter = "CurrentFeatureFilter";
        private string _strCurFeaturePage = "CurrentFeaturePage";

        private string _strCurTaskFilter = "CurrentTaskFilter";
        private string _strCurTaskPage = "CurrentTaskPage";

        /// <summary>
        /// Session keys for the three quick-search keywords.
        /// </summary>
        private readonly string BUG_QUICKSEARCH = "BugQuickSearch";
        private readonly string FEATURE_QUICKSEARCH = "FeatureQuickSearch";
        private readonly string TASK_QUICKSEARCH = "TaskQuickSearch";

        /// <summary>
        /// The DisplayTrialInfo instance shares the same page, so its Display and redirect act on
        /// this request.
        /// </summary>
        public AspUserState(Page page)
        {
            _Page = page;
            _Display = new DisplayTrialInfo(page);

        }

        /// <summary>
        /// Same test as HasLogin: a user counts as set when anything is stored under the
        /// current-user key.
        /// </summary>
        public bool IsUserSet
        {
            get { return _Page.Session[_strCurUser] != null; }
        }

        public IDataAccess DataAccess
        {
            get { return _da; }
            // Setting the data access also looks up the ID field metadata of bugs, features and
            // tasks as the default sort columns. A null value therefore fails here.
            set {
                _da = value;
                _defaultBugSortColMetaData = _da.GetSystemBugMetaDatas().GetByFieldName(MetaData.BUG_ID_FLD);
                _defaultFeatureSortColMetaData = _da.GetSystemFeatureMetaDatas().GetByFieldName(MetaData.FEATURE_ID_FLD);
                _defaultTaskSortColMetaData = _da.GetSystemTaskMetaDatas().GetByFieldName(MetaData.TASK_ID_FLD);
            }
        }
        #region Properties
        /// <summary>
        /// Throws rather than returning a default, so reading it before ChangeCurrentProject or
        /// another setter has stored a Right fails with BLLException.
        /// </summary>
        public Right CurRight
        {
            get
            {
                Object o = _Page.Session[_strCurRight];
                if(o == null)
                {
                    throw new BLLException("Current user's right is not set");
                }

                return (Right)o;
            }
            set
            {
                _Page.Session[_strCurRight] = value;
            }
        }

        /// <summary>
        /// Has no setter. The slot is written only by ChangeCurrentProject, which stores a long,
        /// and the unboxing cast below requires exactly that type.
        /// </summary>
        public long CurProjectID
        {
            get
            {
                Object o = _Page.Session[_strCurPrjID];
                if(o == null)
                {
                    throw new BLLException("Current project is not set");
                }
                return (long)o;
            }

        }

        public long CurVersionID
        {
            get
            {
                Object o = _Page.Session[_strCurVerID];
                if (o == null)
                {
                    throw new BLLException("Current version is not set, please select a current version first.");
                }
                return (long)o;
            }

            set
            {
                _Page.Session[_strCurVerID] = value;
            }

        }
        public long CurCategoryID
        {
            get
            {
                Object o = _Page.Session[_strCurCatID];
                // An empty slot means category 0. ChangeCurrentProject also resets the category to
                // 0 whenever the project changes.
                if (o == null) return 0L; // default is always 0
                return (long)o;
            }
            set
            {
                _Page.Session[_strCurCatID] = value;
            }
        }

        public User CurUser
        {
            get
            {
                Object o = _Page.Session[_strCurUser];
                if (o == null)
                {
                    throw new BLLException("Cannot find current user. You need to login first");
                }

                return (User)o;
            }
            set
            {
                _Page.Session[_strCurUser] = value;
            }
        }

        /// <summary>
        /// Only a missing slot throws. An empty Projects collection is returned normally, and
        /// ChangeCurrentProject treats that case specially.
        /// </summary>
        public Projects CurUserProjects
        {
            get
            {
                Object o = _Page.Session[_strProjects];
                if (o == null)
                {
                    throw new BLLException("Current user is not assigned to any projects, please contact your administrator");
                }

                return (Projects)o;
            }
            set
            {
                _Page.Session[_strProjects] = value;
            }
        }

        /// <summary>
        /// Each of the three sort-column properties goes through GetCurSortColumn with its own key
        /// and default. A default is never written back to the session.
        /// </summary>
        public SortColumn CurSortColForBugList
        {
            get
            {
                return GetCurSortColumn(_strBugSorCol, _defaultBugSortColMetaData);
            }
            set
            {
                SetCurSortColumn(_strBugSorCol, value);
            }
        }

        public SortColumn CurSortColForFeatureList
        {
            get
            {
                return GetCurSortColumn(_strFeatureSorCol, _defaultFeatureSortColMetaData);
            }
            set
            {
                SetCurSortColumn(_strFeatureSorCol, value);
            }
        }

        public SortColumn CurSortColForTaskList
        {
            get
            {
                return GetCurSortColumn(_strTaskSorCol, _defaultTaskSortColMetaData);
            }
            set
            {
                SetCurSortColumn(_strTaskSorCol, value);
            }
        }

        public UserOption CurUserOption
        {
            get
            {
                // Loaded from the data layer on first read and cached in the session. This needs
                // CurUser and DataAccess. A null result is not cached, so the next read queries
                // again.
                UserOption op = (UserOption)_Page.Session[_strUserOption];
                if (op == null)
                {
                    op = _da.GetUserOption(this.CurUser.ID);
                    _Page.Session[_strUserOption] = op;
                }
                return op;
            }
            set
            {
                _Page.Session[_strUserOption] = value;
            }
        }
        public bool DisplayProjectPane
        {
            get
            {
                // First read stores true, so the pane is shown by default and later reads find a
                // stored value.
                Object o = _Page.Session[_strShowPrjPane];
                if (o == null)
                {
                    _Page.Session[_strShowPrjPane] = true;
                    return true;
                }

                return (bool)o;

            }
            set
            {
                _Page.Session[_strShowPrjPane] = value;
            }
        }

        /// <summary>
        /// Null until SetUserTabs or this setter stores an array.
        /// </summary>
        public SPageUrl[] Tabs
        {
            get
            {
                return (SPageUrl[])this._Page.Session[_strUserTabs];
            }
            set
            {
                this._Page.Session[_strUserTabs] = value;
            }
        }

        /// <summary>
        /// Returns null when nothing is stored. DeletedVersions, by contrast, creates and stores an
        /// empty collection so callers can add to it directly.
        /// </summary>
        public Versions EditVersions
        {
            get
            {
                return (Versions)_Page.Session[_strVersions];
            }
            set
            {
                _Page.Session[_strVersions] = value;
            }
        }

        public Versions DeletedVersions
        {
            get
            {
                Object o = _Page.Session[_strDelVersions];
                if (o == null)
                {
                    o = new Versions();
                    _Page.Session[_strDelVersions] = o;
                }

                return (Versions)o;
            }
            set
            {
                _Page.Session[_strDelVersions] = value;
            }
        }

        public Project EditProject
        {
            get
            {
                return (Project)_Page.Session[_strEditProject];
            }
            set
            {
                _Page.Session[_strEditProject] = value;
            }
        }
        /// <summary>
        /// With no stored column, returns a new ascending SortColumn on the default metadata.
        /// Because it is not stored, each read returns a fresh instance until the setter is called.
        /// </summary>
        private SortColumn GetCurSortColumn(string sessionKey,MetaData defaultSortColMetaData)
        {
            Object o = _Page.Session[sessionKey];
            if(o == null)
            {
                return new SortColumn(defaultSortColMetaData,EnumSort.Asc);
            }
            return (SortColumn)o;
        }
        private void SetCurSortColumn(string sessionKey, SortColumn col)
        {
            _Page.Session[sessionKey] = col;
        }


        /// <summary>
        /// Builds the tab list from the current user and rights and stores it in Tabs. Admins
        /// always get the same seven tabs, including the admin pages, whatever their rights. Other
        /// users get one tab per read right, always in the order Bugs, Features, Tasks.
        /// </summary>
        public void SetUserTabs()
        {
            SPageUrl[] array;
            int i;

            if(this.CurUser.IsAdmin)
            {
                array = new SPageUrl[7];
                i = 0;
                array[i].strName = "Bugs";
                // The post-increment sits on the second assignment, so both fields of an element
                // are written before the index moves on.
                array[i++].strUrl = "~/Bugs.aspx";
                array[i].strName = "Features";
                array[i++].strUrl = "~/Features.aspx";
                array[i].strName = "Tasks";
                array[i++].strUrl = "~/Tasks.aspx";
                array[i].strName = "Projects";
                array[i++].strUrl = "~/Admin/Projects.aspx";
                array[i].strName = "Users";
                array[i++].strUrl = "~/Admin/Users.aspx";
                array[i].strName = "Roles";
                array[i++].strUrl = "~/Admin/Roles.aspx";
                array[i].strName = "Workflow";
                array[i++].strUrl = "~/Admin/Workflow.aspx";
                this.Tabs = array;
                return;
            }

            Right r = this.CurRight;
            // Counts the read rights first so the array fits exactly. Example: BugRead and
            // TaskRead true with FeatureRead false gives a size of 2, holding Bugs then Tasks.
            int nDefNum = 0;
            if (r.BugRead) nDefNum++;
            if (r.FeatureRead) nDefNum++;
            if (r.TaskRead) nDefNum++;


            array = new SPageUrl[nDefNum];
            // The counter is reused as the write index for the fill pass, which tests the rights
            // in the same order as the count.
            nDefNum = 0;
            if (r.BugRead)
            {
                array[nDefNum].strName = "Bugs";
                array[nDefNum++].strUrl = "~/Bugs.aspx";
            }

            if (r.FeatureRead)
            {
                array[nDefNum].strName = "Features";
                array[nDefNum++].strUrl = "~/Features.aspx";
            }
            if (r.TaskRead)
            {
                array[nDefNum].strName = "Tasks";
                array[nDefNum++].strUrl = "~/Tasks.aspx";
            }

            this.Tabs = array;
        }

        /// <summary>
        /// Admins pass without consulting AllowedPages. That table is filled only for non-admins by
        /// SetUserAllowedPages, which must have run before this is called for a non-admin user.
        /// </summary>
        public bool IsPageAllowd(string strPage)
        {
            if (CurUser.IsAdmin)
                return true;
            return AllowedPages.ContainsKey(strPage);
        }



        /// <summary>
        /// Keys are bare page file names and the values are unused; a null result means the table
        /// was never set.
        /// </summary>
        public Hashtable AllowedPages
        {
            get
            {
                return (Hashtable)_Page.Session[_strAllowedPages];
            }
            set
            {
                _Page.Session[_strAllowedPages] = value;
            }
        }

        public void SetUserAllowedPages()
        {
            if (!this.CurUser.IsAdmin)
            {
                Right r = this.CurRight;
                // The case-insensitive provider and comparer make lookups ignore case, so
                // "bugs.aspx" matches "Bugs.aspx". Hashtable.Add throws on a duplicate key, so
                // adding a name that differs from an existing one only in case would throw here.
                Hashtable pages = new Hashtable(new CaseInsensitiveHashCodeProvider(),
                    new CaseInsensitiveComparer());
                if (r.BugRead)
                {
                    pages.Add("Bugs.aspx", "");
                    pages.Add("AddEditBug.aspx", "");
                }

                if (r.FeatureRead)
                {
                    pages.Add("Features.aspx", "");
                    pages.Add("AddEditFeature.aspx", "");
                }

                if (r.TaskRead)
                {
                    pages.Add("Tasks.aspx", "");
                    pages.Add("AddEditTask.aspx", "");
                }

                //!! Important only can put url without parameter!!
                //try not use pages with parameter when you need this function
                pages.Add("Login.aspx", "");
                // Pages in this list are allowed for every non-admin user regardless of rights.
                // Only the pages added above depend on BugRead, FeatureRead and TaskRead.
                pages.Add("default.aspx", "");
                pages.Add("UserOption.aspx", "");
                pages.Add("UpdateProfile.aspx", "");
                pages.Add("ChangePwd.aspx", "");
                pages.Add("PageDisp.aspx", "");
                pages.Add("SelColumns.aspx", "");
                pages.Add("Filters.aspx", "");
                pages.Add("AddEditFilter.aspx", "");
                pages.Add("Categories.aspx", "");
                pages.Add("AddEditCat.aspx", "");
                pages.Add("TestForm.aspx", "");
                pages.Add("About.aspx", "");
                pages.Add("License.aspx", "");
                pages.Add("error.aspx", "");

                this.AllowedPages = pages;
            }

        }

        /// <summary>
        /// this token generated during user login, and every page should store the 
        /// token to hidden form element. So we can use the token to make sure the 
        /// request is come from some user who already login. This is to prevent the 
        /// malicious script doing something in one user's behave.
        /// </summary>
        public string SessionToken
        {
            // Created on first read and kept in the session, so every later read in the same
            // session returns the same token until the setter replaces it.
            get
            {
                Object o = _Page.Session[_strSessionToken];
                string token;
                if (o == null)
                {
                    token = CreateSessionToken();
                    _Page.Session[_strSessionToken] = token;
                }
                else
                    token = (string)o;
                return token;
            }

            set
            {
                _Page.Session[_strSessionToken] = value;
            }
        }

        /// <summary>
        /// Fills 32 bytes from the cryptographic random number generator and Base64-encodes them.
        /// 32 bytes form 11 three-byte groups (the last one partial), giving 44 characters
        /// including one '=' pad.
        /// </summary>
        private static string CreateSessionToken()
        {
            byte[] bytes = new byte[32];
            new RNGCryptoServiceProvider().GetBytes(bytes);
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// Exposes the DisplayTrialInfo created in the constructor, typed as its interface.
        /// </summary>
        public MiveRa.Code.IDisplayTrialInfo Display
        {
            get
            {
                return _Display;
            }
        }

        public Categories EditCategories
        {
            get
            {
                return (Categories)_Page.Session[_strEditCategories];
            }
            set
            {
                _Page.Session[_strEditCategories] = value;
            }
        }

        /// <summary>
        /// Like DeletedVersions, an empty collection is created and stored on first read so callers
        /// can add to it directly.
        /// </summary>
        public Categories DeletedCategories
        {
            get
            {
                Object o = _Page.Session[_strDeletedCategories];
                if (o == null)
                {
                    o = new Categories();
                    _Page.Session[_strDeletedCategories] = o;
                }

                return (Categories)o;
            }
            set
            {
                _Page.Session[_strDeletedCategories] = value;
            }
        }

        /// <summary>
        /// Same test as IsUserSet.
        /// </summary>
        public bool HasLogin
        {
            get
            {
                return _Page.Session[_strCurUser] != null;
            }
        }

        /// <summary>
        /// The version is stored first, on every call. Only when the project differs from the
        /// stored one is the category reset to 0, the project ID stored and the rights recomputed.
        /// The all-project ID takes combined rights; any other ID takes the role right of the
        /// matching project in CurUserProjects. If no project matches and the user has no projects,
        /// the method returns and leaves CurRight as it was. Otherwise it throws, with the new
        /// project ID already stored.
        /// </summary>
        public void ChangeCurrentProject(long PrjID, long VerID)
        {
            this.CurVersionID = VerID;
            Object o = _Page.Session[_strCurPrjID];
            // A missing project reads as -1, so the first call counts as a change unless PrjID is
            // -1 itself.
            long nCurPrj = o == null ? -1 : (long)o;
            if (PrjID != nCurPrj)
            {
                this.CurCategoryID = 0;
                _Page.Session[_strCurPrjID] = PrjID;

                if (PrjID == GlobalVars.AllProjectId)
                {
                    this.CurRight = GetAllProjectRight();
                }
                else
                {
                    foreach (Project prj in this.CurUserProjects)
                    {
                        if (prj.ID == PrjID)
                        {
                            this.CurRight = prj.Role.Right;
                            return;
                        }
                    }

                    if (this.CurUserProjects.Count == 0)
                    {
                        return;
                    }
                    throw new BLLException("Cannot set the right associated with the project");
                }

            }
            else
            {
                // For an unchanged project, rights are re-read only when the ID is greater than
                // the data layer's all-project ID.
                if (PrjID > _da.AllProjectId)
                    this.CurRight = GetProjectRight(nCurPrj);
            }
        }

        /// <summary>
        /// Starts with every right false, then sets the nine add, read and delete flags to true and
        /// ANDs in each project's role right. A flag stays true only when every project grants it.
        /// Example: BugRead true in one project and false in another gives false. With no projects,
        /// the nine flags stay true.
        /// </summary>
        private Right GetAllProjectRight()
        {
            Right right = new Right();
            right.SetAll(false);
            right.AddMetaDataRight(_da, false);

            right.BugAdd = right.FeatureAdd = right.TaskAdd = true;
            right.BugAdd = right.FeatureAdd = right.TaskAdd = true;
            right.BugRead = right.FeatureRead = right.TaskRead = true;
            right.BugDelete = right.FeatureDelete = right.TaskDelete = true;
            foreach (Project prj in this.CurUserProjects)
            {
                right.BugAdd &= prj.Role.Right.BugAdd;
                right.FeatureAdd &= prj.Role.Right.FeatureAdd;
                right.TaskAdd &= prj.Role.Right.TaskAdd;
                right.BugRead &= prj.Role.Right.BugRead;
                right.FeatureRead &= prj.Role.Right.FeatureRead;
                right.TaskRead &= prj.Role.Right.TaskRead;
                right.BugDelete &= prj.Role.Right.BugDelete;
                right.FeatureDelete &= prj.Role.Right.FeatureDelete;
                right.TaskDelete &= prj.Role.Right.TaskDelete;               
            }

            return right;
        }

        /// <summary>
        /// Returns null when the user has no project with this ID. CurUserProjects still throws if
        /// it was never set.
        /// </summary>
        public Right GetProjectRight(long PrjID)
        {
            if (PrjID == GlobalVars.AllProjectId)
            {
                return GetAllProjectRight();
            }

            foreach (Project prj in this.CurUserProjects)
            {
                if (prj.ID == PrjID)
                {
                    return prj.Role.Right;
                }
            }

            return null;
        }

        /// <summary>
        /// Reads CurProjectID, so it throws BLLException when no project has been chosen yet.
        /// </summary>
        public Right CurProjectRight
        {
            get
            {
                return GetProjectRight(this.CurProjectID);
            }
        }

        /// <summary>
        /// Page numbers default to 1 and filter IDs to 0 when their slot is empty. Convert accepts
        /// any convertible stored value, not only the exact int or long type.
        /// </summary>
        public int CurrentPageInBugView
        {
            get
            {
                object pageNum = _Page.Session[_strCurBugPage];
                if (pageNum == null) return 1;
                return Convert.ToInt32(pageNum);
            }
            set
            {
                _Page.Session[_strCurBugPage] = value;
            }
        }

        public long CurrentFilterIdInBugView
        {
            get
            {
                object filterId = _Page.Session[_strCurBugFilter];
                if (filterId == null) return 0;
                return Convert.ToInt64(filterId);
            }
            set
            {
                _Page.Session[_strCurBugFilter] = value;
            }
        }

        public int CurrentPageInFeatureView
        {
            get
            {
                object pageNum = _Page.Session[_strCurFeaturePage];
                if (pageNum == null) return 1;
                return Convert.ToInt32(pageNum);
            }
            set
            {
                _Page.Session[_strCurFeaturePage] = value;
            }
        }

        public long CurrentFilterIdInFeatureView
        {
            get
            {
                object filterId = _Page.Session[_strCurFeatureFilter];
                if (filterId == null) return 0;
                return Convert.ToInt64(filterId);
            }
            set
            {
                _Page.Session[_strCurFeatureFilter] = value;
            }
        }

        public int CurrentPageInTaskView
        {
            get
            {
                object pageNum = _Page.Session[_strCurTaskPage];
                if (pageNum == null) return 1;
                return Convert.ToInt32(pageNum);
            }
            set
            {
                _Page.Session[_strCurTaskPage] = value;
            }
        }

        public long CurrentFilterIdInTaskView
        {
            get
            {
                object filterId = _Page.Session[_strCurTaskFilter];
                if (filterId == null) return 0;
                return Convert.ToInt64(filterId);
            }
            set
            {
                _Page.Session[_strCurTaskFilter] = value;
            }
        }

        /// <summary>
        /// The three quick-search keywords return null until set; there is no default.
        /// </summary>
        public QuickSearchKeyword BugQuickSearchKeyWord
        {
            get
            {
                return (QuickSearchKeyword)_Page.Session[BUG_QUICKSEARCH];
            }
            set
            {
                _Page.Session[BUG_QUICKSEARCH] = value;
            }
        }

        public QuickSearchKeyword FeatureQuickSearchKeyWord
        {
            get
            {
                return (QuickSearchKeyword)_Page.Session[FEATURE_QUICKSEARCH];
            }
            set
            {
                _Page.Session[FEATURE_QUICKSEARCH] = value;
            }
        }

        public QuickSearchKeyword TaskQuickSearchKeyWord
        {
            get
            {
                return (QuickSearchKeyword)_Page.Session[TASK_QUICKSEARCH];
            }
            set
            {
                _Page.Session[TASK_QUICKSEARCH] = value;
            }
        }

        #endregion




    }
}
