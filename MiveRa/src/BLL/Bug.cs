using MiveRa.Utils;

namespace MiveRa.BLL
{
	/// <summary>
	/// This is a Record type which represent a bug
	/// </summary>
	public class Bug:RecordBase
	{
		/// <summary>
		/// These are field ids used as keys into Values, and each must match the bug metadata field
		/// ids. Changing one redirects its property to a different field.
		/// </summary>
		private static readonly long FLD_ID = 1L;
		private static readonly long FLD_STATUS = 3L;
		private static readonly long FLD_CATEGORY = 7L;
		private static readonly long FLD_REPORTED_PRJ = 8L;
		private static readonly long FLD_REPROTED_VER = 9L;
		private static readonly long FLD_REPORTED_BY = 12L;
		private static readonly long FLD_RESOLVED_VER = 16L;	
		private static readonly long FLD_RESOLVED_BY = 18L;		
		private static readonly long FLD_VERIFIED_BY = 20L;		
		private static readonly long FLD_MODIFIED_BY = 25L;

		/// <summary>
		/// constructor
		/// </summary>
		public Bug()
			:base()
		{
		}

		/// <summary>
		/// Bug status
		/// </summary>
		public IDName Status
		{
			get{return this.Values[FLD_STATUS].ListValue;}
			set{this.Values[FLD_STATUS].Set(value);}
		}

		/// <summary>
		/// set or get bug id
		/// </summary>
		public override long ID
		{
			set{this.Values[FLD_ID].Set(value);}
			get{return this.Values[FLD_ID].BigIntValue;}
		}
		
		/// <summary>
		/// set or get category
		/// </summary>
		public IDName Category
		{
			set{this.Values[FLD_CATEGORY].Set(value);}
			get{return this.Values[FLD_CATEGORY].ListValue;}
		}
		
		/// <summary>
		/// set/get who submits the bug
		/// </summary>
		public IDName ReportedBy
		{
			set{this.Values[FLD_REPORTED_BY].Set(value);}
			get{return this.Values[FLD_REPORTED_BY].ListValue;}
		}

		/// <summary>
		/// set/get who fixed the bug
		/// </summary>
		public IDName ResolvedBy
		{
			get { return this.Values[FLD_RESOLVED_BY].ListValue; }
			set { this.Values[FLD_RESOLVED_BY].Set(value); }
		}
		/// <summary>
		/// set/get who verififes the bug
		/// </summary>
		public IDName VerifiedBy
		{
			get { return this.Values[FLD_VERIFIED_BY].ListValue; }
			set { this.Values[FLD_VERIFIED_BY].Set(value); }
		}

		/// <summary>
		/// set/get in which project the bug is reported
		/// </summary>
		public IDName ReportedInPrj
		{
			get { return this.Values[FLD_REPORTED_PRJ].ListValue; }
			set { this.Values[FLD_REPORTED_PRJ].Set(value); }
		}

		/// <summary>
		/// set/get in which version the bug is reported
		/// </summary>
		public IDName ReportedInVer
		{
			get { return this.Values[FLD_REPROTED_VER].ListValue; }
			set { this.Values[FLD_REPROTED_VER].Set(value); }
		}

		/// <summary>
		/// set/get in which version the bug is fixed
		/// </summary>
		public IDName ResolvedInVer
		{
			set{this.Values[FLD_RESOLVED_VER].Set(value);}
			get{return this.Values[FLD_RESOLVED_VER].ListValue;}
		}
	
		/// <summary>
		/// set/get who updated the bug most recently
		/// </summary>
		public override IDName ModifiedBy
		{
			set{this.Values[FLD_MODIFIED_BY].Set(value);}
			get{return this.Values[FLD_MODIFIED_BY].ListValue;}
		}

	} // Eof class Bug
}
