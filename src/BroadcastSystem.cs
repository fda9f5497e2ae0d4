using UnityEngine;
using System.Collections.Generic;

//游戏广播: 显示最近几条本地化的消息
public class BroadcastSystem : MonoBehaviour
{
	[SerializeField]
	private UILabel broadcast_UILabel;
	[SerializeField]
	private int maxLines = 3;

	private List<string> lines = new List<string>();

	public void Welcome()
	{
		lines.Clear();
		AddNewBroadcastMessage("Welcome");
	}

	public void AddNewBroadcastMessage(string message)
	{
		lines.Add(Localization.Get(message));
		if(lines.Count > maxLines)
			lines.RemoveAt(0);
		broadcast_UILabel.text = string.Join("\n", lines.ToArray());
	}

	//事件消息, who 为发生地点或人物
	public void AddNewBroadcastMessage(GameBroadcastEventType gameBroadcastEventType, string who)
	{
		AddNewBroadcastMessage(string.Format(Localization.Get(gameBroadcastEventType.ToString()), Localization.Get(who)));
	}
}
