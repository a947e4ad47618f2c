/*
 * Represents one filter condition (field metadata, operator, typed value, joiner and optional
 * bracket) and turns it into a SQL predicate fragment. The metadata must be assigned through
 * ConditionMetaData before most members are used, because field name, data type and SQL generation
 * all read it. Value converts its input into a FieldValue according to that data type. GetSql then
 * combines the operator text from GetOperatorString with either an escaped, quoted string or the
 * text from GetSqlStringValue, and hands date and boolean parts to the IQueryBuilder.
 * BLLException, defined alongside, is a VtException with the usual three constructors.
 */
using System;
using MiveRa.Utils;
using MiveRa.BLL.Query;

namespace MiveRa.BLL
{
	/// <summary>
	/// Condition.
	/// </summary>
	[Serializable]
	public class Condition
	{
		protected long _ID = 0;
		protected EnumOperator _EnumOperator = EnumOperator.Equal;
		protected EnumLogicAndOr _LogicAndOr = EnumLogicAndOr.And;
		protected short _sSequence = 0;
		protected EnumBracket _Bracket = EnumBracket.None;

		private MiveRa.BLL.MetaData _mataData = null;
		private MiveRa.BLL.FieldValue _value = null;

		public Condition()
		{
		}

		/// <summary>
		/// ID of the condition
		/// </summary>
		public long ID
		{
			set{ _ID = value; }
			get{ return _ID; }
		}

		/// <summary>
		/// Field ID
		/// </summary>
		public long FieldMetaDataID
		{
			get{ return _mataData.ID; }
		}

		/// <summary>
		/// Field name
		/// </summary>
		public string FieldName
		{
			get{ return _mataData.FieldName; }
		}

		/// <summary>
		/// Display name of the field.
		/// </summary>
		public string FieldDisplayName
		{
			get{ return _mataData.DisplayName; }
		}

		/// <summary>
		/// DataType of the field.
		/// </summary>
		public EnumDataType DataType
		{
			get{ return _mataData.DataType; }
		}

		/// <summary>
		/// Operator.
		/// </summary>
		public EnumOperator Operator
		{
			set{ _EnumOperator = value; }
			get{ return _EnumOperator; }
		}

		/// <summary>
		/// String value
		/// </summary>
		public string StrValue
		{
			get{ return _value.StringValue; }
		}

		/// <summary>
		/// IDName value, when the data type is PickList.
		/// </summary>
		public IDName PickListValue
		{
			get{ return _value.ListValue; }
			// Assigns through Value, so the conversion follows the metadata's data type, not the
			// IDName type of this property.
			set{ Value = value; }
		}

		/// <summary>
		/// Boolean value
		/// </summary>
		public bool BoolValue
		{
			get{ return _value.BoolValue; }
		}

		/// <summary>
		/// Integer Value
		/// </summary>
		public int IntValue
		{
			get{ return _value.IntValue; }
		}

		public Duration TimeValue
		{
			get{ return _value.DurationValue; }
		}
		public Date DateValue
		{
			get{ return _value.DateValue; }
		}
		public DateTime DateTimeValue
		{
			get{ return _value.DateTimeValue; }
		}
		/// <summary>
		/// Checks whether text could serve as a value for this data type without storing anything.
		/// Int, BigInt, Duration and PickList all test as long, so "12" passes and "1.5" fails.
		/// Strings always pass, and dates pass only when Date.Parse gives a non-empty date. Any
		/// other data type returns false.
		/// </summary>
		public bool CanConvert(string str)
		{
			bool b;
			Date d;
			long l;
			switch(DataType)
			{
				case EnumDataType.Int:
				case EnumDataType.BigInt:
				case EnumDataType.Duration:
				case EnumDataType.PickList://internally is a long.
					return  long.TryParse(str, out l);
				case EnumDataType.Bool:
					return bool.TryParse(str, out b);
				case EnumDataType.String:
				case EnumDataType.BigString:
					return true;
				case EnumDataType.Date:
				case EnumDataType.DateTime:
					// Date.Parse gives the empty date for text that does not match the format.
					d = Date.Parse(str);
					return !d.IsEmpty;
			}
			return false;
		}

		/// <summary>
		/// Converts the object to a FieldValue chosen by the metadata's data type. String types
		/// throw InvalidCastException for non-strings. Bool, Date, DateTime and Duration values are
		/// cast directly, so they must already be boxed values of exactly that type.
		/// </summary>
		public object Value
		{
			set
			{
				switch(DataType)
				{
					case EnumDataType.BigString:
						if(!(value is string))
							throw new InvalidCastException();
						_value = FieldValue.FromBigString( (string)value );
						return;
					case EnumDataType.String:
						if(!(value is string))
							throw new InvalidCastException();
						_value = FieldValue.From( (string)value );
						return;
					case EnumDataType.Bool:
						_value = FieldValue.From( (bool)value );
						return;
					case EnumDataType.Date:
						_value = FieldValue.From( (Date)value );
						return;
					case EnumDataType.DateTime:
						_value = FieldValue.From( (DateTime)value );
						return;
					case EnumDataType.Duration:
						_value = FieldValue.From( (Duration)value );
						return;
					// Numeric text is parsed first, so "42" becomes 42. Any other input must be a
					// boxed int, or the unboxing cast throws InvalidCastException; the BigInt case
					// below does the same with long.
					case EnumDataType.Int:
						int intvalue;
						if( value is string && int.TryParse( (string)value, out intvalue ) )
						{
							value = intvalue;
						}
						_value = FieldValue.From( (int)value );
						return;
					case EnumDataType.BigInt:
						long longvalue;
						if( value is string && long.TryParse( (string)value, out longvalue ) )
						{
							value = longvalue;
						}
						_value = FieldValue.From( (long)value );
						return;
					// An IDName is stored as given, and an int or long becomes an IDName with that
					// ID and an empty name. Any other value leaves the current value untouched.
					case EnumDataType.PickList:
						if(value is IDName)
						{
							_value = FieldValue.From( (IDName)value );
						}
						else if(value is long || value is int)
						{
							_value = FieldValue.From( new IDName( Convert.ToInt64(value), "" ) );
						}
						return;
				}
			}
		}
		public string DisplayValue
		{
			get
			{
				if(_value == null)
					return string.Empty;
				return _value.DisplayValue;
			}
		}
		public override string ToString()
		{
			return DisplayValue;
		}
		/// <summary>
		/// Returns the value as SQL text for non-string use. Strings come back raw and unquoted,
		/// because GetSql quotes and escapes them itself. Bool text comes from the query builder,
		/// since the literal form depends on the database.
		/// </summary>
		public string GetSqlStringValue(IQueryBuilder queryBuilder)
		{
			switch(DataType)
			{
				case EnumDataType.String:
				case EnumDataType.BigString:
					return DisplayValue;
				case EnumDataType.Int:
				case EnumDataType.BigInt:
				case EnumDataType.Duration:
				case EnumDataType.Date:
				case EnumDataType.DateTime:
				case EnumDataType.PickList:
					return _value.SqlFieldValue;
				case EnumDataType.Bool:
					return queryBuilder.GetBoolValueCondSql( BoolValue );
			}
			return "";
		}

		/// <summary>
		/// Gives the form used for storage: a Date as its ToIntValue number and a DateTime as the
		/// 64-bit DateTime.ToBinary value. Every other type uses the SQL text.
		/// </summary>
		public string GetDatabaseStoreStringValue(IQueryBuilder queryBuilder)
		{
			switch(DataType)
			{
				case EnumDataType.Date:
					return DateValue.ToIntValue().ToString();
				case EnumDataType.DateTime:
					return DateTimeValue.ToBinary().ToString();
			}
			return GetSqlStringValue(queryBuilder);
		}

		/// <summary>
		/// Logic("and" or "or") of the this condition used between this condition and the previous condition.
		/// </summary>
		public EnumLogicAndOr Logic
		{
			set{ _LogicAndOr = value; }
			get{ return _LogicAndOr;  }
		}

		/// <summary>
		/// Sequence of the condition in the condition set.
		/// </summary>
		public short Sequence
		{
			set{ _sSequence = value; }
			get{ return _sSequence; }
		}

		public string GetSql(IQueryBuilder queryBuilder)
		{
			// An assigned-to condition compares the linked table's UserId with the picked user's
			// ID and ignores the operator.
			if( _mataData.IsAssignedTo() )
				return string.Format( "[{0}].[UserId]={1}", _mataData.LinkedTableAlias, _value.ListValue.ID );

			string strExpr = _mataData.MainTableAlias + ".[" + _mataData.FieldName + "]";

			// Date predicates are built entirely by the query builder, so the column and operator
			// text prepared here is not used.
			if(DataType == EnumDataType.Date || DataType == EnumDataType.DateTime)
			{
				return queryBuilder.GetDateTimeCondSql( this );
			}

			strExpr += GetOperatorString();

			// With alias B, field Title, operator Include and value it's, the result is B.[Title]
			// like '%it''s%'.
			if(DataType == EnumDataType.String || DataType == EnumDataType.BigString)
			{
				switch(Operator)
				{
					case EnumOperator.Include:
					case EnumOperator.NotInclude:
						strExpr += "'%";
						strExpr += EscapeSqlString( StrValue );
						strExpr += "%'";
						break;
					case EnumOperator.Equal:
					default:
						strExpr += "'";
						strExpr += EscapeSqlString( StrValue );
						strExpr += "'";
						break;
				}
			}
			else
			{
				strExpr += GetSqlStringValue(queryBuilder);
			}

			return strExpr;
		}

		/// <summary>
		/// Doubles each single quote so the text stays inside its quoted literal; null is returned
		/// unchanged.
		/// </summary>
		private static string EscapeSqlString(string str)
		{
			if(str == null)
				return str;
			return str.Replace("'", "''");
		}

		/// <summary>
		/// The spaces on both sides let the result sit between two predicates; any unlisted value
		/// gives an empty string.
		/// </summary>
		public string GetLogicString()
		{
			string strLogic = "";
			switch(Logic)
			{
				case EnumLogicAndOr.And:
					strLogic = " and ";
					break;
				case EnumLogicAndOr.Or:
					strLogic = " or ";
					break;
			}
			return strLogic;
		}
		public string GetOperatorString()
		{
			return GetOperatorString( this.Operator );
		}
		/// <summary>
		/// Maps an operator to SQL text padded with spaces. Include becomes equality for Int and
		/// BigInt fields and like for everything else. NotInclude is always not like, and unlisted
		/// values give an empty string.
		/// </summary>
		public string GetOperatorString(EnumOperator opt)
		{
			string strOperator = "";

			switch (opt)
			{
				case EnumOperator.Larger:
					strOperator = " > ";
					break;
				case EnumOperator.LargerEqual:
					strOperator = " >= ";
					break;
				case EnumOperator.Equal:
					strOperator = " = ";
					break;
				case EnumOperator.Include:
					if(_mataData.DataType == EnumDataType.Int
						|| _mataData.DataType == EnumDataType.BigInt )
					{
						strOperator = " = ";
					}
					else
					{
						strOperator = " like ";
					}
					break;
				case EnumOperator.NotEqual:
					strOperator = " <> ";
					break;
				case EnumOperator.Smaller:
					strOperator = " < ";
					break;
				case EnumOperator.SmallerEqual:
					strOperator = " <= ";
					break;
				case EnumOperator.NotInclude:
					strOperator = " not like ";
					break;
			}
			return strOperator;
		}

		/// <summary>
		/// Bracket of the condition (none, open or close).
		/// </summary>
		public EnumBracket Bracket
		{
			set{ _Bracket = value; }
			get{ return _Bracket; }
		}

		public MetaData ConditionMetaData
		{
			set{ _mataData = value; }
			get{ return _mataData; }
		}

		public FieldValue ConditionValue
		{
			set{ _value = value; }
			get{ return _value; }
		}

		/// <summary>
		/// True when the metadata marks an assigned-to-user field; Conditions uses this to split
		/// such conditions off.
		/// </summary>
		public bool ContainAssignedTo
		{
			get
			{
				return _mataData.IsAssignedTo();
			}
		}
		public MetaData MetaData
		{
			get{ return _mataData;}
		}
	}

	public class BLLException : VtException
	{
		public BLLException()
		{
		}
		public BLLException(string strMsg)
			:base(strMsg)
		{
		}

		public BLLException(string strMsg, Exception inner)
			:base(strMsg, inner)
		{
		}
	}
}
