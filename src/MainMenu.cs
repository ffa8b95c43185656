using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Placeholder menu behaviour with empty callbacks.
/// </summary>
public class MainMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
