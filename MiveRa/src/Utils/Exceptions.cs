/*
 * Typed collection of ExceptionInfo built on CollectionBase, with a typed indexer, Add, IndexOf,
 * Insert, Remove and Contains over the inner List. Each hook rejects objects whose exact runtime
 * type is not ExceptionInfo, so subclasses are refused as well.
 */
using System;
using System.Collections;


namespace MiveRa.Utils
{
    public class  Exceptions: CollectionBase
    {

        public Exceptions():base()
        {
            

        }

        public ExceptionInfo this[int iIndex]
        {
            get
            {
                return (ExceptionInfo)(List[iIndex]);
            }
            set
            {
                List[iIndex] = value;
            }
        }

        /// <summary>
        /// Returns the index at which IList.Add placed the item.
        /// </summary>
        public int Add(ExceptionInfo value)
        {
            return(List.Add(value));
        }

        public int IndexOf(ExceptionInfo value)
        {
            return(List.IndexOf(value));
        }

        public void Insert(int index, ExceptionInfo value)
        {
            List.Insert(index, value);
        }

        public  void Remove(ExceptionInfo value)
        {
            List.Remove(value);
        }

        public bool Contains(ExceptionInfo value)
        {
            return(List.Contains(value));
        }

        protected override void OnInsert(int index, Object value)
        {
            // Type.GetType with a name that lacks an assembly searches only the calling assembly
            // and mscorlib, so this check relies on ExceptionInfo being declared in the same
            // assembly.
            if (value.GetType() != System.Type.GetType("MiveRa.Utils.ExceptionInfo"))
            {
                throw new ArgumentException("value must be of type ExceptionInfo.", "value");
            }
        }

        protected override void OnRemove(int index, Object value)
        {
            if (value.GetType() != System.Type.GetType("MiveRa.Utils.ExceptionInfo"))
            {
                throw new ArgumentException("value must be of type ExceptionInfo.", "value");
            }
        }

        protected override void OnSet(int index, Object oldValue, Object newValue)
        {
            if (newValue.GetType() != System.Type.GetType("MiveRa.Utils.ExceptionInfo"))
            {
                throw new ArgumentException("newValue must be of type ExceptionInfo.", "newValue");
            }
        }

        /// <summary>
        /// CollectionBase calls OnValidate before the insert, remove and set hooks, so every change
        /// passes this type check first. A null value throws NullReferenceException from GetType.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (value.GetType() != System.Type.GetType("MiveRa.Utils.ExceptionInfo"))
            {
                throw new ArgumentException("value must be of type ExceptionInfo.");
            }
        }

    }
        
}
