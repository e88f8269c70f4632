/*
 * Moves a player bullet along its up axis every physics step and damages the enemies it touches.
 * With defrag set, the bullet slows until a speed cutoff destroys it. Its collider is a trigger
 * except while an enemy shield lies within one unit ahead; that gives shields a real collision, so
 * the bullet bounces off them instead of passing through. Super bullets pass through enemies and
 * remove enemy bullets they touch.
 */
using UnityEngine;

public class pBullet : MonoBehaviour
{
    [SerializeField] LayerMask eShieldLayer;
    [SerializeField] float speed, damage;
    float speedOff;
    [SerializeField] bool defrag, super;

    [Space(10)] [SerializeField]Rigidbody2D rb;
    [SerializeField] CircleCollider2D m_collider;
    void Start()
    {
        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }

        if (!m_collider)
        {
            m_collider = GetComponent<CircleCollider2D>();
        }

        speedOff = Random.Range(15, 20);
    }
    
    void FixedUpdate()
    {
        // The check runs before the velocity is set, so the collider is solid by the time the
        // bullet reaches a shield in front of it.
        RaycastHit2D check = Physics2D.Raycast(transform.position, transform.up, 1f, eShieldLayer);

        if (check)
        {
            m_collider.isTrigger = false;
        }
        else
        {
            if (!m_collider.isTrigger)
            {
                m_collider.isTrigger = true;
            }
        }

        rb.velocity = transform.up * speed;

        if (defrag)
        {
            // Speed loses a share of itself each step. For example, speed 10 with a 0.02 step
            // becomes 9.8, so it decays steadily toward the cutoff below.
            speed = Mathf.MoveTowards(speed, 0, speed * Time.deltaTime);
        }
        // Without defrag, a bullet whose serialized speed is 3 or less is destroyed on its first
        // step.
        if (speed <= 3)
        {
            Destroy(this.gameObject);
        }
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            collision.GetComponent<lifeEnemy>().setHit(damage);

            // Super bullets keep flying after damaging an enemy, so one super bullet can hit
            // several enemies.
            if(!super)
                Destroy(this.gameObject);
        }

        if (collision.CompareTag("EnemyBullet") && super)
        {
            Destroy(collision.gameObject);
        }

        if (collision.CompareTag("Walls") || collision.CompareTag("Laser"))
        {
            Destroy(this.gameObject);
        }
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.CompareTag("EnemyShield"))
        {
            Vector2 normal = collision.contacts[0].normal;
            // Reflects the heading about the contact normal; the next FixedUpdate turns the new
            // heading into velocity.
            transform.up = Vector2.Reflect(transform.up, normal);

            collision.gameObject.GetComponent<enemyShield>().setHit(damage);
        }
    }

    private void OnBecameInvisible()
    {
        Destroy(this.gameObject);
    }
}
