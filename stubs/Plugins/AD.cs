// Stand-in for the game's rewarded-video ad service (Unity Ads / Google ads behind CarsStoreMenu):
// no ad is ever ready and a video never pays.
using System;
using UnityEngine;

public class AD : MonoBehaviour
{
	public bool HasUnityAD()
	{
		return false;
	}

	public bool HasGoogleAD()
	{
		return false;
	}

	public void WatchVideo(int index, Action finished)
	{
		Debug.Log("ad: no video");
	}
}
