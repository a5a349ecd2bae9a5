/*
 * Holds a snapshot of one friend built from a ServerFriend. Create copies srl, name, level and
 * playerIndex into private fields, which are exposed only through getters, so the data cannot be
 * changed after creation.
 */
using UnityEngine;

namespace JALRODEX
{
    public class Friend
    {
        private long _serverIndex;
        private string _name;
        private int _level;
        private int _friendLeaderIndex;

        public long ServerIndex { get { return _serverIndex; } }
        public string Name { get { return _name; } }
        public int Level { get { return _level; } }
        public int FriendLeaderIndex { get { return _friendLeaderIndex; } }

        public Friend()
        {
        }

        /// <summary>
        /// serverFriend is dereferenced directly, so it must not be null.
        /// </summary>
        public static Friend Create(ServerFriend serverFriend)
        {
            Friend friendData = new Friend();

            if (friendData == null)
                return null;

            friendData._serverIndex = serverFriend.srl;
            friendData._name = serverFriend.name;
            friendData._level = serverFriend.level;
            friendData._friendLeaderIndex = serverFriend.playerIndex;

            return friendData;
        }
    }
}
