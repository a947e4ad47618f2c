/*
 * Typed, serializable collection of GridColumn built on CollectionBase, with a typed indexer and
 * add, insert, remove and search wrappers over the inner List. The hooks reject any object whose
 * runtime type is not exactly GridColumn, so subclasses of GridColumn are refused as well.
 */
using System;
using System.Collections;

namespace MiveRa.UI
{
    [System.Serializable]
    public class GridColumns : CollectionBase
    {
        public GridColumns() : base() { }

        public GridColumn this[int iIndex]
        {
            get
            {
                return (GridColumn)(List[iIndex]);
            }
            set
            {
                List[iIndex] = value;
            }
        }

        public int Add(GridColumn value)
        {
            return (List.Add(value));
        }

        public int IndexOf(GridColumn value)
        {
            return (List.IndexOf(value));
        }

        public void Insert(int index, GridColumn value)
        {
            List.Insert(index, value);
        }

        public void Remove(GridColumn value)
        {
            List.Remove(value);
        }

        /// <summary>
        /// Linear search by exact, case-sensitive HeaderText; returns the first match or null.
        /// </summary>
        public GridColumn Find(string strColText)
        {
            foreach (GridColumn gridCol in this)
            {
                if (gridCol.HeaderText == strColText)
                {
                    return gridCol;
                }
            }
            return null;
        }

        public bool Contains(GridColumn value)
        {
            return (List.Contains(value));
        }

        protected override void OnInsert(int index, Object value)
        {
            // Type.GetType with a name that lacks an assembly searches only the calling assembly
            // and mscorlib, so this check relies on GridColumn being declared in the same
            // assembly.
            if (value.GetType() != System.Type.GetType("MiveRa.UI.GridColumn"))
            {
                throw new ArgumentException("value must be of type GridColumn.", "value");
            }
        }

        protected override void OnRemove(int index, Object value)
        {
            if (value.GetType() != System.Type.GetType("MiveRa.UI.GridColumn"))
            {
                throw new ArgumentException("value must be of type GridColumn.", "value");
            }
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (newValue.GetType() != System.Type.GetType("MiveRa.UI.GridColumn"))
            {
                throw new ArgumentException("newValue must be of type GridColumn.", "newValue");
            }
        }

        /// <summary>
        /// CollectionBase calls OnValidate before the insert, remove and set hooks, so this check
        /// runs for every change. A null value throws NullReferenceException from GetType.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (value.GetType() != System.Type.GetType("MiveRa.UI.GridColumn"))
            {
                throw new ArgumentException("value must be of type GridColumn.");
            }
        }
    }
}
