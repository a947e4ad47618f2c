/*
 * Base for records that keep one FieldValue per MetaData field. Subclasses supply the ID and the
 * modifying user.
 */
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public abstract class RecordBase
    {
        protected FieldValues m_values = new FieldValues();
        public FieldValue Value(MetaData meta)
        {
            return m_values[meta];
        }

        public FieldValues Values
        {
            get { return m_values; }
        }


        public abstract long ID { get; set; }
        public abstract IDName ModifiedBy { get; set; }
    }
}
