/*
 * Describes one grid column. It keeps its own wrap flag, pixel width and alignment, and reads its
 * header text, sort expression, field ID and data type from the assigned MetaData.
 */
using System;
using MiveRa.BLL;


namespace MiveRa.UI
{
    [Serializable]
    public class GridColumn
    {
        protected bool _bWrap;       // wrap column or not
        protected int _iWidth = 100; // width in pixel

        protected MetaData _metaData;
        protected MiveRa.UI.EnumAlign _Align = MiveRa.UI.EnumAlign.Left;

        public GridColumn()
        {
        }

        public MetaData MetaData
        {
            get { return _metaData; }
            set { _metaData = value; }
        }

        /// <summary>
        /// This and the other MetaData-backed getters throw a NullReferenceException if MetaData
        /// has not been assigned.
        /// </summary>
        public long FieldID
        {
            get { return _metaData.ID; }
        }

        public string HeaderText
        {
            get { return _metaData.DisplayName; }
        }

        /// <summary>
        /// Sorts by the lower-cased field name, not by the display name.
        /// </summary>
        public string SortExpression
        {
            get { return _metaData.FieldName; }
        }

        public bool Wrap
        {
            get { return _bWrap; }
            set { _bWrap = value; }
        }

        public int Width
        {
            get { return _iWidth; }
            set { _iWidth = value; }
        }

        public EnumDataType DataType
        {
            get { return _metaData.DataType; }
        }

        public MiveRa.UI.EnumAlign Align
        {
            get { return _Align; }
            set { _Align = value; }
        }
    }
}
