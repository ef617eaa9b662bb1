using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneChanger : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Loads by name and replaces the current scene. The name must be listed in the build settings.
    /// </summary>
    public void GotoScene(string _sceneName)
    {
        SceneManager.LoadScene(_sceneName);
    }
}
