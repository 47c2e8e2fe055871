/*
 * Plays a death animation once Die has been called, showing each sprite of the death array for 0.3
 * seconds and then destroying the tower.
 */
using UnityEngine;

public class LaserTower : MonoBehaviour
{
    [SerializeField] private Sprite[] deathArray;

    private SpriteRenderer sr;

    private bool dead;
    private float timer;
    private int curSprite;

    // Start is called before the first frame update
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (dead)
        {
            timer += Time.deltaTime;
            if (timer >= 0.3f)
            {
                
                // With three sprites they show at about 0.3, 0.6 and 0.9 seconds, and the tick
                // near 1.2 seconds destroys the tower.
                if (curSprite >= deathArray.Length)
                {
                    Destroy(gameObject);
                    return; 
                }

                timer = 0;
                sr.sprite = deathArray[curSprite];
                curSprite++;
            }
            
        }
    }

    public void Die()
    {
        dead = true;
    }
}
