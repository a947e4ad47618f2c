/*
 * A user that also carries the ID of a company, held as a plain long that stays zero until it is
 * set.
 */
using MiveRa.Utils;


namespace MiveRa.BLL
{
    public class Customer : User
    {
        protected long _CompID;

        public Customer()
        {
        }

        #region Public Properties

        public long CompanyID
        {
            get
            {
                return _CompID;
            }
            set
            {
                _CompID = value;
            }
        }
        #endregion

    }
}
