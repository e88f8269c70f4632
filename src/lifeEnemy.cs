/*
 * Gives an enemy or asteroid hit points and handles its death. Update checks life each frame; at
 * zero or below it awards score and spawns an explosion, a floating score text and orbs, plus an
 * optional bomb, fragments and a pending coin, then destroys itself. Contact with the player
 * damages both sides. Lasers, after a two-second grace period, and walls destroy it with no
 * reward. Objects flagged autoDestroy blink at a shrinking interval and then blow up on their own.
 */
using System.Collections;
using UnityEngine;

public class lifeEnemy : MonoBehaviour
{
    [SerializeField] private float life;
    [SerializeField] private GameObject explosion;
    [SerializeField] private GameObject dropText;
    [SerializeField] private GameObject bomb;
    [SerializeField] private GameObject coin;
    [SerializeField] private GameObject orb;
    [SerializeField] private GameObject asteroids;
    [SerializeField] private bool autoDestroy = false;
    private int spwOrbCount;
    private int addScore;
    private bool laserHit;
    [SerializeField] private SpriteRenderer m_sprite;
    private GameManager game;
    private CameraController mCamera;

    private void Start()
    {
        StartCoroutine(TimeLaserHit());
        if (autoDestroy == true) StartCoroutine(TimeAutoExplosion());
        // Score is ten per starting hit point, truncated. The integer Random.Range excludes its
        // max, so life 5 drops 1 to 4 orbs, and life 1 drops one orb.
        addScore = (int)life * 10;
        spwOrbCount = Random.Range(1, (int)life);
        if (!m_sprite) m_sprite = this.GetComponentInChildren<SpriteRenderer>();
        game = GameManager.instance;
        mCamera = CameraController.instance;

    }

    private void Update()
    {
        if (life <= 0)
        {
            game.addScore(addScore);

            Instantiate(explosion, transform.position, transform.rotation);
            GameObject dText = Instantiate(dropText, transform.position, Quaternion.identity);
            dText.GetComponent<DropText>().setText("+" + addScore.ToString());

            if (bomb)
            {
                GameObject _bomb = Instantiate(bomb, transform.position, transform.rotation);
                _bomb.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360));
            }

            if (asteroids)
            {
                float dir = Random.Range(0f, 360);
                // Four fragments spread 90 degrees apart from a random starting angle.
                for (int i = 0; i < 4; i++)
                {
                    GameObject ast = Instantiate(asteroids, transform.position, transform.rotation);
                    ast.transform.eulerAngles = new Vector3(0, 0, dir);
                    dir += 90;
                }
            }

            // Only the first enemy to die takes a pending coin, because restartSpawnCoinTime
            // clears the flag.
            if (game.spawnCoin)
            {
                Instantiate(coin, transform.position, transform.rotation);
                game.restartSpawnCoinTime();
            }

            mCamera.shake(0.5f,0.1f);
            for (int i = 0; i < spwOrbCount; i++)
            {
                if (orb) Instantiate(orb, transform.position, transform.rotation);
            }
            if (game.x2OrbPower)
            {
                if (orb) Instantiate(orb, transform.position, transform.rotation);
            }

            Destroy(gameObject);
        }

        // Objects outside a 64 by 30 box around the origin are removed with no reward.
        if (transform.position.x < -32 || transform.position.x > 32 || transform.position.y < -15 || transform.position.y > 15)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collision.gameObject.GetComponent<playerController>().setHit(1);
            // The player takes 1 point of damage and this object takes 0.5 per contact.
            setHit(0.5f);
        }
        // Lasers destroy only objects older than two seconds, while walls always do; either way
        // the object leaves without a score.
        if ((collision.CompareTag("Laser") && laserHit == true) || collision.CompareTag("Walls"))
        {
            Destroy(gameObject);
            Instantiate(explosion, transform.position, transform.rotation);
        }
    }

    IEnumerator TimeLaserHit()
    {
        laserHit = false;
        yield return new WaitForSeconds(2);
        laserHit = true;
    }

    IEnumerator TimeAutoExplosion()
    {
        // Waits start at 2 s and shrink by 0.2 each loop, giving about ten red blinks over roughly
        // 11 seconds before the explosion; a bomb prefab must be assigned for this path.
        float frenquence = 2;
        while (frenquence > 0f)
        {
            m_sprite.color = Color.white;
            yield return new WaitForSeconds(frenquence);
            frenquence -= 0.2f;
            m_sprite.color = Color.red;
            yield return new WaitForSeconds(0.01f);
        }
        Instantiate(explosion, transform.position, transform.rotation);
        GameObject _bomb = Instantiate(bomb, transform.position, transform.rotation);
        _bomb.transform.eulerAngles = new Vector3(0, 0, Random.Range(0f, 360));
        Destroy(gameObject);
    }

    IEnumerator HitFlash()
    {
        yield return new WaitForSeconds(0.01f);
        m_sprite.color = Color.white;
    }

    public void setHit(float value)
    {
        // HitFlash clears the red tint only while life remains; at zero or below, Update destroys
        // the object on its next run.
        life -= value;
        m_sprite.color = Color.red;
        if(life > 0)
        {
            StartCoroutine(HitFlash());
        }
    }

}
