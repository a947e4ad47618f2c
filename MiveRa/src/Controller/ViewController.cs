/*
 * Base for all controllers: Init creates the data access from settings, links it to the session
 * state and checks the session token, after which subclasses use _da and _UserState. It also
 * answers which project and version are current and whether the user may see a project.
 */
using System;
using MiveRa.DAL;
using MiveRa.BLL;
using MiveRa.Code;
using MiveRa.Utils;
using MiveRa.Controller;
using MiveRa.BLL.Query;
using Version = MiveRa.BLL.Version;

namespace MiveRa.Controller
{
    /* Design Pattern: Command/MVC */
    public abstract class ViewController
    {
        protected IDataAccess _da;
        protected IUserState _UserState;
        protected IAppSettings _AppSettings;
        /// <summary>
        /// Shared checker: Init checks the session with it, and TaskViewController uses it for
        /// record limits.
        /// </summary>
        protected SessionTokenChecker _Validator = new SessionTokenChecker();

        public ViewController()
        {
        }

        public IDataAccess DataAccess
        {
            get { return _da; }
        }

        public IUserState UserState
        {
            get { return _UserState; }
            set { _UserState = value; }
        }

        public bool Init(IUserState UserState, IAppSettings setting)
        {
            /* Create DataAccess */
            try
            {
                _AppSettings = setting;
                _da = DataAccessFactory.CreateDataAccess(setting.DatabaseParam);

                _UserState = UserState;
                // The session gets the data access before the token check runs.
                _UserState.DataAccess = _da;

                _Validator.Check(UserState);
            }
            catch (Exception e)
            {
                // Any failure, including one from the token check, is wrapped with its message in
                // a BLLException.
                throw new BLLException("Initialization failed. Reason is " + e.Message, e);
            }
            return true;
        }

        public bool Uninit()
        {
            _da.Disconnect();
            return true;
        }

        /// <summary>
        /// Indicate if current user (_UserState.User) has access to a project
        /// </summary>
        /// <param name="PrjID">The ID of the project</param>
        public bool HasAccessToProject(long PrjID)
        {
            // The all-projects ID passes for everyone, then admins pass, and others need the
            // project in their session list.
            if (PrjID == _da.AllProjectId) return true;
            if (_UserState.CurUser.IsAdmin)
                return true;
            Projects prjs = _UserState.CurUserProjects;
            Project prj = prjs.GetProjectByID(PrjID);
            return !(prj == null);
        }

        public Project CurProject
        {
            get
            {
                long prjID = _UserState.CurProjectID;
                Projects projs = _UserState.CurUserProjects;
                Project curPrj = projs.GetProjectByID(prjID);

                // For the all-projects ID the user's first project is returned; projs[0] on an
                // empty list throws.
                if (prjID == _da.AllProjectId)
                {
                    curPrj = projs[0];
                }

                return curPrj;
            }
        }

        public Version CurVersion
        {
            get
            {
                long verId = _UserState.CurVersionID;
                Project prj = CurProject;
                Versions vers = prj.Versions;

                foreach (Version v in vers)
                {
                    if (v.ID == verId)
                        return v;
                }

                // Null when no version of the current project has the session's version ID.
                return null;
            }
        }

        public IDNames CurProjectUsers
        {
            get
            {
                long prjID = _UserState.CurProjectID;
                return _da.GetUsersInProject(prjID);
            }
        }

        public IDNames UserProjects
        {
            get
            {
                return _UserState.CurUserProjects.AsIdNames();
            }
        }
    }
}
