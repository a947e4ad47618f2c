/// <summary>
/// Declares delegate signatures, a group-filling interface and a name/URL pair struct that the user
/// controls use for their events and callbacks.
/// </summary>
public delegate void CategoryChanged(long nCatID);
public delegate void CurProjectChanged(long PrjID, long VerID);

namespace NorroVik.UserControls
{
	public delegate void ClickSortColumn(MiveRa.UI.SortColumn col);

	public interface IFieldValueGroupPopulater
	{
		void PopulateGroup(FieldValueGroupCtrl groupCtrl, MiveRa.BLL.MetaDataGroup group);
	}

	public struct SPageUrl
	{
		public string strName;
		public string strUrl;
	}
}
