/*
 * Category is an IDName whose second constructor sets its ID and name fields directly.
 */
using MiveRa.Utils;

namespace MiveRa.BLL
{
	public class Category : IDName
	{
		public Category()
		{
		}

		public Category(long id, string strName)
		{
			_ID = id;
			_strName = strName;
		}
	}
}
