/*
 * One leaderboard row: rank, name and time texts plus a highlight for the local player.
 * Interacting with its Selectable is forwarded to the paired LeaderboardSelectable.
 */
using UnityEngine;

public class BombBinderLeaderboardEntry : MonoBehaviour 
{
	public TMPro.TextMeshPro Rank;
	public TMPro.TextMeshPro Name;
	public TMPro.TextMeshPro Time;
	public Selectable Selectable;
	public GameObject Highlight;
	public LeaderboardSelectable LeaderboardSelectable;

	private void Awake()
	{
		Selectable.OnInteract += LeaderboardSelectable.OnInteract;
	}

	public void Hide()
	{
		Rank.gameObject.SetActive(false);
		Name.gameObject.SetActive(false);
		Time.gameObject.SetActive(false);
		Highlight.SetActive(false);
	}

	public void SetData(int rankValue, string name, string time, bool isMe)
	{
		Rank.gameObject.SetActive(true);
		Name.gameObject.SetActive(true);
		Time.gameObject.SetActive(true);
		Highlight.SetActive(isMe);

		if (Assets.Scripts.Services.AbstractServices.Instance.UsePercentageRanks())
		{
			// With percentage ranks the number goes into a localized parameter.
			Localization.SetParameter("RANK_PERCENT", rankValue.ToString(), Rank.gameObject);
		}
		else
		{
			// Otherwise localization is turned off on the rank text, so the raw number written
			// next stays.
			Rank.GetComponent<I2.Loc.Localize>().enabled = false;
			Rank.text = rankValue.ToString();
		}
		Name.text = name;
		Time.text = time;
	}
}
