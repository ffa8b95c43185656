/*
 * Pausing works from the Escape key or a direct call: it flips a flag, freezes or restores game
 * time, and shows or hides the pause screen. Settings such as auto start are written to the
 * ResourceManagement component on the object tagged GameManager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseHandeler : MonoBehaviour
{
    public bool isPaused = false;
    public GameObject pauseScreen;
    
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Pause();
        }
  
    }

    public void SetAutoStart(bool isAutoStart)
    {

        GameObject.FindWithTag("GameManager").GetComponent<ResourceManagement>().autoStart= isAutoStart;
    }

    public void Pause()
    {
        isPaused = !isPaused;

        // Unpausing restores the round's speed from ResourceManagement rather than a fixed 1, so
        // the round resumes at its chosen time scale.
        Time.timeScale = isPaused ? 0 : GameObject.FindWithTag("GameManager").GetComponent<ResourceManagement>().roundTimeScale;

        pauseScreen.SetActive(isPaused);
    }

    public void MainMenu()
    {
        // Loads build index 0; the level chosen there starts at normal speed (ChangeScene resets
        // timeScale).
        SceneManager.LoadScene(0);
        Debug.Log("go to menu");
    }

}
