/*
 * Drives three hazard kinds from one component: spike traps kill the player on contact, while
 * lasers and turrets attack on a two-second timer. Update flips the shared attacking flag each
 * time the timer runs out, so an attack comes every second period, about every four seconds.
 * Lasers also attack once in Start. Die removes a turret by destroying it and ends a laser through
 * an animator flag.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public enum EnemyType
    {
        SpikeTrap,
        Laser,
        Turret
    }

    public EnemyType enemyType;
    public GameObject player;
    Animator animator;
    public float timeLeft = 2f;
    SpriteRenderer sr;

    public Sprite turretDead;
    public Sprite turretAttack;
    public Sprite turretIdle;
    public bool turretAttacking;

    public GameObject bulletPrefab;
    public Transform firePoint;


    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        sr = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();

        if(enemyType == EnemyType.Laser)
        {
            Attack();
        }

    }

    // Update is called once per frame
    void Update()
    {
        timeLeft -= Time.deltaTime;
        // Example with the default of 2: the flag turns true near 2 s and an attack runs, turns
        // false near 4 s, and turns true again near 6 s.
        if (timeLeft < 0)
        {
            Debug.Log("hELLO");
            turretAttacking = !turretAttacking;
            
            if (turretAttacking)
            {
                Attack();
            }
            else if (enemyType == EnemyType.Turret)
            {
                // Only a turret goes back to its idle sprite; the other types keep their own.
                GetComponent<SpriteRenderer>().sprite = turretIdle;
            }
            

            timeLeft = 2f;
        }
    }

    /// <summary>
    /// Spike traps do nothing here; a turret shows its attack sprite and fires one bullet from the
    /// fire point's position and rotation.
    /// </summary>
    void Attack()
    {
        if (enemyType == EnemyType.Laser)
        {
            animator.SetTrigger("Attack");
        }
        else if(enemyType == EnemyType.Turret)
        {
            Debug.Log("HI");
            GetComponent<SpriteRenderer>().sprite = turretAttack;

            Instantiate(bulletPrefab, firePoint.position, firePoint.rotation);

        }
        
    }
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (enemyType == EnemyType.SpikeTrap)
        {
            if (collision.collider.CompareTag("Player"))
            {
                collision.collider.GetComponent<PlayerMovement>().Death();
            }
        }

    }

    public void Die()
    {
        if(enemyType == EnemyType.Turret)
        {
            GetComponent<SpriteRenderer>().sprite = turretDead;
            Destroy(gameObject);

        }
        else if(enemyType == EnemyType.Laser)
        {
            animator.SetBool("Dead", true);
        }
    }
}
