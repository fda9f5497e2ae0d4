// Stand-in for the NGUI plug-in's tweens (UITweener, TweenPosition, TweenScale, TweenRotation): after Play the
// tween moves its transform's local position / scale / euler angles from `from` to `to` over `duration` seconds.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;

	float elapsed;
	bool playing;

	public void ResetToBeginning()
	{
		elapsed = 0f;
		Apply(0f);
	}

	public void Play()
	{
		playing = true;
	}

	void Update()
	{
		if (!playing)
			return;
		elapsed += Time.deltaTime;
		float factor = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
		Apply(factor);
		if (factor >= 1f)
			playing = false;
	}

	protected abstract void Apply(float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localPosition = Vector3.Lerp(from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply(float factor)
	{
		transform.localScale = Vector3.Lerp(from, to, factor);
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void Apply(float factor)
	{
		transform.localEulerAngles = Vector3.Lerp(from, to, factor);
	}
}
