// Stand-in for the NGUI plug-in's widgets and button (UIWidget, UILabel, UISprite, UIPanel, UIButton,
// EventDelegate, UITextList): plain state that the game sets and the host reads; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public string spriteName;
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIButton : MonoBehaviour
{
	public string normalSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();
}

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback callback)
	{
		this.callback = callback;
	}

	public void Execute()
	{
		if (callback != null)
			callback();
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null)
			return;
		foreach (EventDelegate d in list.ToArray())
			d.Execute();
	}
}

// Add appends a line to the label on the same object.
public class UITextList : MonoBehaviour
{
	public void Add(string text)
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null)
			label.text = string.IsNullOrEmpty(label.text) ? text : label.text + "\n" + text;
	}
}
