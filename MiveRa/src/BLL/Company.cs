/*
 * A named, identified record, through IDName, that adds a free-text description which starts as an
 * empty string rather than null.
 */
using MiveRa.Utils;


namespace MiveRa.BLL
{
    public class Company : IDName
    {
        protected string _strDescription = "";

        public Company()
        {
        }

        #region Public Properties

        public string Description
        {
            get { return _strDescription; }
            set { _strDescription = value; }
        }

        #endregion
    }
}
