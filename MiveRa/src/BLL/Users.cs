/*
 * A list of users that can be turned into ID/name pairs in list order, using each user's UserName
 * as the name.
 */
using System.Collections.Generic;
using MiveRa.Utils;


namespace MiveRa.BLL
{
    public class Users:List<User>
    {
        public Users()
        {
        }


        public IDNames ToIDNames()
        {
            IDNames ids = new IDNames();
            foreach (User u in this)
            {
                ids.Add(new IDName(u.ID, u.UserName));
            }
            return ids;
        }
    }
}
