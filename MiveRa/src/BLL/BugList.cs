using System.Collections.Generic;

namespace MiveRa.BLL
{
	/// <summary>
	/// This class is a container for bug class
	/// </summary>
	public class BugList:List<Bug>
	{
		/// <summary>
		/// A list of Bug records with no added behavior.
		/// </summary>
		public BugList()
		{
		}
	} // Eof class BugList
}
