using UnityEngine;

public class LaserTrigger : MonoBehaviour
{
    public GameObject laserTower;
    // Start is called before the first frame update
    void Start()
    {
        // Finds the first object tagged "LaserTower"; with several towers, which one is returned
        // is not defined.
        laserTower = GameObject.FindGameObjectWithTag("LaserTower");
    }

    // Update is called once per frame
    void Update()
    { 
        
    }

    /// <summary>
    /// Kills the cached tower, so the tower must exist when Start runs.
    /// </summary>
    public void destory()
    {
        laserTower.GetComponent<LaserTower>().Die();
    }

}
