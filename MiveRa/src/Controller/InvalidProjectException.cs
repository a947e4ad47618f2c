/*
 * Internal exception for a project that is missing or that the user cannot access, with a default
 * message, a custom-message constructor and an inner-exception constructor.
 */
using System;

namespace MiveRa.Controller
{
    internal class InvalidProjectException:Exception
    {
        public InvalidProjectException():
            base("The project doesn't exist or you do not have access to this project.") {   }


        public InvalidProjectException(string strMsg): base(strMsg) {   }

        public InvalidProjectException(string strMsg, Exception inner) : base(strMsg, inner) {   }
    }
}
