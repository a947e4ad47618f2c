/*
 * Exposes one feature record's fields as typed properties over the slot collection Values, which
 * the class uses but does not declare. Each getter reads the slot at a fixed static index, and
 * each setter passes the new value to that slot's Set. The properties keep no state of their own,
 * so reading a property right after setting it returns whatever the slot now holds. ID reads its
 * slot as a 64-bit number. Every other property reads its slot through ListValue as an ID/name
 * pair.
 */
using MiveRa.Utils;
using MiveRa.DAL;

namespace MiveRa.BLL
{
    /// <summary>
    /// Feature business object
    /// </summary>
    public class Feature : RecordBase
    {
        /// <summary>
        /// Sets no slot. A new Feature starts with whatever values Values holds before any property
        /// is assigned.
        /// </summary>
        public Feature()
        {
        }

        #region Public Properties

        /// <summary>
        /// Overrides the base member, so code that holds the record as a RecordBase reads and
        /// writes slot 27 through this property.
        /// </summary>
        public override long ID
        {
            get
            {
                return Values[FLD_ID].BigIntValue;
            }
            set
            {
                Values[FLD_ID].Set(value);
            }
        }

        /// <summary>
        /// Status and each IDName property after it read through ListValue rather than BigIntValue.
        /// The value comes back as an ID/name pair, not a bare key.
        /// </summary>
        public IDName Status
        {
            get
            {
                return Values[FLD_STATUS].ListValue;
            }
            set
            {
                Values[FLD_STATUS].Set(value);
            }
        }


        public IDName Category
        {
            get
            {
                return Values[FLD_CATEGORY].ListValue;
            }
            set
            {
                Values[FLD_CATEGORY].Set(value);
            }
        }


        public IDName RequestedInPrj
        {
            get
            {
                return Values[FLD_REQUEST_PRJ].ListValue;
            }
            set
            {
                Values[FLD_REQUEST_PRJ].Set(value);
            }
        }


        public IDName RequestedInVer
        {
            get
            {
                return Values[FLD_REQUEST_VER].ListValue;
            }
            set
            {
                Values[FLD_REQUEST_VER].Set(value);
            }
        }


        public IDName FinishedInVer
        {
            get
            {
                return Values[FLD_FINISH_VER].ListValue;
            }
            set
            {
                Values[FLD_FINISH_VER].Set(value);
            }
        }


        public IDName PlanInVer
        {
            get
            {
                return Values[FLD_PLAN_VER].ListValue;
            }
            set
            {
                Values[FLD_PLAN_VER].Set(value);
            }
        }

        public IDName FinishedBy
        {
            get
            {
                return Values[FLD_FINISH_BY].ListValue;
            }
            set
            {
                Values[FLD_FINISH_BY].Set(value);
            }
        }


        public IDName RequestedBy
        {
            get
            {
                return Values[FLD_REQUEST_BY].ListValue;
            }
            set
            {
                Values[FLD_REQUEST_BY].Set(value);
            }
        }

        /// <summary>
        /// Also an override, so base-class code that reaches ModifiedBy reads and writes slot 47 of
        /// this record.
        /// </summary>
        public override IDName ModifiedBy
        {
            get
            {
                return Values[FLD_MODIFIED_BY].ListValue;
            }
            set
            {
                Values[FLD_MODIFIED_BY].Set(value);
            }
        }

        #endregion

        /// <summary>
        /// These indexes must match the slot positions in Values. A wrong index reads some other
        /// field with no error.
        /// </summary>
        static readonly int FLD_ID=27;
        /// <summary>
        /// The indexes are not contiguous: 28, 30, 34, 36 to 40, 43, 45 and 46 have no property in
        /// this class.
        /// </summary>
        static readonly int FLD_STATUS=29;
        static readonly int FLD_CATEGORY=31;
        static readonly int FLD_REQUEST_PRJ=32;
        static readonly int FLD_REQUEST_VER= 33;
        static readonly int FLD_REQUEST_BY=35;
        static readonly int FLD_PLAN_VER=41;
        static readonly int FLD_FINISH_VER=42;
        static readonly int FLD_FINISH_BY=44;
        static readonly int FLD_MODIFIED_BY = 47;
        
    }
}
