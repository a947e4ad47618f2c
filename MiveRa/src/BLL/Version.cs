/*
 * A named version record built on IDName that adds a description, defaulting to empty, and
 * compares equal to another Version by ID alone.
 */
using System;
using MiveRa.Utils;

namespace MiveRa.BLL
{
    public class Version : IDName
    {
        protected string _Description;

        public Version()
            : base()
        {
            _Description = "";
        }

        public Version(long id, string strName)
            : base()
        {
            _ID = id;
            _strName = strName;
            _Description = "";
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// Equal only to another Version with the same ID; names and descriptions are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            Version v = obj as Version;
            return v != null && this.ID == v.ID;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
