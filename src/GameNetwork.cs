/*
 * Coroutines that post player stats to the remote server and hand the reply to a Leaderboard. Each
 * request sends the hash and a method name as form fields. The three update calls need a stored
 * network ID. If it is empty, they request one with GetNewID and still report failure, so the
 * stats are only sent on a later call.
 */
using UnityEngine;
using System.Collections;

public class GameNetwork : MonoBehaviour 
{
	[SerializeField]
	private FreeGiftTimer freeGiftTimer;

	private string receiveUpdatePlayerThingsURL = "http://server3.rank.example/carsbattle_rank.php";
	private string hash = "hashcode";

	public IEnumerator GetNewID()
	{
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		form.AddField("method", "GetNewID");

		WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
		
		yield return w;
		// When the request fails, no ID is stored, so the next update call asks for one again.
		if (w.error != null)
		{
		}
		else
		{
			// The whole response body becomes the player's network ID.
			PlayerInformation.SetPlayerNetworkID(w.text);
		}
	}

	public IEnumerator UpdateKilledEnemyRank(Leaderboard leaderboard)
	{	
		// check if this player have been assigned a id, if not then get a new id
		
		if(PlayerInformation.GetPlayerNetworkID() == string.Empty)
		{
			yield return StartCoroutine("GetNewID");
			leaderboard.GetPlayerInfoFromNetworkFailed();
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		form.AddField("method", "UpdateKilledEnemyRank");
		
		// submit killedEnemy to database
		form.AddField("killedEnemy", PlayerInformation.totalKillsQuantity);
		form.AddField("id",PlayerInformation.GetPlayerNetworkID());
		WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
		
		yield return w;
		
		// On success, the raw response text goes to the Leaderboard for it to parse.
		if (w.error != null)
		{
			leaderboard.GetPlayerInfoFromNetworkFailed();
		}
		else
		{
			leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
		}
	}
	
	
	
	public IEnumerator UpdateSurvivedTimesRank(Leaderboard leaderboard)
	{	
		// check if this player have been assigned a id, if not then get a new id
		
		if(PlayerInformation.GetPlayerNetworkID() == string.Empty)
		{
			yield return StartCoroutine("GetNewID");
			leaderboard.GetPlayerInfoFromNetworkFailed();
			yield break;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("hash", hash);
		form.AddField("method", "UpdateSurvivedTimesRank");
		
		// submit survivedTimes to database
		form.AddField("survivedTimes", PlayerInformation.surviveQuantity);
		form.AddField("id",PlayerInformation.GetPlayerNetworkID());
		WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
		
		yield return w;
		
		if (w.error != null)
		{
			leaderboard.GetPlayerInfoFromNetworkFailed();
		}
		else
		{
			leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
		}
	}
	
	public IEnumerator UpdateWeekSurvivedTimesRank(Leaderboard leaderboard)
	{	
		// The weekly count depends on network time. Until the gift timer has it, the call fails at
		// once. Otherwise the last Monday date is stored before sending.
		if(freeGiftTimer.getNetworkTimeCompleted)
		{
			PlayerInformation.SetLastMondayDateTime(freeGiftTimer.lastGotDateTime);

			// check if this player have been assigned a id, if not then get a new id
			if(PlayerInformation.GetPlayerNetworkID() == string.Empty)
			{
				yield return StartCoroutine("GetNewID");
				leaderboard.GetPlayerInfoFromNetworkFailed();
				yield break;
			}
			
			WWWForm form = new WWWForm();
			form.AddField("hash", hash);
			form.AddField("method", "UpdateWeekSurvivedTimesRank");
			
			// submit weekSurvivedTimes to database
			form.AddField("weekSurvivedTimes", PlayerInformation.weekSurviveQuantity);
			form.AddField("id",PlayerInformation.GetPlayerNetworkID());
			WWW w = new WWW(receiveUpdatePlayerThingsURL, form);
			
			yield return w;
			
			if (w.error != null)
			{
				leaderboard.GetPlayerInfoFromNetworkFailed();
			}
			else
			{
				leaderboard.GetPlayerInfoFromNetworkSucceed(w.text);
			}
		}
		else
		{
			leaderboard.GetPlayerInfoFromNetworkFailed();
		}
	}
}
