/*
 * Holds the friend list as a process-wide singleton that a static initializer creates behind a
 * private constructor. Initialize must run before any other member, because it is what creates the
 * list. SetServerLoginFriends replaces the whole contents from a server array, while
 * AddServerFriend and DeleteServerFriend apply single changes. Entries are matched by server
 * index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace JALRODEX
{
    public class Friends
    {
        private List<Friend> _friends;

        public static Friends Instance { get { return _instance; } }
        public List<Friend> GetFriendList { get { return _friends; } }
        public int GetFriendsCount { get { return _friends.Count; } }

        /// <summary>
        /// Nothing in this class compares against this value, and AddServerFriend appends
        /// regardless of the count.
        /// </summary>
        public static int FRIENDSMAXCOUNT = 30;

        private Friends()
        {
        }

        private static Friends _instance = new Friends();

        /// <summary>
        /// Calling this again discards every friend already loaded.
        /// </summary>
        public bool Initialize()
        {
            _friends = new List<Friend>();
            if (_friends == null)
                return false;//for StepByStepInit

            return true;//for StepByStepInit
        }

        public void SetServerLoginFriends(ServerFriend[] friends)
        {
            // The list is cleared first, so a null array leaves it empty.
            Clear();
            if (friends != null)
            {
                for(int i = 0;i < friends.Length; i++)
                {
                    Friend friend = Friend.Create(friends[i]);
                    if (friend == null)
                    {
                        // A failed creation quits the application instead of skipping the entry.
                        AppHelper.Quit("Failed: friend = Friend.Create(friends[" + i + "])");
                        return;
                    }
                    _friends.Add(friend);
                }
            }
        }

        public void AddServerFriend(ServerFriend friendRef)
        {
            Friend friend = Friend.Create(friendRef);
            if (friend == null)
            {
                AppHelper.Quit("Failed: friend = Friend.Create(friend)");
                return;
            }
            // No duplicate check is made. FindFriend and DeleteServerFriend act on the first entry
            // with a matching srl.
            _friends.Add(friend);
        }

        /// <summary>
        /// Removes at most one entry, and does nothing when no srl matches.
        /// </summary>
        public void DeleteServerFriend(ServerFriend friendRef)
        {
            for (int i = 0; i < _friends.Count; i++)
            {
                if (friendRef.srl == _friends[i].ServerIndex)
                {
                    _friends.RemoveAt(i);
                    break;
                }
            }
        }

        /// <summary>
        /// Linear search over the list. Returns null when the index is absent.
        /// </summary>
        public Friend FindFriend(long serverIndex)
        {
            for (int i = 0; i < _friends.Count; ++i)
            {
                if (_friends[i].ServerIndex == serverIndex)
                {
                    return _friends[i];
                }
            }
            return null;
        }

        public void Clear()
        {
            _friends.Clear();
        }
    }
}
