/*
 * Holds one field value of a record as a data-type tag plus a boxed object, and the tag decides
 * which cast the typed getters, ToString, SqlFieldValue and DisplayValue apply. Instances come
 * only from the static From factories, which run the private constructor to set a default for the
 * type and then overwrite it. The typed Set methods and SetValue change the value only when the
 * incoming type matches the stored tag, which keeps the tag and the runtime type of the boxed
 * value paired. A getter that doesn't match the tag throws InvalidCastException on unboxing; for
 * example, IntValue on a BigInt value fails because a boxed long can't be unboxed as int.
 */
using System;
using System.Text;
using MiveRa.Utils;

namespace MiveRa.BLL
{
	/// <summary>
	/// Store value of each field in a case.
	/// </summary>
	[Serializable]
	public class FieldValue
	{
		// Can't make constructor with public, because anybody can create an instance
		// without specify data type, of instances must create from Field meta information.
		private FieldValue( EnumDataType type )
		{
			_dataType = type;
			// An unknown tag falls through to the Int default of a boxed 0.
			switch( _dataType )
			{
				case EnumDataType.Int:
				default:
					_value = 0;
					break;
				case EnumDataType.BigInt:
					// The cast matters here: a plain 0 would box as int, and the (long) unbox in
					// BigIntValue would then throw.
					_value = (long)(0);
					break;
				case EnumDataType.String:
				case EnumDataType.BigString:
					_value = string.Empty;
					break;
				case EnumDataType.Bool:
					_value = false;
					break;
				case EnumDataType.Date:
				case EnumDataType.DateTime:
					_value = new Date();
					break;
				case EnumDataType.Duration:
					_value = new Duration();
					break;
				case EnumDataType.PickList:
					_value = new IDName();
					break;
			}
		}
		
		/// <summary>
		/// Each factory pairs a tag with the matching runtime type. From(string) always makes a
		/// String value, because overload resolution can't tell a String from a BigString, so
		/// FromBigString is the only way to make a BigString.
		/// </summary>
		public static FieldValue From ( int v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.Int );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( bool v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.Bool );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( long v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.BigInt );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( string v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.String );
			NewValue._value = v;
			return NewValue;
		}
		
		public static FieldValue FromBigString ( string v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.BigString );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( Date v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.Date );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( DateTime v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.DateTime );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( Duration v )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.Duration );
			NewValue._value = v;
			return NewValue;
		}

		public static FieldValue From ( IDName listValue )
		{
			FieldValue NewValue = new FieldValue( EnumDataType.PickList );
			NewValue._value = listValue;
			return NewValue;
		}
		
		public EnumDataType DataType
		{
			get{ return _dataType;}
		}

		public bool BoolValue
		{
			get{ return (bool)_value; }
		}

		public int IntValue
		{
			get{ return (int)_value; }
		}

		public long BigIntValue
		{
			get{ return (long)_value; }
		}

		public string StringValue
		{
			get{ return (string)_value; }
		}

		public Duration DurationValue
		{
			get{ return (Duration)_value; }
		}

		public IDName ListValue
		{
			get{ return (IDName)_value; }
		}

		public Date DateValue
		{
			get{ return (Date)_value; }
		}

		public DateTime DateTimeValue
		{
			get{ return (DateTime)_value; }
		}

		/// <summary>
		/// Copies the other value's boxed object only when both tags match. On a mismatch it does
		/// nothing and reports nothing, unlike the typed Set methods, which return false.
		/// </summary>
		public void SetValue( FieldValue value )
		{
			if ( _dataType == value.DataType )
			{
				_value = value._value;
			}
		}
		
		/// <summary>
		/// Differs from DisplayValue in three ways: an empty Date or a DateTime equal to MinValue
		/// gives an empty string, and bools print as "True" or "False".
		/// </summary>
		public override string ToString()
		{
			StringBuilder str = new StringBuilder();
			switch( _dataType )
			{
				case EnumDataType.Bool:
					bool v = (bool)_value;
					str.Append(v==true?"True":"False");
					break;
				case EnumDataType.Int:
				default:
					str.Append((int)_value);
					break;
				case EnumDataType.BigInt:
					str.Append((long)_value);
					break;
				case EnumDataType.String:
				case EnumDataType.BigString:
					str.Append((string)_value);
					break;
				case EnumDataType.Date:
					Date date = (Date)_value;
					if ( date != Date.EmptyDate )
						str.Append(date.ToString());
					break;
				case EnumDataType.DateTime:
					DateTime dateTime = (DateTime)_value;
					if ( dateTime == DateTime.MinValue )
						return string.Empty;
					str.Append( Date.ToString(dateTime ) );
					str.AppendFormat( " ");
					str.Append( Time.ToString( dateTime.TimeOfDay ) );
					break;
				case EnumDataType.Duration:
					str.Append(((Duration)_value).ToString());
					break;
				case EnumDataType.PickList:
					str.Append(((IDName)_value).Name);
					break;
			}
			
			return str.ToString();
		}
			
		/// <summary>
		/// Builds a SQL literal. Strings are quoted with each single quote doubled, so O'Neil
		/// becomes 'O''Neil'. Bools become 1 or 0, a Duration becomes its total minutes and a pick
		/// list becomes its ID.
		/// </summary>
		public string SqlFieldValue
		{
			get
			{
				string strSqlValue = string.Empty;
				switch( _dataType )
				{
					case EnumDataType.Int:
					case EnumDataType.BigInt:
					default:
						strSqlValue = _value.ToString();
						break;
					case EnumDataType.String:
					case EnumDataType.BigString:
						strSqlValue = "'"+_value.ToString().Replace("'", "''")+"'";
						break;
					case EnumDataType.Bool:
						bool v = (bool)_value;
						strSqlValue = v==true?"1":"0";
						break;
					case EnumDataType.Date:
						Date date = (Date)_value;
						strSqlValue = "'"+
							date.DbDate.ToString("yyyy-MM-dd")
							+"'";
						break;
					case EnumDataType.DateTime:
						DateTime dateTime = (DateTime)_value;
						strSqlValue = "'"+
										dateTime.ToString("yyyy-MM-dd H:mm:ss")
										+"'";
						break;
					case EnumDataType.Duration:
						strSqlValue = ((Duration)_value).TotalMinute.ToString();
						break;
					case EnumDataType.PickList:
						strSqlValue = ((IDName)_value).ID.ToString();
						break;
				}
				return strSqlValue; 
			}
		}

		/// <summary>
		/// Display Value is string representation of the value, used to be displayed in GUI.
		/// </summary>
		public string DisplayValue
		{
			get
			{
				// Int, BigInt, string and unknown tags all go through the boxed object's own
				// ToString.
				string strDispValue = string.Empty;
				switch( _dataType )
				{
					case EnumDataType.Int:
					case EnumDataType.BigInt:
					case EnumDataType.String:
					case EnumDataType.BigString:
					default:
						strDispValue = _value.ToString();
						break;
					case EnumDataType.Bool:
						bool v = (bool)_value;
						// Lowercase here, whereas ToString uses "True" and "False".
						strDispValue = v==true?"true":"false";
						break;
					case EnumDataType.Date:
						Date date = (Date)_value;
						strDispValue = date.ToString();
						break;
					// Has no MinValue check, so an unset DateTime still prints as a date and time
					// rather than as empty text.
					case EnumDataType.DateTime:
						DateTime dateTime = (DateTime)_value;
						strDispValue = Date.ToString(dateTime) + " " +
										Time.ToString( dateTime.TimeOfDay) ;
						break;
					case EnumDataType.Duration:
						strDispValue = ((Duration)_value).ToString();
						break;
					case EnumDataType.PickList:
						strDispValue = ((IDName)_value).Name;
						break;
				}
				return strDispValue; 
			}
		}
		
		/// <summary>
		/// Each Set overload returns false and leaves the value unchanged when the tag differs.
		/// Set(string) accepts only the String tag, so BigString values must use SetBigString.
		/// </summary>
		public bool Set(int v)
		{
			if ( DataType != EnumDataType.Int )
				return false;

			_value = v;
			return true;
		}
		
		public bool Set(bool v)
		{
			if ( DataType != EnumDataType.Bool )
				return false;
			
			_value = v;
			return true;
		}
		
		public bool Set(long v )
		{
			if ( DataType != EnumDataType.BigInt )
				return false;
			
			_value = v;
			return true;
		}
			
		public bool Set(string v )
		{
			if ( DataType != EnumDataType.String )
				return false;
			
			_value = v;
			return true;
		}
		
		public bool SetBigString(string v )
		{
			if ( DataType != EnumDataType.BigString )
				return false;
			
			_value = v;
			return true;
		}
		
		public bool Set(Date v )
		{
			if ( DataType != EnumDataType.Date )
				return false;

			_value = v;
			return true;
		}
		
		public bool Set(DateTime v)
		{
			if ( DataType != EnumDataType.DateTime )
				return false;

			_value = v;
			return true;
		}
						
		public bool Set(Duration v )
		{
			if ( DataType != EnumDataType.Duration )
				return false;

			_value = v;
			return true;
		}

		public bool Set(IDName listValue )
		{
			if ( DataType != EnumDataType.PickList )
				return false;
			
			_value = listValue;
			return true;
		}

		/// <summary>
		/// Both the tag and the boxed value must be equal, so Int 5 and BigInt 5 are not equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			if ( obj is FieldValue )
			{
				FieldValue val = (FieldValue)obj;
				return (val._dataType == _dataType)
					&& (val._value.Equals(_value));
			}
			return false;
		}

		public override int GetHashCode()
		{
			// Hashes only the value. This stays consistent with Equals, because objects that are
			// equal also have equal values.
			return _value.GetHashCode ();
		}
		
		/// <summary>
		/// Fixed at construction and never reassigned, so a value cannot change type.
		/// </summary>
		private EnumDataType _dataType;
		/// <summary>
		/// Its runtime type always matches _dataType for values made by the factories and kept
		/// through the Set methods.
		/// </summary>
		private object	_value;
	}
}
