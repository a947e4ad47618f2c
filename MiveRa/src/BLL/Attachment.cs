/*
 * Holds one attached file in memory: its numeric ID, file name, description, a size value and the
 * raw bytes, each behind a plain get/set property. Name and description start empty and the byte
 * array starts null.
 */
namespace MiveRa.BLL
{
	/// <summary>
	/// Summary description for Attachment.
	/// </summary>
	public class Attachment
	{
		protected long _ID;
		protected byte[] _Data;
		/// <summary>
		/// Size is a separate field, not computed from Data, so it only agrees with the byte array
		/// if the caller sets both.
		/// </summary>
		protected int _nSize;
		protected string _strName = "";
		protected string _strDescription = "";

		public Attachment()
		{
		}

		public long ID
		{
			get
			{
				return _ID;
			}
			set
			{
				_ID = value;
			}
		}

		public string FileName
		{
			get
			{
				return _strName;
			}
			set
			{
				_strName = value;
			}
		}

		public string Description
		{
			get
			{
				return _strDescription;
			}
			set
			{
				_strDescription = value;
			}
		}

		public int Size
		{
			get
			{
				return _nSize;
			}
			set
			{
				_nSize = value;
			}
		}

		public byte[] Data
		{
			get
			{
				return _Data;
			}
			set
			{
				_Data = value;
			}
		}
	}
}
