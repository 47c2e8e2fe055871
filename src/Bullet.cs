using UnityEngine;

public class Bullet : MonoBehaviour
{
    public Rigidbody2D rb;
    public float speed = 50f;
    public GameObject player;

    private Vector3 dir;

    // Start is called before the first frame update
    void Start()
    {
        // Looks the player up by the object name "Player", not by tag.
        player = GameObject.Find("Player");
        // Bullets always travel left in world space, whatever the fire point's rotation.
        dir = Vector3.left.normalized;
        
    }


    private void OnCollisionEnter2D(Collision2D collision)
    {
        Debug.Log("collides");
        if (collision.collider.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<PlayerMovement>().Death();
        }
        // The bullet is destroyed on any collision, not only a hit on the player.
        Destroy(gameObject);

    }
    // Update is called once per frame
    void Update()
    {
    
        transform.position += dir * speed * Time.deltaTime;
    }

}
