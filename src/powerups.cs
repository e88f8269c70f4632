/*
 * A pickup that turns sideways, drifts horizontally at a fixed speed, stops while the clock power
 * is active, and applies its effect when the player touches it. The drift direction is chosen at
 * spawn from which side of x = 0 the pickup starts. A laser can only destroy it after a two second
 * grace period. On pickup it unlocks an achievement through GooglePlayGameServices for every type
 * except life and bomb. It then forwards to the matching playerController or GameManager method
 * and destroys itself.
 */
using System.Collections;
using UnityEngine;

public class powerups : MonoBehaviour
{
    /// <summary>
    /// Each value has one case in collectPower.
    /// </summary>
    public enum Type
    {
        life,
        bomb,
        clock,
        shield,
        machinegun,
        shotgun,
        lasergun,
        firegun,
        missile,
        grenade,
        magnet,
        mirror,
        x2Combo,
        x2Orb
    }

    public Type type;
    [SerializeField] float speed;
    [SerializeField] GameObject effect;
    /// <summary>
    /// False during the first two seconds after spawn, so a laser cannot remove a fresh pickup.
    /// </summary>
    bool laserDestroy;

    [Space(10)][SerializeField] Rigidbody2D rb;

    GameManager game;
    playerController player;

    /// <summary>
    /// Sign applied to the velocity; Start sets it from the spawn side.
    /// </summary>
    int dir = 1;

    void Start()
    {
        // A 90 degree z rotation points transform.up along negative x, so the velocity below is
        // horizontal.
        transform.localEulerAngles = new Vector3(0, 0, 90);

        // With a positive speed the pickup heads toward and past x = 0. For example, one spawned
        // at x = 5 gets dir 1 and moves left, and one at x = -5 moves right.
        if(transform.position.x > 0)
            dir = 1;
        else
            dir = -1;

        StartCoroutine(waitLaserDestroy());

        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }

        game = GameManager.instance;
    }

    void FixedUpdate()
    {
        // The clock power freezes the pickup in place instead of slowing it.
        if (!game.clockPower)
        {
            rb.velocity = transform.up * speed * dir;
        }
        else
        {
            rb.velocity = Vector2.zero;
        }

    }
    void Update()
    {
        // The player is searched for each frame until found; the search stops once the game is
        // over.
        if(!player && !game.gameOver)
        {
            player = GameObject.FindWithTag("Player").GetComponent<playerController>();
        }
    }
    
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Player"))
        {
            collectPower();

            // collectPower has already called Destroy, but that is deferred, so the effect still
            // spawns at the pickup's position.
            Instantiate(effect, transform.position, transform.rotation);
        }

        if (collision.CompareTag("Laser") && laserDestroy)
        {
            Destroy(this.gameObject);
        }
    }

    void collectPower()
    {
        // The first child sprite supplies the icon and colour shown in the power slot.
        SpriteRenderer sp = GetComponentInChildren<SpriteRenderer>();
        switch (type)
        {
            case Type.life:
                player.GetLife_powerup();
                break;
            case Type.bomb:
                player.GetBomb_powerup();
                break;
            case Type.clock:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_CLOCK_POWER");
                player.GetClock_powerup(sp.sprite, sp.color);
                break;
            case Type.shield:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_SHIELD_POWER");
                player.GetShield_powerup(sp.sprite, sp.color);
                break;
            case Type.machinegun:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_MACHINEGUN_POWER");
                // Weapon ids are matched against each pWeapon's myID in GetWeapon_powerup.
                player.GetWeapon_powerup("M");
                break;
            case Type.shotgun:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_SHOTGUN_POWER");
                player.GetWeapon_powerup("S");
                break;
            case Type.lasergun:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_LASERGUN_POWER");
                player.GetWeapon_powerup("L");
                break;
            case Type.firegun:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_FIREGUN_POWER");
                player.GetWeapon_powerup("F");
                break;
            case Type.missile:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_MISSILEGUN_POWER");
                player.GetWeapon_powerup("ML");
                break;
            case Type.grenade:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_GRENADEGUN_POWER");
                player.GetWeapon_powerup("GL");
                break;
            case Type.magnet:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_MAGNET_POWER");
                player.GetMagnet_powerup(sp.sprite, sp.color);
                break;
            case Type.mirror:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_MIRROR_POWER");
                player.GetMirror_powerup(sp.sprite, sp.color);
                break;
            case Type.x2Combo:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_X2COMBO_POWER");
                // The double combo goes straight to GameManager, with no player call or timed
                // slot.
                game.doubleCombo();
                break;
            case Type.x2Orb:
                GooglePlayGameServices.UnlockAchievement("ACHIEVEMENT_ID_X2ORB_POWER");
                player.GetX2Orb_powerup(sp.sprite, sp.color);
                break;
        }
        // Every type destroys the pickup after applying its effect.
        Destroy(this.gameObject);
    }

    IEnumerator waitLaserDestroy()
    {
        laserDestroy = false;
        yield return new WaitForSeconds(2f);
        laserDestroy = true;
    }
}
