/*
 * A flame puff that grows from zero scale to a random size while its speed decays, then fades out
 * and destroys itself. While it is alive, it deals 0.15 damage to each enemy trigger it enters.
 */
using UnityEngine;

public class pFlames : MonoBehaviour
{
    public float speed;
    [SerializeField] Rigidbody2D rb;
    [SerializeField] SpriteRenderer sprite;

    float rSize, cSize;
    public Color[] rColor;
    Color cColor;

    void Start()
    {
        // Target size lies between 0.75 and 1.75.
        rSize = .75f + Random.value;
        cSize = 0;

        transform.localScale = new Vector3(cSize, cSize, cSize);

        // Picks index 0 or 1 at random, so rColor needs at least two entries.
        if (Random.value > 0.5f)
        {
            cColor = rColor[1];
        }
        else
        {
            cColor = rColor[0];
        }

        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }
        if (!sprite)
        {
            sprite = GetComponent<SpriteRenderer>();
        }

    }
   
    void FixedUpdate()
    {
        rb.velocity = transform.up * speed;

    }
    void Update()
    {
        // Loses 3 units of speed per second, so a flame launched at 6 stops after two seconds.
        speed = Mathf.MoveTowards(speed, 0, 3f * Time.deltaTime);

        cSize = Mathf.MoveTowards(cSize, rSize, 2 * Time.deltaTime);
        transform.localScale = new Vector3(cSize, cSize, cSize);
        sprite.color = cColor;

        // MoveTowards lands exactly on rSize, so the exact equality does hold once growth ends,
        // and only then does fading begin.
        if (cSize == rSize)
        {
            // Alpha drops by one unit per second, so a fully opaque flame disappears one second
            // after reaching full size.
            cColor.a = Mathf.MoveTowards(cColor.a, 0, Time.deltaTime);
        }

        if(cColor.a <= 0)
        {
            Destroy(this.gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Enemy"))
        {
            collision.GetComponent<lifeEnemy>().setHit(0.15f);
        }
    }
}
