/*
 * Drives the player ship. The left joystick sets velocity and facing, the right joystick aims the
 * shooter point and fires every child pWeapon, and a bomb fires two staggered rings of super
 * bullets. Only the ship whose id matches the saved ship choice survives Awake and becomes the
 * static instance. It keeps the life and bomb counts, reports them to GameManager, counts down
 * timed power-ups against GameManager's flags, and ignores hits for 0.2 seconds after each one.
 * Start reads GameManager.instance and CameraController.instance, so both must already be set.
 */
using System.Collections;
using UnityEngine;

public class playerController : MonoBehaviour
{
    //info object
    public static playerController instance;
    /// <summary>
    /// maxLife caps life through the clamp in Update and the check in GetLife_powerup. id is
    /// compared with the saved shipId.
    /// </summary>
    [SerializeField] int maxLife = 3, id;
    [SerializeField] int maxBomb = 3;
    [SerializeField] float speed;
    int life;
    /// <summary>
    /// True during the short window after a hit; setHit ignores damage while it is set.
    /// </summary>
    bool noHit;

    
    //Member
    [SerializeField] Transform shooterPoint;
    [SerializeField] GameObject shield;
    [SerializeField] GameObject explosion;
    GameObject myShield;

    //Weapons
    [HideInInspector] public string weaponsID = "B";
    /// <summary>
    /// Gathered from child objects in Start. Both shoot and GetWeapon_powerup loop over all of
    /// them.
    /// </summary>
    pWeapon[] weapons;

    //Superbullet
    int bombCount = 3;
    [Space(10)] public GameObject superBullet;
    public int sBulletCount;
    public AudioSource bombAudio; 
    /// <summary>
    /// False from the start of a bomb until one second after its second ring, which blocks
    /// overlapping bombs.
    /// </summary>
    bool bombLoaded = true;
    float angleVariance;
    /// <summary>
    /// Never reset, so each bomb's rings start where the previous bomb's rings left off.
    /// </summary>
    float correntAngle;

    //Time powerups
    float clockDuration = 5f, clockTime;
    /// <summary>
    /// Each duration pairs with a time counter that Update advances while the matching GameManager
    /// flag is set.
    /// </summary>
    float mirrorDuration = 10f, mirrorTime;
    float magnetDuration = 15f, magnetTime;
    float x2OrbDuration = 10f, x2OrbTime;

    //Component
    [Space(10)] [SerializeField] Rigidbody2D rb;
    Joystick joystick;
    RightJoystick rJoystick;

    //Game object
    GameManager game;
    CameraController mCamera;
    //////////////////////////////////////////////////////////////////////
    void Awake()
    {
        // A missing preference counts as ship 0.
        int selectedShip = PlayerPrefs.GetInt("shipId", 0);

        if (selectedShip != id)
        {
            Destroy(this.gameObject);
            // Returning keeps a discarded ship from claiming instance.
            return;
        }

        instance = this;
        
    }
    void Start()
    {
        weapons = GetComponentsInChildren<pWeapon>();

        if (!rb)
        {
            rb = GetComponent<Rigidbody2D>();
        }

        joystick = FindObjectOfType<Joystick>();
        rJoystick = FindObjectOfType<RightJoystick>();

        game = GameManager.instance;
        mCamera = CameraController.instance;

        life = maxLife;
        bombCount = maxBomb;

        game.setLife_text(life, maxLife);
        game.setBomb_slots(bombCount, maxBomb);

        // For example, 12 super bullets give 30 degrees between them.
        angleVariance = 360f / sBulletCount;
    }
    //////////////////////////////////////////////////////////////////////
    void FixedUpdate()
    {
        Vector2 pos = new Vector2(joystick.Horizontal, joystick.Vertical);
        // Stick deflection scales the speed, so a half-pushed stick moves the ship at half speed.
        rb.velocity = pos * speed;
        // Facing only changes while the stick is off centre, so releasing it keeps the last
        // heading.
        if(pos != Vector2.zero)
        {
            transform.up = pos;
        }


    }
    //////////////////////////////////////////////////////////////////////
    void Update()
    {
        // Brings a life that went negative in setHit back to 0 before the death check.
        life = Mathf.Clamp(life, 0, maxLife);

        if(life <= 0)
        {
            game.GAMEOVER();
            Instantiate(explosion, transform.position, transform.rotation);

            mCamera.shake(2f, 0.5f);
            // Destroy is deferred, so the rest of this Update still runs in this frame.
            Destroy(this.gameObject);
            life = 0;
            game.deadCount++;
        }

        Vector2 rShootDir = new Vector2(rJoystick.Horizontal, rJoystick.Vertical);
        // shoot is called every frame the right stick is off centre.
        if(rShootDir != Vector2.zero)
        {
            shooterPoint.up = rShootDir;
            shoot();
        }

        // Keyboard path with the same guard as sBomb.
        if(Input.GetKeyDown(KeyCode.Space) && bombCount > 0 && bombLoaded)
        {
            StartCoroutine(shootBomb());
        }

        mCamera.fallow(transform.position, 3f);

        //PowerUps
        if (game.clockPower)
        {
            // The counter advances only while the flag is set. Each pickup resets it to 0, so
            // collecting the same power again restarts the full duration.
            clockTime += Time.deltaTime;
            if (clockTime >= clockDuration)
            {
                clockTime = 0;
                game.clockPower = false;
                game.closePower_slots("clock");
            }
        }
        if (game.mirrorPower)
        {
            mirrorTime += Time.deltaTime;
            if (mirrorTime >= mirrorDuration)
            {
                mirrorTime = 0;
                game.mirrorPower = false;
                game.closePower_slots("mirror");
            }
        }
        if (game.magnetPower)
        {
            magnetTime += Time.deltaTime;
            if (magnetTime >= magnetDuration)
            {
                magnetTime = 0;
                game.magnetPower = false;
                game.closePower_slots("magnet");
            }
        }
        if (game.x2OrbPower)
        {
            x2OrbTime += Time.deltaTime;
            if (x2OrbTime >= x2OrbDuration)
            {
                x2OrbTime = 0;
                game.x2OrbPower = false;
                game.closePower_slots("x2orb");
            }
        }
    }
    //////////////////////////////////////////////////////////////////////
    void shoot()
    {
        for (int i = 0; i < weapons.Length; i++)
        {
            // Calls shoot on every child weapon, whichever one is selected.
            weapons[i].shoot();
        }
    }
    //////////////////////////////////////////////////////////////////////
    public void sBomb()
    {
        // Same guard as the Space key path in Update.
        if (bombCount > 0 && bombLoaded)
        {
            StartCoroutine(shootBomb());
        }
    }
    //////////////////////////////////////////////////////////////////////
    IEnumerator shootBomb()
    {
        // Cleared before anything else, so a second request made before the coroutine finishes is
        // refused.
        bombLoaded = false;
        bombCount--;
        game.setBomb_slots(bombCount, maxBomb);
        // First ring: sBulletCount bullets spaced by angleVariance from correntAngle.
        for (int i = 0; i < sBulletCount; i++)
        {
            GameObject spawn = Instantiate(superBullet, transform.position, transform.rotation);

            spawn.transform.localEulerAngles = new Vector3(0, 0, correntAngle);
            correntAngle += angleVariance;
        }

        mCamera.shake(2f, 0.2f);
        bombAudio.Play();
        yield return new WaitForSeconds(.01f);
        // After the first ring, correntAngle has advanced a full turn. Adding half a step offsets
        // the second ring into the gaps; with 30 degree spacing, the second ring sits 15 degrees
        // past each bullet of the first.
        correntAngle += angleVariance / 2;
        for (int i = 0; i < sBulletCount; i++)
        {
            GameObject spawn = Instantiate(superBullet, transform.position, transform.rotation);

            spawn.transform.localEulerAngles = new Vector3(0, 0, correntAngle);
            correntAngle += angleVariance;
        }

        mCamera.shake(2f, 0.2f);

        // Raised for the second after the second ring, then lowered when the bomb reloads.
        game.destroyBullets = true;
        yield return new WaitForSeconds(1f);
        bombLoaded = true;
        game.destroyBullets = false;
    }
    //////////////////////////////////////////////////////////////////////
    public void setHit(int value)
    {
        if (!noHit)
        {
            // Life can briefly go below zero. For example, a life of 1 hit for 2 becomes -1, and
            // Update clamps it to 0 and ends the game.
            life -= value;

            game.setLife_text(life, maxLife);

            mCamera.shake(1f, 0.15f);
            mCamera.flash();

            // Each accepted hit starts the 0.2 second window during which further hits are
            // ignored.
            StartCoroutine(noHitTime());
        }
    }
    //////////////////////////////////////////////////////////////////////
    IEnumerator noHitTime()
    {
        noHit = true;
        yield return new WaitForSeconds(0.2f);
        noHit = false;
    }
    //////////////////////////////////////////////////////////////////////
    //PowerUp
    public void GetLife_powerup()
    {
        // Life never rises above maxLife from a pickup.
        if(life < maxLife)
        {
            life++;
            game.setLife_text(life, maxLife);
        }
    }
    public void GetBomb_powerup()
    {
        // The count is capped at maxBomb, but the slots are refreshed either way.
        if(bombCount < maxBomb)
        {
            bombCount++;
        }
        game.setBomb_slots(bombCount, maxBomb);
    }
    public void GetClock_powerup(Sprite icon, Color color)
    {
        game.clockPower = true;
        // The timer is reset and the old slot closed before it reopens, so a repeated pickup
        // restarts the countdown with a fresh slot.
        clockTime = 0;
        game.closePower_slots("clock");
        game.setPower_slots("clock", clockDuration, icon, color, true);
    }
    public void GetShield_powerup(Sprite icon, Color color)
    {
        // Without a shield, spawns one as a child of the ship. Otherwise it first destroys the
        // current shield and closes its slot, so any pickup yields a fresh shield. The slot gets a
        // duration of 0.
        if (!myShield)
        {
            GameObject spawn = Instantiate(shield, transform.position, Quaternion.identity);
            spawn.transform.parent = this.transform;
            myShield = spawn;

            game.setPower_slots("shield", 0f, icon, color, true);
        }
        else
        {
            Destroy(myShield.gameObject);
            game.closePower_slots("shield");

            GameObject spawn = Instantiate(shield, transform.position, Quaternion.identity);
            spawn.transform.parent = this.transform;
            myShield = spawn;

            game.setPower_slots("shield", 0f, icon, color, true);
        }
    }
    public void GetMirror_powerup(Sprite icon, Color color)
    {
        game.mirrorPower = true;
        mirrorTime = 0;
        game.closePower_slots("mirror");
        game.setPower_slots("mirror", mirrorDuration, icon, color, true);
    }
    public void GetMagnet_powerup(Sprite icon, Color color)
    {
        game.magnetPower = true;
        magnetTime = 0;
        game.closePower_slots("magnet");
        game.setPower_slots("magnet", magnetDuration, icon, color, true);

    }
    public void GetWeapon_powerup(string id)
    {
        // Only weapons whose myID equals id get ammo; if none match, only weaponsID changes.
        weaponsID = id;
        for (int i = 0; i < weapons.Length; i++)
        {
            if(weapons[i].myID == id)
            {
                weapons[i].setAmmo();
            }
        }
    }
    public void GetX2Orb_powerup(Sprite icon, Color color)
    {
        game.x2OrbPower = true;
        x2OrbTime = 0;
        game.closePower_slots("x2orb");
        game.setPower_slots("x2orb", x2OrbDuration, icon, color, true);

    }
}
