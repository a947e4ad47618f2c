/*
 * Exposes a task record's fields as typed properties over the Values collection inherited from
 * RecordBase, and each property uses a fixed field number. Getters unbox through FieldValue and
 * throw if the slot holds another type. Setters call FieldValue.Set and discard its result, so a
 * value of the wrong type is dropped silently.
 */
using MiveRa.Utils;

namespace MiveRa.BLL
{
	public class Task : RecordBase
	{
		public Task()
		{
		}
				
		public IDName Status
		{
			get{ return Values[FLD_STATUS].ListValue; }
			set{ Values[FLD_STATUS].Set( value ); }
		}

		/// <summary>
		/// Reads the BigInt slot; the setter's long argument selects the BigInt overload of Set.
		/// </summary>
		public override long ID
		{
			get { return Values[FLD_ID].BigIntValue; }
			set { Values[FLD_ID].Set( value ); }
		}

		public IDName Category
		{
			get{ return Values[FLD_CATEGORY].ListValue; }
			set{ Values[FLD_CATEGORY].Set( value ); }
		}

		public IDName CompeletedBy
		{
			get{ return Values[FLD_COMPLETE_BY].ListValue; }
			set{ Values[FLD_COMPLETE_BY].Set( value ); }
		}

		public IDName AssignedBy
		{
			get{ return Values[FLD_ASSIGNED_BY].ListValue; }
			set{ Values[FLD_ASSIGNED_BY].Set( value ); }
		}

		public IDName ForProject
		{
			get{ return Values[FLD_FOR_PRJ].ListValue; }
			set{ Values[FLD_FOR_PRJ].Set( value ); }
		}

		public IDName ForVersion
		{
			get{ return Values[FLD_FOR_VER].ListValue; }
			set{ Values[FLD_FOR_VER].Set( value ); }
		}

		public override IDName ModifiedBy
		{
			get{ return Values[FLD_MODIFIED_BY].ListValue; }
			set{ Values[FLD_MODIFIED_BY].Set( value ); }
		}

		//////////////////////////////////////////////////////////////////////////
		private static readonly int FLD_ID = 49;
		/// <summary>
		/// These numbers index Values and must match the field numbers that the record's metadata
		/// uses.
		/// </summary>
		private static readonly int FLD_STATUS = 51;
		private static readonly int FLD_CATEGORY = 53;
		private static readonly int FLD_FOR_PRJ = 54;
		private static readonly int FLD_FOR_VER = 55;		
		private static readonly int FLD_ASSIGNED_BY = 56;
		private static readonly int FLD_COMPLETE_BY = 63;
		private static readonly int FLD_MODIFIED_BY = 65;
	}
}
