/*
 * Styles an NGUI sprite button. It swaps sprite names and shifts a child sprite on press, release,
 * hover and drag, and can blink between the normal and highlight sprites on a timer.
 * SetButtonState_On and SetButtonState_Off make it an on/off toggle by setting all three sprite
 * names to one texture and placing the child sprite. Awake works as a one-time initializer that
 * these setters also call, so they work even before Unity has run Awake.
 */
using UnityEngine;

public class UIButtonEffect : MonoBehaviour
{
    [SerializeField]
    private bool playAtStart;
    private enum ButtonEffect
    {
        None,
        Alternates
    }
    [SerializeField]
    private ButtonEffect buttonEffect;
    private UISprite uiSprite;
    /// <summary>
    /// Picks the sprite for the next Alternates tick: 0 shows normal and 1 shows highlight.
    /// </summary>
    private int index;//0,1  

    public string spriteName_normal;
    public string spriteName_highlight;
    public string spriteName_press;
    /// <summary>
    /// Seconds before the first blink swap and between swaps.
    /// </summary>
    public float duration;

    [SerializeField]
    private Transform uiSprite_OnTheButton;
    [SerializeField]
    private float pressY;
    [SerializeField]
    private float releaseY;

    #region On_Off_btn
    public string uiSprite_On_TextureName;
    public string uiSprite_Off_TextureName;
    public string uiSprite_OnTheButton_On_TextureName;
    public string uiSprite_OnTheButton_Off_TextureName;
    /// <summary>
    /// Set once in Awake. pressY and releaseY are offsets from this position, so repeated presses
    /// never add up; for example, origin y 10 with pressY -2 always gives 8.
    /// </summary>
    private Vector3 uiSprite_OnTheButton_originLocalPositionPosition;
    #endregion
    void Awake()
    {
        // The flag makes repeat calls harmless, and uiSprite_OnTheButton must be assigned or the
        // position capture below throws.
        if (!wasInitialize)
        {
            wasInitialize = true;
            uiSprite = GetComponent<UISprite>();

            if (playAtStart)
            {
                switch (buttonEffect)
                {
                    case ButtonEffect.Alternates:
                        StartAlternates();
                        break;
                }
            }
            uiSprite_OnTheButton_originLocalPositionPosition = uiSprite_OnTheButton.localPosition;
        }
    }

    private bool wasInitialize = false;
    public void SetButtonState_On()
    {
        Awake();
        spriteName_normal = uiSprite_On_TextureName;
        spriteName_highlight = uiSprite_On_TextureName;
        spriteName_press = uiSprite_On_TextureName;

        uiSprite.spriteName = spriteName_normal;
        gameObject.GetComponent<UIButton>().disabledSprite = spriteName_normal;
        gameObject.GetComponent<UIButton>().normalSprite = spriteName_normal;
        // On places the child at origin plus releaseY; Off places it exactly at the origin.
        uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPositionPosition.x, uiSprite_OnTheButton_originLocalPositionPosition.y + releaseY, uiSprite_OnTheButton_originLocalPositionPosition.z);
        uiSprite_OnTheButton.GetComponent<UISprite>().spriteName = uiSprite_OnTheButton_On_TextureName;
    }
    public void SetButtonState_Off()
    {
        Awake();
        spriteName_normal = uiSprite_Off_TextureName;
        spriteName_highlight = uiSprite_Off_TextureName;
        spriteName_press = uiSprite_Off_TextureName;
        uiSprite.spriteName = spriteName_normal;
        gameObject.GetComponent<UIButton>().disabledSprite = spriteName_normal;
        gameObject.GetComponent<UIButton>().normalSprite = spriteName_normal;
        uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPositionPosition.x, uiSprite_OnTheButton_originLocalPositionPosition.y, uiSprite_OnTheButton_originLocalPositionPosition.z);
        uiSprite_OnTheButton.GetComponent<UISprite>().spriteName = uiSprite_OnTheButton_Off_TextureName;

    }
    private void PlayEffect()
    {

        switch (buttonEffect)
        {
            case ButtonEffect.Alternates:
                StartAlternates();
                break;
        }

    }

    private void StopEffect()
    {

        switch (buttonEffect)
        {
            case ButtonEffect.Alternates:
                StopAlternates();
                break;
        }

    }

    private void StartAlternates()
    {
        // Cancels first so restarting never leaves two repeating timers running.
        CancelInvoke("Alternates");
        InvokeRepeating("Alternates", duration, duration);
    }
    private void Alternates()
    {
        if (index == 0)
        {
            uiSprite.spriteName = spriteName_normal;
            index = 1;
        }
        else
        {
            uiSprite.spriteName = spriteName_highlight;
            index = 0;
        }
    }

    private void StopAlternates()
    {
        CancelInvoke("Alternates");
    }

    public void Press()
    {
        // Blinking pauses while the button is held.
        StopEffect();
        uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPositionPosition.x, uiSprite_OnTheButton_originLocalPositionPosition.y + pressY, uiSprite_OnTheButton_originLocalPositionPosition.z);
        uiSprite.spriteName = spriteName_press;
    }

    public void Release()
    {
        // Restarts blinking whenever the effect is Alternates, even if playAtStart was false. The
        // press sprite stays until a blink tick replaces it.
        PlayEffect();
        uiSprite_OnTheButton.localPosition = new Vector3(uiSprite_OnTheButton_originLocalPositionPosition.x, uiSprite_OnTheButton_originLocalPositionPosition.y + releaseY, uiSprite_OnTheButton_originLocalPositionPosition.z);
    }

    /// <summary>
    /// Hover and drag reuse Press and Release, so hovering looks the same as pressing.
    /// </summary>
    public void HoverOver()
    {
        Press();
    }

    public void HoverOut()
    {
        Release();
    }
    public void DragOver()
    {
        Press();
    }
    public void DragOut()
    {
        Release();
    }
}
