/*
 * A typed List of Attachment objects with no members of its own.
 */
using System.Collections.Generic;

namespace MiveRa.BLL
{
    public class Attachments:List<Attachment>
    {
        public Attachments() : base() { }
    }
}
