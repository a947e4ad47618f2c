using MiveRa.Utils;

namespace MiveRa.BLL
{
	/// <summary>
	/// This class represents a search filter.
	/// A filter is set of condition which can be used to search the records.
	/// </summary>
	public class Filter : IDName
	{
		private bool _IsPublic;
		private Conditions _Conditions;
		/// <summary>
		/// This marks the filter applied when the view first opens.
		/// </summary>
		private bool _default = false;			//default view filter

		private string _strDesc = "";		//description of the filter

		public Filter()
		{
		}

		public bool Public
		{
			set{_IsPublic = value;}
			get{return _IsPublic;}
		}

		public bool Default
		{
			set { _default = value; }
			get { return _default; }
		}

		public string Description
		{
			set { _strDesc = value; }
			get { return _strDesc; }
		}

		/// <summary>
		/// This may be null until it is assigned.
		/// </summary>
		public Conditions Conditions
		{
			set{_Conditions = value;}
			get{return _Conditions;}
		}
	} // Eof class Filter
}
