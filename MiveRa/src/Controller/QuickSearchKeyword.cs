/*
 * Read-only pairing of a quick-search text with the field to search in, given as an IDName. The
 * parameterless constructor gives empty text and a new IDName, while the other stores its
 * arguments as given, including nulls.
 */
using System;
using MiveRa.Utils;

namespace MiveRa.Controller
{
    public class QuickSearchKeyword
    {
        private IDName _SearchInFld = null;
        private string _SearchText = null;

        public QuickSearchKeyword(string searchText, IDName searchInFld)
        {
            this._SearchInFld = searchInFld;
            this._SearchText = searchText;
        }

        public QuickSearchKeyword()
        {
            this._SearchInFld = new IDName();
            this._SearchText = String.Empty; 
        }

        public string Keyword
        {
            get
            {
                return _SearchText;
            }
        }

        public IDName SearchInField
        {
            get
            {
                return _SearchInFld;
            }
        }
    }
}
