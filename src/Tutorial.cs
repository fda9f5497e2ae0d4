/*
 * Shows a tutorial panel and reveals its end button after more than one second of real time.
 * Closing hides the panel and reports back to the GameTutorial that opened it.
 */
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public GameObject endButton;

    private GameTutorial gameTutorial;
    private float time;
    private bool once;


    public void ShowTutorial(GameTutorial _gameTutorial)
    {
        gameTutorial = _gameTutorial;
        gameObject.SetActive(true);


        once = false;
        // Real time is used so the delay still passes when Time.timeScale is zero.
        time = Time.realtimeSinceStartup;
    }
    public void CloseTutorial()
    {
        UnactiveEndButton();
        gameObject.SetActive(false);
        gameTutorial.CloseTutorial();
    }

    private void ActiveEndButton()
    {
        endButton.SetActive(true);
    }
    private void UnactiveEndButton()
    {

    }
    void Update()
    {
        if (!once)
        {
            if (Time.realtimeSinceStartup - time > 1f)
            {
                once = true;
                ActiveEndButton();
            }
        }
    }
}
