/*
 * Shows trial notices after authentication failure, including a maximum-record notice, and gets a
 * count from settings.
 */
using MiveRa.Utils;
using MiveRa.DAL;
using MiveRa.UI;

namespace MiveRa.Code
{
    public interface IDisplayTrialInfo
    {
	    #region Display Information When Authentication Failure

        void Display();
        void DisplayMaxRecordInfo();
        int GetCount(MiveRa.Utils.IAppSettings setting);

        #endregion Display Information When Authentication Failure
    }

}
