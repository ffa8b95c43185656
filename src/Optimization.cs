using UnityEngine;

/// <summary>
/// Has empty Start and Update methods, so it does nothing each frame.
/// </summary>
public class Optimization : MonoBehaviour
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
