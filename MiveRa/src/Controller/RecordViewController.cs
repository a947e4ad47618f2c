/*
 * Shared base for record screens that builds user, category and version lists for drop-downs from
 * the data access layer. Attachments and workflow return null here, and TaskViewController
 * overrides both.
 */
using MiveRa.DAL;
using MiveRa.BLL;
using MiveRa.UI;
using MiveRa.Utils;
using MiveRa.Controller;
using MiveRa.BLL.Query;

namespace MiveRa.Controller
{
    public class RecordViewController : ViewController
    {
        public RecordViewController() : base() { }

        /// <summary>
        /// Get the attachments of a record.
        /// </summary>
        /// <param name="nRecID">The record id.</param>
        virtual public Attachments GetAttachments(long nRecID)
        {
            return null;
        }

        /// <summary>
        /// Get users who can related to a status.
        /// </summary>
        /// <param name="nStatusID">The status id</param>
        virtual public IDNames GetWorkflow(long nStatusID)
        {
            return null;
        }

        /// <summary>
        /// Read from the data access layer on each access.
        /// </summary>
        public IDNames Priority { get { return _da.GetPriority(); } }

        /// <summary>
        /// Prepare user list for the "Assigned to" ,"AssignedBy", "CompeletedBy" drop list
        /// </summary>
        public IDNames GetUsersForDropList(IDName RecUserID, IDName curUser, IDNames AllUsers, bool bCanEditStatus, bool bCanEditUser)
        {
            IDNames ret = new IDNames();

            // A blank entry with the unknown-user ID leads the list whenever status or user is
            // editable.
            if (bCanEditStatus || bCanEditUser)
                ret.Add(new IDName(_da.UnknownUserId, ""));

            // IDs below the unknown-user ID are raised to it, and this changes the caller's
            // RecUserID object.
            if (RecUserID.ID < _da.UnknownUserId)
                RecUserID.ID = _da.UnknownUserId;

            if (bCanEditUser)
                ret.Add(curUser);

            // Example with unknown ID 0, current user 5, record user 7, AllUsers {5,7,9} and user
            // editing allowed: the list becomes blank 0, 5, 7, 9. With no editing allowed it is
            // just 7.
            if ((RecUserID.ID > _da.UnknownUserId && RecUserID.ID != curUser.ID)
                || !bCanEditUser)
            {
                // If I am the user in the record, don't duplicate add an item.
                ret.Add(RecUserID);
            }

            // Everyone else follows, skipping the record user and the current user, who are
            // already listed.
            if (bCanEditUser)
            {
                foreach (IDName user in AllUsers)
                    if (user.ID != RecUserID.ID && user.ID != curUser.ID)
                        ret.Add(user);
            }

            return ret;
        }

        public IDNames GetCategories(long nPrjID)
        {
            Categories list = _da.GetProjectCategories(nPrjID);
            IDNames ret = list.AsIdNames();
            // An Unknown entry with the unknown-category ID is put first; GetCategories() below
            // does the same for the current project.
            ret.Insert(0, new IDName(_da.UnknownCatId, "Unknown"));
            return ret;
        }

        public Categories GetCategories()
        {
            long nPrjID = _UserState.CurProjectID;

            Categories list = _da.GetProjectCategories(nPrjID);
            list.Insert(0, new Category(_da.UnknownCatId, "Unknown"));
            return list;
        }

        public IDNames GetUsersInProject(long nPrjID)
        {
            return _da.GetUsersInProject(nPrjID);
        }
        public Versions GetProjectVersions(long nPrjID)
        {
            return _da.GetProjectVersions(nPrjID);
        }

        public IDNames GetUsersAssignedToCategory(long CatID)
        {
            return _da.GetUsersAssignedToCategory(CatID);
        }

        public bool IfAnyCategoryAssignedToProject(long PrjID)
        {
            return _da.GetIfAnyCategoryAssignedToProject(PrjID);
        }
    }
}
