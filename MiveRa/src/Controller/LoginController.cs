/*
 * Signs a user in: it checks the stored password, puts the matching user in the session, runs the
 * registration-code checks, then fills the session with the user's projects, rights, versions and
 * default filters. The session object (_UserState) is shared by every step, and a failed step
 * clears CurUser again. Init must run first to open both data connections.
 */
using System;

using MiveRa.Utils;
using MiveRa.BLL;
using MiveRa.DAL;
using MiveRa.Code;

namespace MiveRa.Controller
{
    public class LoginController : ViewController
    {
        /// <summary>
        /// Separate user data access, created and connected only by this class's Init; it is used
        /// to read the registration code.
        /// </summary>
        UserDA _User;

        public LoginController()
            : base()
        {
        }

        public bool Login(string strLogin, string strPwd)
        {
            PasswordEncoder encoder = new PasswordEncoder();
            // No stored password for the login means an unknown user, so sign-in stops before any
            // session change.
            byte[] actualPwd = _da.GetUserPassword(strLogin);
            if (actualPwd == null)
                return false;

            User user = GetLoginUser(strLogin);
            if (user == null)
                return false;

            // GetLoginUser has already put the user in the session, so a wrong password has to
            // take it out again.
            if (!encoder.CheckPassord(strPwd, actualPwd))
            {
                _UserState.CurUser = null;
                return false;
            }

            string regCode = _User.GetWebRegCode();

            RegCodePreProcessor regPreProcess = new RegCodePreProcessor();
            // The code is passed by reference and may be rewritten here; the later validators see
            // the processed value.
            regPreProcess.PreProcess(ref regCode, _UserState);

            HashCodeValidator regHashCodeProcessor = new HashCodeValidator();
            regHashCodeProcessor.Validate(strLogin, regCode, _UserState);

            SetUserState(user);

            SeedCodeValidator seedProcessor = new SeedCodeValidator();
            seedProcessor.SeperateCode(regCode, _UserState);

            seedProcessor.TransformCode(_UserState);

            seedProcessor.CheckSeedCode(regCode, _UserState);

            return true;
        }

        public User GetLoginUser(string strLogin)
        {
            // Linear scan of all users; the first exact, case-sensitive login match wins and is
            // written to the session as the current user.
            Users users = this.DataAccess.GetAllUsers();
            User curUser = null;
            for (int i = 0; i < users.Count; i++)
            {
                if (users[i].LoginName == strLogin)
                {
                    curUser = users[i];
                    _UserState.CurUser = curUser;
                    break;
                }
            }
            return curUser;
        }

        public string GetLoginUserRegCode()
        {
            return _User.GetWebRegCode();
        }

        public void SetUserState(User curUser)
        {
            // A refused user is taken out of the session again (GetLoginUser stored it).
            if (!curUser.Active)
            {
                _UserState.CurUser = null;
                throw new BLLException("Your login ID is deactivated. Contact your admin to re-activate it.");
            }

            // When rights are disabled, every user is treated like an admin: all projects and full
            // rights.
            bool bRightEnabled = this._da.RightsEnabled;

            Projects prjs;
            if (curUser.IsAdmin || !bRightEnabled)  // if current login user is admin, then return all projects
            {
                prjs = this.DataAccess.GetAllProjets();
            }
            else
            {
                prjs = DataAccess.GetUserRolesAndProjects(curUser.ID);  // Get all projects user relevant with.
            }

            if (prjs.Count == 0)
            {
                // An empty list only blocks a non-admin when rights are on; admins and rights-off
                // logins continue with no project.
                if (bRightEnabled && !curUser.IsAdmin)
                {
                    _UserState.CurUser = null;
                    throw new BLLException("You do NOT have any project assigned, please contact your admin to assign a project for you.");
                }
            }

            // Get version and right for each project.
            Right aRight;
            foreach (Project prj in prjs)
            {
                if (prj != null)
                {
                    // Admins and rights-off logins get a synthetic role named Admin with every
                    // right set, replacing any role already on the project.
                    if (curUser.IsAdmin || !bRightEnabled)
                    {
                        aRight = new Right();
                        aRight.AddMetaDataRight(_da, true);
                        aRight.SetAll(true);

                        prj.Role = new Role();
                        prj.Role.Name = "Admin";
                        prj.Role.Right = aRight;
                    }

                    prj.Versions = DataAccess.GetProjectVersions(prj.ID);
                }
            }

            // Store the projects into session.
            _UserState.CurUserProjects = prjs;

            // With no projects the session falls back to the all-projects ID; otherwise the first
            // project is selected, always with all versions.
            if (prjs.Count == 0)
            {
                _UserState.ChangeCurrentProject(_da.AllProjectId, _da.AllVersionId);
                if (curUser.IsAdmin)
                {
                    aRight = new Right();
                    aRight.SetAll(true);
                }
            }
            else
            {
                _UserState.ChangeCurrentProject(prjs[0].ID, _da.AllVersionId);
            }

            this._UserState.CurrentFilterIdInBugView = this._da.GetDefaultUserBugFilterID(curUser.ID);
            this._UserState.CurrentFilterIdInFeatureView = this._da.GetDefaultUserFeatureFilterID(curUser.ID);
            this._UserState.CurrentFilterIdInTaskView = this._da.GetDefaultUserTaskFilterID(curUser.ID);
            this._UserState.CurUserOption = null;
        }

        /// <summary>
        /// Hides rather than overrides the base Init, so _User is only created when this is called
        /// through a LoginController reference.
        /// </summary>
        public new bool Init(IUserState UserState, IAppSettings setting)
        {
            try
            {
                base.Init(UserState, setting);
                _User = new UserDA();
                _User.Connect();
            }
            catch (Exception e)
            {
                throw new BLLException("Initialization failed.", e);
            }

            return true;
        }

        public new bool Uninit()
        {
            _User.Disconnect();
            return base.Uninit();
        }
    }
}
