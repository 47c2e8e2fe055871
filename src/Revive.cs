using UnityEngine;
using UnityEngine.SceneManagement;

public class Revive : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ReviveClick()
    {
        // Reloads the current scene by name, resetting every object in it to its saved state.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
