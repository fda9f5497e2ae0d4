/*
 * Ticking send in the inspector adds message to this object's UITextList once, on the next frame.
 */
using UnityEngine;

public class TestList : MonoBehaviour {

    public bool send;

    public string message;

    void Send()
    {
        GetComponent<UITextList>().Add(message);
    }



	// Update is called once per frame
	void Update () {

        if (send)
        {
            send = false;
            Send();
        }
    }
}
