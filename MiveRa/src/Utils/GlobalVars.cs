/*
 * Holds process-wide static settings: IDs for the unknown user and category and for the "all"
 * project and version, each zero until set, plus a fixed license label.
 */
namespace MiveRa.Utils
{
	public class GlobalVars
	{
		/// <summary>
		/// The fields are static, so every caller shares one copy, and creating a GlobalVars
		/// instance doesn't give separate values.
		/// </summary>
		private static long _unknownUserId;
		private static long _unknownCatId;
		private static long _allPrjId;
		private static long _allVerId;

		public GlobalVars()
		{
		}
		
		#region Unknown

		public static long UnknownUserId
		{
			get	{ return _unknownUserId; }
			set { _unknownUserId = value; }
		}

		public static long UnknownCatId
		{
			get { return _unknownCatId; }
			set { _unknownCatId = value; }
		}

		#endregion Unknown

		#region All

		public static long AllProjectId
		{
			get { return _allPrjId; }
			set { _allPrjId = value; }
		}

		public static long AllVersionId
		{
			get { return _allVerId; }
			set { _allVerId = value; }
		}
		#endregion All

		#region License

		public static string License
		{
			// Always returns the same fixed label; nothing in this class changes it.
			get{ return "Gold Edition"; }
		}

		#endregion License
	}
}
