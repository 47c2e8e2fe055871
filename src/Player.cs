/*
 * Pauses all scaled game time when death is called.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public void death()
    {
        Time.timeScale = 0;
        
    }
}
