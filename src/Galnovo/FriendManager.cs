using Galnovo.Relays;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Galnovo
{
    /// <summary>
    /// Friend manager base class.
    /// </summary>
    public abstract class FriendManager : Singleton<FriendManager>
    {
        public bool HasError { get; set; }

        /// <summary>
        /// List of <see cref="FriendInfo"/>.
        /// </summary>
        public List<FriendInfo> FriendList { get { return m_friendInfosList; } }

        /// <summary>
        /// Set by InitFriendList; UpdateFriendList does not need it, but the abort check in
        /// InitFriendList reads it.
        /// </summary>
        protected PlayerHandle m_playerHandle;
        protected List<FriendInfo> m_friendInfosList = new List<FriendInfo>();
        protected Coroutine m_friendListUpdateCoroutine = null;

        /// <summary>
        /// Minimum seconds between real refreshes. At 0, every call after the first refreshes.
        /// </summary>
        protected float m_timeBetweenCall = 0;

        private Relay<bool> m_friendListUpdatedRelay = new Relay<bool>();
        private bool m_isUpdatingFriendList;
        private string[] m_friendsIdList;
        private string[] m_friendsNicknameList;
        /// <summary>
        /// Zero means never updated or reset by an abort, and the next UpdateFriendList call then
        /// always refreshes.
        /// </summary>
        private float m_timeLastUpdate;

        /// <summary>
        /// Initializes the friend list asynchronously.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public virtual void InitFriendList(BasePlayerHandle.PlayerId playerId, Action<bool> callback = null)
        {
            //when we connect with another player, it's a good time to abort a another player friend list update
            if (m_isUpdatingFriendList && m_playerHandle != null)
            {
                // Only a switch to another player aborts the update in flight; the same player
                // joins it.
                if (m_playerHandle.Ident != playerId)
                {
                    AbortFriendListUpdate();
                }
            }

            //init base information
            m_playerHandle = PlayerManager.Instance.GetPlayer<PlayerHandle>(playerId);

            //now initialize the friend list manager for this player
            UpdateFriendList(callback);
        }

        /// <summary>
        /// Updates the friend list asynchronously.
        /// </summary>
        /// <param name="callback">Callback.</param>
        public void UpdateFriendList(Action<bool> callback = null)
        {
            //allow to update every x seconds before using the cache system
            var timeNow = Time.time;
            // Example: with a gap of 30, a call at time 40 after an update at 20 is served from
            // cache; a call at 50 is not. A last update at exactly time 0 also counts as never.
            if (m_timeLastUpdate == 0 || timeNow - m_timeLastUpdate >= m_timeBetweenCall)
            {
                // The time is stamped before the in-progress check, so a call made during an
                // update still pushes the cache window forward.
                m_timeLastUpdate = Time.time;

                //after all, the friend list must be dispatch when it is updated
                if (callback != null)
                {
                    // Registered before the in-progress check, so a caller arriving mid-update is
                    // still told when that update ends.
                    m_friendListUpdatedRelay.AddOnce(callback);
                }

                //Ignore this request if update is already in progress
                if (m_isUpdatingFriendList)
                {
                    return;
                }

                m_isUpdatingFriendList = true;
                // Cleared before the platform call, since implementations append to this list and
                // do not replace it.
                m_friendInfosList.Clear();

                //platform determine where is the friends list
                PlatformUpdateFriendList(OnFriendListUpdated);
            }
            else
            {
                if (callback != null)
                {
                    // Cache hit: reports success with the current lists, even when the last update
                    // failed.
                    callback(true);
                }
            }
        }

        public string[] GetFriendsIDList()
        {
            return m_friendsIdList;
        }

        public string[] GetFriendsNicknameList()
        {
            return m_friendsNicknameList;
        }

        /// <summary>
        /// Give the player's id and return the corresponding nickname.
        /// </summary>
        public string GetNicknameFromId(string id)
        {
            // Only the first friend with a matching id is returned; null if there is none.
            if (m_friendInfosList != null)
            {
                foreach (var info in m_friendInfosList)
                {
                    if (info.Id == id)
                    {
                        return info.NickName;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Give a nickname return the player's Id.
        /// </summary>
        public string GetIdFromNickname(string nickname)
        {
            if (m_friendInfosList != null)
            {
                foreach (var info in m_friendInfosList)
                {
                    // Nicknames are not unique, so with duplicates only the first friend in list
                    // order is returned.
                    if (info.NickName == nickname)
                    {
                        return info.Id;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Implements to update the platform's friend list (asynchronous).
        /// </summary>
        /// <param name="callback">Callback.</param>
        protected virtual void PlatformUpdateFriendList(Action<bool> callback)
        {
            Log.Error("This FriendManager doesn't have a PlatformUpdateFriendList implementation.");
            // Calls back with false so the in-progress flag is cleared and waiting callers still
            // get an answer.
            callback(false);
        }

        private void OnFriendListUpdated(bool success)
        {
            if (success)
            {
                GenerateFriendsLists();
            }
            else
            {
                // On failure the arrays go null while m_friendInfosList may still hold a partial
                // list.
                m_friendsIdList = null;
                m_friendsNicknameList = null;
            }

            // Cleared before Dispatch so a callback can start a new update right away.
            m_isUpdatingFriendList = false;

            m_friendListUpdateCoroutine = null;

            m_friendListUpdatedRelay.Dispatch(success);
        }

        private void GenerateFriendsLists()
        {
            //auto reallocation
            if (m_friendsIdList == null || m_friendsIdList.Length != m_friendInfosList.Count)
            {
                m_friendsIdList = new string[m_friendInfosList.Count];
                m_friendsNicknameList = new string[m_friendInfosList.Count];
            }

            for (int i = 0; i < m_friendsIdList.Length; ++i)
            {
                m_friendsIdList[i] = m_friendInfosList[i].Id;
            }

            for (int i = 0; i < m_friendsNicknameList.Length; ++i)
            {
                m_friendsNicknameList[i] = m_friendInfosList[i].NickName;
            }
        }

        private void AbortFriendListUpdate()
        {
            if (m_friendListUpdateCoroutine != null)
            {
                // The callbacks already queued in the relay are not dropped here. They fire at the
                // next OnFriendListUpdated call.
                StopCoroutine(m_friendListUpdateCoroutine);
                m_friendListUpdateCoroutine = null;
            }

            // Resetting the time makes the next update skip the cache check.
            m_timeLastUpdate = 0f;
            m_isUpdatingFriendList = false;
        }

        /// <summary>
        /// Structure providing information about a single friend.
        /// </summary>
        public struct FriendInfo
        {
            public string NickName { get; set; }
            public string Id { get; set; }
        };
    }
};
