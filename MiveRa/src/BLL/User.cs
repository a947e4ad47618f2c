/*
 * Holds one user's account and contact details as settable properties. String fields start empty
 * and the account starts active. AsIdName turns a user into an ID and display-name pair, and
 * IsAdmin is derived from the login name alone.
 */
using MiveRa.Utils;

namespace MiveRa.BLL
{
    #region User
    public class User
    {
        protected long _ID = 0;
        protected string _LoginName = "";
        protected string _Password = "";
        protected string _UserName = "";
        protected string _Description = "";
        protected string _Email = "";
        protected string _Telephone = "";
        protected bool _IsActive = true;

        #region Functions

        #region Constructors

        /// <summary>
        /// Resets the same defaults as the field initializers. Password is not listed here and
        /// keeps its empty initializer.
        /// </summary>
        public User()
        {
            _ID = 0;
            _LoginName = "";
            _UserName = "";
            _Description = "";
            _Email = "";
            _Telephone = "";
            _IsActive = true;
        }

        #endregion

        #endregion

        #region Properties

        public long ID
        {
            get { return _ID; }
            set { _ID = value; }
        }

        public string LoginName
        {
            get { return _LoginName; }
            set { _LoginName = value; }
        }

        public string UserName
        {
            get { return _UserName; }
            set { _UserName = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        public string Telephone
        {
            get { return _Telephone; }
            set { _Telephone = value; }
        }

        public string Password
        {
            get { return _Password; }
            set { _Password = value; }
        }

        public bool Active
        {
            get { return _IsActive; }
            set { _IsActive = value; }
        }

        /// <summary>
        /// An exact, case-sensitive comparison, so a login of "admin" is not treated as admin.
        /// </summary>
        public bool IsAdmin
        {
            get { return _LoginName == "Admin"; }
        }

        #endregion

        /// <summary>
        /// Pairs the ID with UserName, not LoginName.
        /// </summary>
        public MiveRa.Utils.IDName AsIdName()
        {
            return new IDName(_ID, UserName);
        }
    }

    #endregion User

}
