/*
 * A list of Version objects with lookup by ID and conversion to ID/name pairs.
 */
using System;
using System.Collections.Generic;
using MiveRa.Utils;

namespace MiveRa.BLL
{
	public class Versions : List<Version>
	{
		public Versions()
		{
		}

		/// <summary>
		/// Builds fresh Version objects, carrying over only ID, Name and Description, so changes to
		/// the copies leave the source list alone.
		/// </summary>
		public Versions(Versions vers)
		{
			Clear();
			foreach (Version ver in vers)
			{
				Version copy = new Version();
				copy.ID = ver.ID;
				copy.Name = ver.Name;
				copy.Description = ver.Description;
				this.Add(copy);
			}
		}

		public Version GetVersionByID(long ID)
		{
			foreach (Version v in this)
			{
				if (v.ID == ID)
				{
					return v;
				}
			}
			// Null when no version has that ID; if IDs repeat, the first match wins.
			return null;
		}

		public IDNames AsIdNames()
		{
			IDNames  idnames = new IDNames();
			foreach (Version v in this)
			{
				idnames.Add(new IDName(v.ID, v.Name));
			}
			return idnames;
		}
	}
}
