/*
 * Fills one leaderboard row from a rank string and a score string. Ranks "1", "2" and "3" get a
 * medal sprite, any other rank is shown as text, and the background is tinted when the row is the
 * local player's. Initialize serves ordinary rows, while Initialize_My also sets the localization
 * key of the header label. Neither method hides the rank widget it does not use, so Clear must run
 * before a row object is reused; otherwise a row changing from rank 1 to rank 5 would show both
 * the medal and the number.
 */
using UnityEngine;

public class LeaderboardPlayerInfo : MonoBehaviour
{
    [SerializeField]
    private UISprite num_UISprite;
    [SerializeField]
    private UILabel num_UILabel;
    [SerializeField]
    private UILabel count_UILabel;
    [SerializeField]
    private UILabel label_UILabel;
    [SerializeField]
    private UISprite bg;

    /// <summary>
    /// Ranks are compared as exact strings, so "01" or " 1" falls through to the text branch.
    /// </summary>
    public void Initialize(string num, string count, bool isMine)
    {
        if (num == "1")
        {
            num_UISprite.spriteName = "GoldMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else if (num == "2")
        {
            num_UISprite.spriteName = "SilverMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else if (num == "3")
        {
            num_UISprite.spriteName = "CopperMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else
        {

            num_UILabel.text = num;
            num_UILabel.gameObject.SetActive(true);
        }

        count_UILabel.text = count;
        count_UILabel.gameObject.SetActive(true);

        if(isMine)
        {
            // A blue channel near 0.25 with full red and green gives a yellow tint for the local
            // player's row; other rows are plain white.
            bg.color = new Color(1f, 1f,0.2488f);
        }
        else
        {
            bg.color = new Color(1f, 1f, 1f);
        }
        bg.gameObject.SetActive(true);
    }

    /// <summary>
    /// "--" marks a player with no rank: the label key switches to "Unranked" and "--" itself is
    /// shown as the rank text.
    /// </summary>
    public void Initialize_My(string num, string count, bool isMine)
    {
        label_UILabel.GetComponent<UILocalize>().key = "You rank";
        if (num == "1")
        {
            num_UISprite.spriteName = "GoldMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else if (num == "2")
        {
            num_UISprite.spriteName = "SilverMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else if (num == "3")
        {
            num_UISprite.spriteName = "CopperMedal";
            num_UISprite.gameObject.SetActive(true);
        }
        else if (num == "--")
        {
            label_UILabel.GetComponent<UILocalize>().key = "Unranked";
            num_UILabel.text = num;
            num_UILabel.gameObject.SetActive(true);
        }
        else
        {

            num_UILabel.text = num;
            num_UILabel.gameObject.SetActive(true);
        }

        // Disabling and then re-enabling the label re-runs its enable handlers, which is how the
        // key set above reaches the displayed text.
        label_UILabel.gameObject.SetActive(false);
        label_UILabel.gameObject.SetActive(true);

        count_UILabel.text = count;
        count_UILabel.gameObject.SetActive(true);

        if (isMine)
        {
            bg.color = new Color(1f, 1f, 0.2488f);
        }
        else
        {
            bg.color = new Color(1f, 1f, 1f);
        }
        bg.gameObject.SetActive(true);
    }

    /// <summary>
    /// Leaves the background active; the next Initialize call recolors it and enables it again.
    /// </summary>
    public void Clear()
    {
        num_UISprite.gameObject.SetActive(false);
        num_UILabel.gameObject.SetActive(false);
        count_UILabel.gameObject.SetActive(false);
        label_UILabel.gameObject.SetActive(false);
    }
}
