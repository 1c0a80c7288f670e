/*
 * Gives UI actions for swapping the active panel, loading a scene by build index and quitting the
 * application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class UIManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    public void ChangeWindow(GameObject oldW, GameObject newW)
    {
        // The old panel is hidden before the new one is shown.
        oldW.SetActive(false);
        newW.SetActive(true);
    }

    public void ChangeLevel(int level)
    {
        SceneManager.LoadScene(level);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
