/*
 * Counts down to the next free gift. A background thread fetches network time and computes the
 * seconds left from the stored last-gift time; Update then decrements leftSecond once per real
 * second and sets canGetGift at zero. A 60-second Invoke aborts the thread and restarts the fetch
 * if no time has arrived. CalculateTheLastGotFreeGiftDateTime stores a new free-gift time and
 * resets leftSecond to the full interval.
 */
using UnityEngine;
using System;
using System.Threading;

public class FreeGiftTimer:MonoBehaviour
{
	private Thread getNetworkTimeThread;
	private bool needGetNewTime;

	public DateTime lastGotDateTime;
	public bool getNetworkTimeCompleted;
	private bool startTimeBackwards;
	public bool canGetGift;
	public int leftSecond;

	private float time;

	private void Start()
	{
		GetNetworkTime();
	}

	private void GetNetworkTime()
	{
		// Cancels a pending timeout first, so only one 60-second check is scheduled per attempt.
		CancelInvoke("DestroyTimeThread");
		getNetworkTimeCompleted = false;
		startTimeBackwards = false;
		canGetGift = false;

		if(getNetworkTimeThread != null)
		{
			getNetworkTimeThread.Abort();
			getNetworkTimeThread = null;
		}

		// The fetch runs off the main thread; its results reach Update through the fields and
		// startTimeBackwards.
		getNetworkTimeThread = new Thread(WaittingForNetworkTimeGetBack);
		getNetworkTimeThread.Start();
		Invoke("DestroyTimeThread", 60f);
	}

	//獲取當前時間
	private void WaittingForNetworkTimeGetBack()
	{
		lastGotDateTime = TimeTools.GetNistTime();	//鏡像時間
		getNetworkTimeCompleted = true;
		CalculateLeftSecond();
	}

	private void DestroyTimeThread()
	{
		if(getNetworkTimeThread != null)
		{
			getNetworkTimeThread.Abort();
			getNetworkTimeThread = null;
		}

		// Retries only when the fetch did not finish within the 60 seconds.
		if(!getNetworkTimeCompleted)
			GetNetworkTime();
	}

	private void CalculateLeftSecond()
	{
		int seconds = TimeTools.GetTheLastDateTimeToTargetDateTimePassedSecond(lastGotDateTime, TimeTools.StringToDateTime(PlayerInformation.theLastGotFreeGiftDateTime));
		// The TimeTools result is subtracted from the required wait and floored at 0. For example,
		// 3600 − 1000 gives 2600.
		leftSecond = PlayerInformation.nextFreeGiftNeedSecond - seconds;
		leftSecond = leftSecond < 0 ? 0 : leftSecond;
		startTimeBackwards = true;
	}

	private void TimeBackwards()
	{
		// time starts at 0, so the first tick can come at once. Later ticks are at least one real
		// second apart, regardless of timeScale.
		if(startTimeBackwards && Time.realtimeSinceStartup - time >= 1f)
		{
			time = Time.realtimeSinceStartup;
			// leftSecond keeps falling below zero after the gift becomes available.
			leftSecond -= 1;

			if(leftSecond > 0)
				canGetGift = false;
			else
				canGetGift = true;
		}
	}
	
	private void Update()
	{
		TimeBackwards();
	}

	private void OnApplicationPause()
	{
		needGetNewTime = true;
	}

	public void CalculateTheLastGotFreeGiftDateTime()
	{
		// Adds the magnitude of leftSecond to the fetched time. With leftSecond at −120, the
		// stored time is 120 seconds after lastGotDateTime.
		PlayerInformation.SetFreeGiftTime(lastGotDateTime.AddSeconds(Mathf.Abs(leftSecond)).ToString());
		leftSecond = PlayerInformation.nextFreeGiftNeedSecond;
	}
}
