/*
 * A grenade that travels along its up axis while its speed decays by 2 units per second. It bursts
 * when the speed reaches zero or when it touches an enemy, a wall or a laser. A burst spawns
 * bCount copies of the bullet prefab spaced evenly around a circle from a random starting angle,
 * then destroys the grenade.
 */
using UnityEngine;

public class pGrenade : MonoBehaviour
{
    public float speed;
    public GameObject bullet;
    public int bCount;

    [SerializeField] Rigidbody2D rb;

    float cAngle;
    bool burst;

    void Start()
    {
        // The random start turns each burst's pattern differently.
        cAngle = Random.Range(0f, 360f);

        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }
    }
    
    void FixedUpdate()
    {
        rb.velocity = transform.up * speed;
    }
    void Update()
    {
        speed = Mathf.MoveTowards(speed, 0, 2f * Time.deltaTime);

        if(speed <= 0)
        {
            spawnBullets();
        }
    }
   
   void spawnBullets()
    {
        // Destroy waits for the frame's end: a second contact in the same step bursts nothing.
        if (burst) return;
        burst = true;
        // Equal spacing around a full turn. With bCount 8 and a start of 10, the bullets face 10,
        // 55, 100 and so on up to 325 degrees.
        float angleVariance = 360f / bCount;
        for (int i = 0; i < bCount; i++)
        {
            GameObject spwnBullet = Instantiate(bullet, transform.position,Quaternion.identity);

            // Only the z angle is set, so each spawned bullet points its up axis along its slice
            // of the circle.
            spwnBullet.transform.eulerAngles = new Vector3(0, 0, cAngle);
            cAngle += angleVariance;
        }
        Destroy(this.gameObject);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            // An enemy hit deals 1 damage before the burst.
            collision.GetComponent<lifeEnemy>().setHit(1f);
            spawnBullets();
        }

        if (collision.CompareTag("Walls") || collision.CompareTag("Laser"))
        {
            spawnBullets();
        }
    }
}
