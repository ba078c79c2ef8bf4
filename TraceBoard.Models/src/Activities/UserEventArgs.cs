/*
 * Event data that wraps the User given to its constructor. Both properties are read-only from
 * outside the class.
 */
using System;
using TraceBoard.Models.Data;

namespace TraceBoard.Models.Activities
{
    public class UserEventArgs : EventArgs
    {
        public User User { get; private set; }

        public long OrignalConectionId { get; private set; }

        public UserEventArgs(User user)
        {
            User = user;
        }
    }
}
