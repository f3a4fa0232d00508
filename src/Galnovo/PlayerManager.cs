/*
 * Singleton registry of player handles, looked up by PlayerId value, that passes enabling and
 * per-frame updates to every registered handle. RegisterPlayer refuses a second handle with an
 * equal id and logs a warning. Unregistering removes the handle itself.
 */
using System.Collections;

namespace Galnovo
{
public class PlayerManager : Singleton<PlayerManager>
{
	#region class
	public IReadList<PlayerHandle> List
	{
		get
		{
			return m_players;
		}
	}

	private AList<PlayerHandle> m_players = new AList<PlayerHandle>();
    #endregion

    public IEnumerator GetEnumerator()
	{
		return m_players.GetEnumerator();	// AList is enumerable
	}

	public T GetPlayer<T>(BasePlayerHandle.PlayerId ident) where T : PlayerHandle
	{
		T player = null;
		for (int i = 0; i < m_players.Count; ++i)
		{
			if (m_players[i].Ident == ident)
			{
				// The first handle with a matching id ends the search, so if it is not a T the
				// result is null even if a later handle would match.
				player = m_players[i] as T;
				break;
			}
		}
		return player;
	}

	public void RegisterPlayer(PlayerHandle player, bool register)
	{
		if (register)
		{
            // GetPlayer compares ids with PlayerId ==, so a different handle with an equal id
            // value counts as a duplicate.
            if (GetPlayer<PlayerHandle>(player.Ident) == null)
            {
                m_players.Add(player);
            }
            else
            {
                Log.Warning(string.Format("{0}: {1} already registered", typeof(PlayerManager).Name, player.Ident.ToString()));
            }
        }
        else
		{
			m_players.Remove(player);
		}
	}

	public void SetEnabled(bool value, System.Object owner)
	{
		foreach (var player in m_players)
		{
			player.SetEnabled(value, owner);
		}
	}

	protected void Update()
	{
		foreach (var player in m_players)
		{
            BasePlayerHandle.FriendProxy.Update(player, UnityEngine.Time.deltaTime);
		}
	}
}
}
