using System;
using MiveRa.BLL;

namespace MiveRa.UI
{
    /// <summary>
    /// SortColumn is the sort property of a column in a list. It's used when get data of a list from database.
    /// </summary>
    [Serializable]
    public class SortColumn
    {
        /// <summary>
        /// Meta data of the column
        /// </summary>
        protected MetaData _sortColMetaData;
        /// <summary>
        /// Indicate if this column is sorted by ascending or descending.
        /// </summary>
        protected EnumSort _EnumSort;

        /// <summary>
        /// Construct a sort column.
        /// </summary>
        public SortColumn() { }

        /// <summary>
        /// Construct a sort column with metadata of the column and the sort order.
        /// <param name="sortColMeta">The meta data of the sorted column</param>
        /// <param name="sort">The sort order of the column, can be ascending or descending</param>
        /// </summary>
        public SortColumn(MetaData sortColMeta, EnumSort sort)
        {
            _sortColMetaData = sortColMeta;
            _EnumSort = sort;
        }

        /// <summary>
        /// Construct a sort column with metadata of the column and the sort order.
        /// <param name="sortColMeta">The meta data of the sorted column</param>
        /// <param name="isAsc">True will be sort in ascending order, otherwise in descending order.</param>
        /// </summary>
        public SortColumn(MetaData sortColMeta, bool isAsc)
        {
            _sortColMetaData = sortColMeta;
            if (isAsc)
                _EnumSort = EnumSort.Asc;
            else
                _EnumSort = EnumSort.Desc;
        }

        /// <summary>
        /// The display name of the sort column
        /// </summary>
        public string HeaderText
        {
            get
            {
                if (_sortColMetaData != null)
                    return _sortColMetaData.DisplayName;
                return "";
            }
        }
        /// <summary>
        /// Meta data of the column
        /// </summary>
        public MetaData SortColMetaData
        {
            get { return _sortColMetaData; }
            set { _sortColMetaData = value; }
        }
        /// <summary>
        /// Indicate if this column is sorted by ascending or descending.
        /// </summary>
        public EnumSort Sort
        {
            get { return _EnumSort; }
            set { _EnumSort = value; }
        }

        /// <summary>
        /// Convert this sort column to SQL format.
        /// </summary>
        /// <returns>In format \"FieldName\" \"Sort\".</returns>
        public override String ToString()
        {
            if (_EnumSort == EnumSort.Asc)
                return "[" + _sortColMetaData.FieldName + "] ASC";
            else
                return "[" + _sortColMetaData.FieldName + "] DESC";
        }
    }
}
