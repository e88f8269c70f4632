/*
 * A homing missile that moves along its up axis and turns each frame toward a target chosen from
 * objects tagged Enemy. It explodes on contact with an enemy, a wall or a laser. Otherwise it
 * destroys itself after 30 seconds.
 */
using UnityEngine;

public class pMissile : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] GameObject explosion;
    [Space(10)] [SerializeField] Rigidbody2D rb;
    float minDistance;

    GameObject[] enemyInScene;
    Transform target;

    void Start()
    {
        minDistance = float.PositiveInfinity;

        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }

        // Lifetime limit of 30 seconds in case nothing is hit.
        Destroy(this.gameObject, 30);

    }

    private void FixedUpdate()
    {
        rb.velocity = transform.up * speed;
    }

    void Update()
    {
        if(target)
            transform.up = target.position - transform.position;
        else
            minDistance = float.PositiveInfinity;

        // Scans every Enemy-tagged object each frame.
        enemyInScene = GameObject.FindGameObjectsWithTag("Enemy");

        foreach (GameObject enemy in enemyInScene)
        {
            float tDistance = Vector2.Distance(enemy.transform.position, transform.position);

            if(tDistance < minDistance)
            {
                minDistance = tDistance;
                target = enemy.transform;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy") || collision.CompareTag("Walls") || collision.CompareTag("Laser"))
        {
            Instantiate(explosion, transform.position, transform.rotation);
            Destroy(this.gameObject);
        }
    }
}
