/*
 * Button callbacks for loading scenes by build index, pausing and resuming through Time.timeScale,
 * restarting the active scene and quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    public int sceneId;
    
    public void RulesScene()
    {
        SceneManager.LoadScene(2);
    }

    public void BacktoHomeScreen()
    {
        SceneManager.LoadScene(0);
    }

    public void ChangeScene()
    {
        // Time.timeScale is global and survives scene loads, so it is reset before loading.
        Time.timeScale = 1;
        SceneManager.LoadScene(sceneId);
    }

    public void UpdateSceneStatus(){
        PauseGame();
    }

    public void PauseGame(){
        Time.timeScale = 0;
        Debug.Log("game has been paused"); 

    }

    public void ResumeGame(){
        Time.timeScale = 1;
        Debug.Log("game has been unpaused"); 
    }


    public void RestartGame(){ 
    SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    Debug.Log("game has been restarted"); 
    Time.timeScale = 1;
    }

    public void QuitGame()
    {
        // Application.Quit is ignored in the editor, where loading scene 0 is what takes effect.
        Application.Quit();
        SceneManager.LoadScene(0);
    }
}
