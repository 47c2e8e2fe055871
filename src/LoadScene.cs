using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// These names must match scenes added to the build settings.
    /// </summary>
    public void StartButton()
    {
        SceneManager.LoadScene("Level 1");
    }

    public void creditScene()
    {
        SceneManager.LoadScene("Credits");
    }

    public void mainMenuButton()
    {
        SceneManager.LoadScene("MainMenu");
    }

}
