/*
 * Pulses a label's outline color between from and to. While playing, each frame eases the color
 * toward the current target, and the target flips every duration seconds. Play restarts from the
 * from color, and Stop freezes the current color.
 */
using UnityEngine;

/// <summary>
/// 设置轮廓颜色渐变
/// </summary>
public class UILabelOutLineColor : MonoBehaviour
{
    [SerializeField]
    private UILabel uiLabel;
    [SerializeField]
    private Color from;
    [SerializeField]
    private Color to;
    [SerializeField]
    private float duration;
    private float speed;
    private bool from2To;
    private float time;
    private bool isPlaying;

    void Awake()
    {
        Play();
    }

    public void Play()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            ResetToBeginning();
        }
    }
    public void Stop()
    {
        if (isPlaying)
        {
            isPlaying = false;
        }
    }
    private void ResetToBeginning()
    {
        // The Lerp rate is 4/duration per second. For example, duration 2 gives speed 2, which
        // closes about 3% of the remaining gap per frame at 60 fps.
        speed = (1 / duration) * 4;
        time = Time.time;
        from2To = true;
        uiLabel.effectColor = from;
    }
    public void SetOutLineColor()
    {
        if (from2To)
        {
            uiLabel.effectColor = Color.Lerp(uiLabel.effectColor, to, Time.deltaTime * speed);
        }
        else
        {
            uiLabel.effectColor = Color.Lerp(uiLabel.effectColor, from, Time.deltaTime * speed);
        }
        if (Time.time - time > duration)
        {
            // Flips the target and restarts the interval, so each half of the pulse lasts about
            // duration seconds.
            from2To = from2To ? false : true;
            time = Time.time;
        }
    }



    void Update()
    {
        if (isPlaying)
        {
            SetOutLineColor();
        }
    }
}
