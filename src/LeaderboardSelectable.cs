/*
 * Holds one leaderboard entry and, on interact, asks the services layer to show that user's info.
 */
using UnityEngine;
using Assets.Scripts.Services;
using Assets.Scripts.Leaderboards;

public class LeaderboardSelectable : MonoBehaviour
{
	public LeaderboardEntry Entry;
	
	public bool OnInteract()
	{
		if (Entry != null)
		{
			AbstractServices.Instance.ShowUserInfo(Entry);
		}
		return false;
	}
}
