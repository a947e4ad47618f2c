/*
 * Keeps at most one FieldValue per metadata ID in a Hashtable keyed by long ID and exposes the
 * stored values as an IEnumerable<FieldValue>. Values arrive through the two AddValue overloads
 * and are read back either by MetaData or by raw ID. Enumeration walks the Hashtable's value
 * collection, so the order follows the table, not the order of insertion.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class FieldValues : IEnumerable<FieldValue>
    {
        private Hashtable _valuesMap = new Hashtable();

        public FieldValues()
        {
        }

        /// <summary>
        /// Stores v only when its DataType equals the metadata's; a mismatch is dropped without
        /// notice. An existing entry for the same ID is removed first, because Hashtable.Add throws
        /// on a duplicate key.
        /// </summary>
        public void AddValue(MetaData meta, FieldValue v)
        {
            if (meta.DataType == v.DataType)
            {
                if (_valuesMap.ContainsKey(meta.ID))
                {
                    _valuesMap.Remove(meta.ID);
                }
                _valuesMap.Add(meta.ID, v);
            }
        }

        public void AddValue(int metaId, FieldValue v)
        {
            // The cast to long makes the key match lookups through the long indexer; a boxed int
            // and a boxed long with the same value are different Hashtable keys. This overload
            // does no type check and simply overwrites.
            _valuesMap[(long)metaId] = v;
        }

        public FieldValue this[MetaData meta]
        {
            get
            {
                // Gives null when nothing was stored for the ID.
                return (FieldValue)_valuesMap[meta.ID];
            }
        }

        public FieldValue this[long id]
        {
            get
            {
                return (FieldValue)_valuesMap[id];
            }
        }

        /// <summary>
        /// Adapts the non-generic enumerator over the Hashtable's values to
        /// IEnumerator&lt;FieldValue&gt;, casting each item as it is read.
        /// </summary>
        private class FieldValueEnumerator : IEnumerator<FieldValue>
        {
            IEnumerator _it;
            public FieldValueEnumerator(Hashtable hash)
            {
                _it = hash.Values.GetEnumerator();
            }

            #region IEnumerator<FieldValue> Members

            public FieldValue Current
            {
                get { return (FieldValue)_it.Current; }
            }

            #endregion

            #region IEnumerator Members

            object IEnumerator.Current
            {
                get { return _it.Current; }
            }

            public bool MoveNext()
            {
                return _it.MoveNext();
            }

            public void Reset()
            {
                _it.Reset();
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                _it.Reset();
            }

            #endregion
        }

        #region IEnumerable<FieldValue> Members

        public IEnumerator<FieldValue> GetEnumerator()
        {
            return new FieldValueEnumerator(_valuesMap);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
