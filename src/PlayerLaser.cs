using UnityEngine;

public class PlayerLaser : MonoBehaviour
{
    [SerializeField] private Sprite waning;
    SpriteRenderer sr;

    bool fired;
    float timer;


    // Start is called before the first frame update
    void Start()
    {
        // The beam starts with zero height and grows after a 0.3 second delay.
        transform.localScale = new Vector3(transform.localScale.x, 0, 0);
        sr = GetComponent<SpriteRenderer>();
        
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        if(timer < 0.3f)
        {
            return;
        }
        
        // Once the height reaches 1 the beam switches to its waning sprite and stops growing.
        if(transform.localScale.y >= 1)
        {
            sr.sprite = waning;
            fired = true;
        }

        if (!fired)
        {
            // Grows 0.005 per frame, so the rate depends on frame rate: about 200 frames from 0 to
            // 1.
            transform.localScale += new Vector3(0, 0.005f, 0);
        }
        else
        {
            // Fades 0.005 alpha per frame; from full alpha it takes about 198 frames to drop below
            // 0.01.
            sr.color -= new Color(0, 0, 0, 0.005f);
        }

        if (sr.color.a < 0.01)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.tag == "LaserTower")
        {
            other.gameObject.GetComponent<LaserTower>().Die();
        }

        if (other.gameObject.tag == "Turret")
        {
            other.gameObject.GetComponent<Enemy>().Die();

        }

        // Hitting the trigger kills the first tagged tower, if one is left, and consumes the
        // trigger.
        if (other.gameObject.tag == "laserTrigger")
        {
            GameObject.FindGameObjectWithTag("LaserTower")?.GetComponent<LaserTower>().Die();
            
            Destroy(other.gameObject);
        }
    }
}
