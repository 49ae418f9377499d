/*
 * Adds flag tests and SQL WHERE building to FriendLinkState. Test treats None as an exact match
 * and any other value as a bit mask. CreateSqlServerWhere uses Test to append one equality
 * condition per flag found on the state.
 */
using System;
using System.Linq;
using System.Text;

namespace BeldeRia.Core.Entities
{
    public static class FriendLinkStateExtension
    {
        public static bool Test(this FriendLinkState state, FriendLinkState testState)
        {
            // With None, only a state that is itself None passes. Otherwise every bit of testState
            // must be set. For state = Image | Show, Test(Image) is true and Test(Index) is false.
            if (testState == FriendLinkState.None ? state == FriendLinkState.None : (state & testState) == testState)
            {
                return true;
            }
            return false;
        }

        public static string CreateSqlServerWhere(this FriendLinkState state, string innerWhere)
        {
            // A None state adds no conditions and returns the caller's clause unchanged.
            if (state.Test(FriendLinkState.None))
            {
                return innerWhere;
            }

            StringBuilder where = new StringBuilder(innerWhere);

            if (Test(state, FriendLinkState.Image))
            {
                where.Append(" and [isimg]=1");
            }

            if (Test(state, FriendLinkState.Index))
            {
                where.Append(" and [isindex]=1");
            }

            if (Test(state, FriendLinkState.Show))
            {
                where.Append(" and [isshow]=1");
            }

            if (Test(state, FriendLinkState.NoImage))
            {
                where.Append(" and [isimg]=0");
            }

            if (Test(state, FriendLinkState.NoIndex))
            {
                where.Append(" and [isindex]=0");
            }

            if (Test(state, FriendLinkState.NoShow))
            {
                where.Append(" and [isshow]=0");
            }

            return where.ToString();
        }

        public static string CreateSqlServerWhere(this FriendLinkState state)
        {
            // Starts from "1=1" so each appended " and ..." stays valid; Image | Show yields "1=1
            // and [isimg]=1 and [isshow]=1".
            return CreateSqlServerWhere(state, "1=1");
        }
    }
}
