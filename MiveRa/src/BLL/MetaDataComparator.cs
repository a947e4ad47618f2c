/*
 * Orders MetaData objects by DisplayName using string CompareTo, for the non-generic sort methods
 * that take an IComparer.
 */
using System;
using System.Collections;

namespace MiveRa.BLL
{
	public class MetaDataComparator : IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			return ((MetaData)x).DisplayName.CompareTo(((MetaData)y).DisplayName);
		}

		#endregion
	}
}
