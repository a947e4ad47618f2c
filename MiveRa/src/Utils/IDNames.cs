/*
 * A serialisable list of IDName entries with a linear lookup by ID.
 */
namespace MiveRa.Utils
{
	using System;
	using System.Collections.Generic;

	[Serializable()]
	public class IDNames : List<IDName>
	{
		public IDNames()
		{
		}

		/// <summary>
		/// Returns the first entry whose ID matches, or null when none does.
		/// </summary>
		public IDName GetByID(long ID)
		{
			foreach (IDName name in this)
			{
				if (name.ID == ID)
				{
					return name;
				}
			}

			// Not found
			return null;
		}
	}
}
