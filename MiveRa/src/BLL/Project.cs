/*
 * A named, identified project holding a description, its versions and a role. The description
 * starts empty, while Versions and Role stay null until a caller sets them.
 */
using MiveRa.Utils;


namespace MiveRa.BLL
{
    public class Project : IDName
    {
        protected string _Description;
        protected Versions _Versions;
        protected Role _Role;

        public Project()
        {
            _Description = "";
        }

        #region Public Properties

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }


        public Versions Versions
        {
            get { return _Versions; }
            set { _Versions = value; }
        }

        public Role Role
        {
            get { return _Role; }
            set { _Role = value; }
        }

        #endregion
    }
}
