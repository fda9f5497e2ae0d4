/*
 * Shows or hides the turbo button based on the player car's speed and starts turbo from the button
 * or the Q key. Two 0.1 s repeating timers started in Awake find the SimpleCarController on the
 * Player-tagged object and poll its speed. Above 58 the button hides and turbo stops; below 40 it
 * shows again unless turbo is still running. isShow mirrors the active state, so showing and
 * hiding act only on a change.
 */
using UnityEngine;

public class TurboButton : MonoBehaviour
{
    private SimpleCarController mySimpleCarController;

    private bool isTurboing;
    private bool isShow = true;
    void Awake()
    {

        InvokeRepeating("FindPlayer", 0f, 0.1f);
        InvokeRepeating("CheckCurrentSpeed", 0f, 0.1f);


    }

    private void FindPlayer()
    {
        // Searches again on every tick until a Player is found, then skips the search.
        if (!mySimpleCarController)
        {


            GameObject player = GameObject.FindWithTag("Player");
            if (player)
            {

                mySimpleCarController = player.GetComponent<SimpleCarController>();


            }
        }
    }
    private void CheckCurrentSpeed()
    {
        if (mySimpleCarController)
        {
            // Between 40 and 58 nothing changes, so the button keeps its last state.
            if (mySimpleCarController.CurrentSpeed > 58)
            {
                HideButton();
                StopTurbo();
            }
            else if (mySimpleCarController.CurrentSpeed < 40)
            {
                if (!isTurboing)
                {
                    ShowButton();
                }
            }
        }

    }

    private void ShowButton()
    {
        if (!isShow)
        {
            isShow = true;
            gameObject.SetActive(true);
        }
    }
    private void HideButton()
    {
        if (isShow)
        {
            isShow = false;
            gameObject.SetActive(false);
        }
    }

    public void StartTurbo()
    {
        if (mySimpleCarController && !isTurboing)
        {
            isTurboing = true;
            mySimpleCarController.StartTurbo();

            // After this the button comes back only once speed goes above 58, which ends turbo,
            // and then drops below 40, or when Active is called.
            HideButton();
        }
    }
    public void StopTurbo()
    {
        if (mySimpleCarController && isTurboing)
        {
            isTurboing = false;
            mySimpleCarController.StopTurbo();
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (isShow)
        {
            if (Input.GetKeyDown(KeyCode.Q))
            {
                StartTurbo();
            }
            else if (Input.GetKeyUp(KeyCode.Q))
            {
            }
        }
    }

    /// <summary>
    /// Clears isTurboing without calling StopTurbo on the car.
    /// </summary>
    public void Active()
    {
        ShowButton();

        isTurboing = false;
    }
}
