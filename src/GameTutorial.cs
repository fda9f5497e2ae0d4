/*
 * On a first run, stops game time and shows the tutorial; CloseTutorial resumes time at scale 1
 * and records that the tutorial is done.
 */
using UnityEngine;

//第一次开始游戏时暂停并显示教程
public class GameTutorial : MonoBehaviour
{
	[SerializeField]
	private Tutorial tutorial;

	public void CheckTutorialWasFinished()
	{
		if(!PlayerInformation.wasTutorialFinished)
		{
			Time.timeScale = 0;
			tutorial.ShowTutorial(this);
		}
	}

	public void CloseTutorial()
	{
		Time.timeScale = 1;
		PlayerInformation.TutorialFinish();
	}
}
