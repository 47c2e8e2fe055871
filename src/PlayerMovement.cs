/*
 * Moves and animates the robot: tiles call Move, Jump and Attack, and Update steps the current
 * sprite array every 0.6 seconds while sliding the robot sideways at the stored velocity. The
 * first animation step of an attack spawns one laser in front of the robot, and the attack
 * coroutine pauses walking for 1.1 seconds before restoring it. Death switches to the death array,
 * shows the manager's death panel and unlocks the tiles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public float jumpSpeed = 5f;
    private float velocity;
    private Rigidbody2D rb;
    SpriteRenderer sr;

    public GameObject laser;

    [SerializeField] private Sprite[] walkArray;
    [SerializeField] private Sprite[] attackArray;

    [SerializeField] private Sprite[] walkArray_l;
    [SerializeField] private Sprite[] attackArray_l;

    [SerializeField] private Sprite[] deathArray;

    public GameObject corpse;
    Sprite[] curArray;
    int curFrame;
    float timer;
    bool attacked;
    public bool died;
    public Manager manager;

   void Start()
    {
        manager = GameObject.Find("Manager").GetComponent<Manager>();
        rb = GetComponent<Rigidbody2D>();
        sr = GetComponent<SpriteRenderer>();
    }

    // Update is called once per frame
    void Update()
    {

        timer += Time.deltaTime;

        // The death animation plays once at 0.25 seconds per frame; when it wraps, the robot drops
        // its corpse and is destroyed.
        if (died && timer >= 0.25f)
        {
            timer = 0;
            if(curFrame >= curArray.Length)
            {
                Instantiate(corpse, transform.position, Quaternion.identity);
                Destroy(gameObject);
                curFrame = 0;
            }
            sr.sprite = curArray[curFrame];
            curFrame++;
            
            return;
        }
        
        if (timer >= 0.6f && curArray != null)
        {
            
            timer = 0;
            if (!attacked)
            {
                // An attack fires only once. The tick that finds frame 0 spawns the laser and
                // moves to frame 1; the next tick finds frame 1 and sets attacked, so later loops
                // fire nothing.
                if (curArray == attackArray || curArray == attackArray_l)
                {
                    if (curFrame == 1)
                    {
                        attacked = true;
                    }
                }

                if (curArray == attackArray || curArray == attackArray_l)
                {
                    if(curFrame == 0)
                    {
                        var laserBullet = Instantiate(laser);

                        if(curArray == attackArray)
                        {
                            // The laser is placed 0.3 units plus half its collider width to the
                            // right, so with a width of 1 its centre sits 0.8 units ahead; the
                            // left-facing array mirrors this.
                            laserBullet.transform.position = transform.position + new Vector3((0.3f + laserBullet.GetComponent<Collider2D>().bounds.size.x / 2), 0f, 0);
                        }
                        if (curArray == attackArray_l)
                        {
                            laserBullet.transform.position = transform.position - new Vector3((0.3f + laserBullet.GetComponent<Collider2D>().bounds.size.x / 2), 0f, 0);
                        }
                        
                    }
                    
                }
            }

            

            curFrame = (curFrame + 1) % curArray.Length;
            //change sprite
            sr.sprite = curArray[curFrame];

        }

        // Velocity is in units per second: after Move(2) the robot covers 2 units each second of
        // game time.
        transform.position += Vector3.right * velocity * Time.deltaTime;

        
    }

    public void Move(float direction)
    {
        velocity = direction;
        
        if(direction > 0)
        {
            // Repeating the current direction returns early so the walk cycle is not restarted; a
            // direction of zero stops the robot but keeps its current array.
            if (curArray == walkArray)
                return;
            curArray = walkArray;
            curFrame = 0;
        }
        else if(direction < 0)
        {
            if (curArray == walkArray_l)
                return;
            curArray = walkArray_l;
            curFrame = 0;
        }

    }

    public void Jump()
    {
        rb.AddForce(Vector3.up * jumpSpeed);
    }

    public void Attack()
    {
        // Arrays switch only from a walk array; otherwise the current array is kept and restarted
        // at frame 0.
        if (curArray == walkArray_l)
            curArray = attackArray_l;
        else if (curArray == walkArray)
            curArray = attackArray;
        
        curFrame = 0;
        attacked = false;

        
        StartCoroutine(Attacking());
    }

    IEnumerator Attacking()
    {
        float oldVelocity = velocity;
        velocity = 0;
        yield return new WaitForSeconds(1.1f);
        
        // With the array now an attack array, Move switches back to the walk array matching the
        // old direction at frame 0; an old speed of zero leaves the attack array in place.
        Move(oldVelocity);
    }

    public void Death()
    {
        died = true;
        // The robot stands still while its death animation plays.
        Stop();
        curArray = deathArray;
        curFrame = 0;
        manager.deathPanel.SetActive(true);

        GameObject.Find("Manager").GetComponent<Manager>().playerDied();
    
    }

    public void Stop()
    {
        velocity = 0;
    }
}
