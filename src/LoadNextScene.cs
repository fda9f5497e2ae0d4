/*
 * On Start, additively loads the scene named in the inspector, so the current scene's objects stay
 * loaded.
 */
using UnityEngine;

public class LoadNextScene : MonoBehaviour
{
    [SerializeField]
    private string loadSceneName;

    void Start()
    {
        Application.LoadLevelAdditive(loadSceneName);
    }
}
