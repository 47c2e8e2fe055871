using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public Transform target;
    public float smoothing;
    public GameObject newPlayer;
    public bool dead;

   
    // Start is called before the first frame update
    void Start()
    {
        
        target = GameObject.Find("Player").transform;
    }


    // Update is called once per frame
    void LateUpdate()
    {
        // While dead is true the target is never switched, even if newPlayer is set.
        if (dead)
            return;
        // Hands the camera over to a freshly spawned player once, then clears the request.
        if (newPlayer != null)
        {
            dead = false;
            target = newPlayer.transform;
            newPlayer = null;
        }
    }
}
