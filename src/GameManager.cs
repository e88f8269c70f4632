/*
 * Runs a match. Collecting orbs pushes two arena lasers outward, and over time they move back
 * toward the centre. It tracks score with a decaying combo multiplier, counts down power-up slots,
 * and drives the HUD and the pause, options and game-over menus. Best score, coins, death count
 * and the coin timer persist in PlayerPrefs. Other scripts call in through the static instance and
 * the public setters, and Update reacts each frame to the flags they set, such as gameOver, the
 * power flags and spawnCoin.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    [SerializeField] private float speedCloseArena;
    [SerializeField] private Transform leftLaser, rightLaser;
    private bool openArena;
    private Vector2 leftTarget, rightTarget;

    [HideInInspector] public bool gameOver; 
    /// <summary>
    /// clockPower stops the arena from closing, and any of clock, mirror or magnet makes Update
    /// tick the power slots; superOrb is recomputed every frame from the laser distances.
    /// </summary>
    [HideInInspector] public bool clockPower, mirrorPower, magnetPower, x2OrbPower, destroyBullets, superOrb;

    [SerializeField] public bool spawnCoin;
    private float timeSpwCoin, frequenceSpawnCoin;

    private int score, bestScore, coinsCount;
    [HideInInspector] public int deadCount;
    /// <summary>
    /// Ascending best-score goals shown on the HUD; stIndex points at the current goal.
    /// </summary>
    [SerializeField] private int[] scoreTargets;
    private int stIndex;

    /// <summary>
    /// Score multiplier; timeCombo is a meter that scoring fills and Update drains.
    /// </summary>
    private int combo = 1;
    private float timeCombo;

    [Header("UI"), SerializeField] private Text pLife_txt;
    [SerializeField] private Text score_txt, bestscore_txt,combo_txt, ammo_txt, coinCount_txt;
    [SerializeField] private Image pLife_img, lArenaBar_img, rArenaBar_img;

    [Space(15), SerializeField] private Text wave_txt;
    [SerializeField] private Animator waveText_anim;

    [Space(15), SerializeField] private Image weaponIcon_img;
    [SerializeField] private Image[] bombSlots_img;
    [SerializeField] private Color[] bombSlotColors;

    [Space(15), SerializeField] private Image[] pSlot_img, pSlotIcon_img;
    /// <summary>
    /// Parallel arrays with one entry per HUD slot; the string "null" marks a free slot.
    /// </summary>
    private string[] pSlotIds;
    private float[] pSlotTime, pSlotDuration;

    [Space(15), SerializeField] private RectTransform pauseMenu;
    [SerializeField] private RectTransform optionsMenu, soundPainel, videoPainel, gameOverMenu;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        deadCount = PlayerPrefs.GetInt("deadCount", 0);
        bestScore = PlayerPrefs.GetInt("bestScore", 0);
        coinsCount = PlayerPrefs.GetInt("coins", 0);
        // Time already counted toward the next coin carries over a restart through PlayerPrefs,
        // and the main menu resets it to zero.
        timeSpwCoin = PlayerPrefs.GetFloat("timeSpwCoin", 0f);
        
        pSlotIds = new string[pSlot_img.Length];
        pSlotTime = new float[pSlot_img.Length];
        pSlotDuration = new float[pSlot_img.Length];
        for (int i = 0; i < pSlot_img.Length; i++)
        {
            pSlotIds[i] = "null";
            pSlotTime[i] = 0f;
            pSlotDuration[i] = 0f;
        }

        spawnCoin = false;
        // The coin interval is between 120 and 180 seconds, picked again after each coin.
        frequenceSpawnCoin = (2 + Random.value) * 60;
        // The time scale survives scene loads, so a restart made while paused would otherwise
        // start frozen.
        Time.timeScale = 1;
    }

    private void Update()
    {
        // Arena
        if (openArena)
        {
            // Opening moves at 10 units per second toward the targets set by getOrbs; the exact x
            // comparison works because MoveTowards lands exactly on the target once it is within
            // one step.
            leftLaser.position = Vector2.MoveTowards(leftLaser.position, leftTarget, 10 * Time.deltaTime);
            rightLaser.position = Vector2.MoveTowards(rightLaser.position, rightTarget, 10 * Time.deltaTime);
            if (leftLaser.position.x == leftTarget.x)
            {
                if (rightLaser.position.x == rightTarget.x)
                {
                    openArena = false;
                }
            }
        }
        else
        {
            if (!clockPower)
            {
                // When not opening, both lasers drift toward the origin at speedCloseArena, unless
                // clockPower holds them in place.
                leftLaser.position = Vector2.MoveTowards(leftLaser.position, Vector2.zero, speedCloseArena * Time.deltaTime);
                rightLaser.position = Vector2.MoveTowards(rightLaser.position, Vector2.zero, speedCloseArena * Time.deltaTime);
            }
        }

        float lDist = Vector2.Distance(leftLaser.position,Vector2.zero);
        float rDist = Vector2.Distance(rightLaser.position, Vector2.zero);
        // Super orbs are enabled only while both lasers are within 10 units of the centre, that
        // is, while the arena is small.
        if(lDist <= 10 && rDist <= 10)
        {
            superOrb = true;
        }
        else
        {
            superOrb = false;
        }

        // Each bar shows distance over 30, so a laser at x = -15 fills its bar halfway;
        // Image.fillAmount clamps values above 1.
        lArenaBar_img.fillAmount = lDist/30;
        rArenaBar_img.fillAmount = rDist /30;

        // UI Update
        if(score > bestScore)
        {
            bestScore = score;
            PlayerPrefs.SetInt("bestScore", bestScore);
        }

        // Once the best score passes the current goal, the index moves to the next goal; past the
        // last goal, the text shows the best score itself.
        if (bestScore > scoreTargets[stIndex])
        {
            if(stIndex < scoreTargets.Length - 1)
            {
                stIndex++;
            }
            else
            {
                bestscore_txt.text = bestScore.ToString("#,##") + " ";
            }
        }
        else
        {
            bestscore_txt.text = scoreTargets[stIndex].ToString("#,##") + " ";
        }


        // The meter drains only while the combo is above x1, and the else branch pins the combo at
        // 1.
        if(combo > 1)
        {
            comboCount();
        }
        else
        {
            combo = 1;
        }

        if (Input.GetKeyDown(KeyCode.Escape) && gameOver == false)
        {
            pause_button();
        }

        // GAMEOVER
        if (gameOver)
        {
            pauseMenu.gameObject.SetActive(false);
            optionsMenu.gameObject.SetActive(false);
            coinCount_txt.text = ": " + coinsCount.ToString();
            PlayerPrefs.SetFloat("timeSpwCoin", timeSpwCoin);
            PlayerPrefs.SetInt("deadCount", deadCount);
            GooglePlayGameServices.AddScoreToLeaderboard("YOUR_LEADERBOARD_ID", score);
        }

        // Slot timers tick only while a timed power is active.
        if (clockPower || mirrorPower || magnetPower)
        {
            lapsePowerTime_slots();
        }

        if (spawnCoin == false && gameOver == false)
        {
            // The coin timer stops while a coin is waiting to drop; restartSpawnCoinTime starts it
            // again once an enemy drops that coin.
            timeSpwCoin += Time.deltaTime;
            if (timeSpwCoin >= frequenceSpawnCoin)
            {
                spawnCoin = true;
            }
        }

    }



    public void GAMEOVER()
    {
        gameOver = true;
        gameOverMenu.gameObject.SetActive(true);
    }

    public void getOrbs(float value)
    {
        // Targets start from the current positions, so calls add up. Each call moves a laser
        // outward by value unless it is already past x = ±30; for example, a left laser at -28
        // with value 5 targets -33.
        leftTarget = leftLaser.position;
        rightTarget = rightLaser.position;

        if (leftLaser.position.x > -30)
        {
            leftTarget.x -= value;
        }
        if (rightLaser.position.x < 30)
        {
            rightTarget.x += value;
        }

        openArena = true;
    }

    public void addScore(int value)
    {
        // Each score adds 0.5 to the meter. The meter starts at 0, so the second score raises the
        // combo to x2 and sets the meter to 0.25; after that, every second score raises it again,
        // less any decay.
        score += value * combo;
        timeCombo += 0.5f;
        if (timeCombo >= 1f)
        {
            timeCombo = 0.25f;
            combo += 1;
        }
        setScore_text();
        setCombo_text();
    }

    public void addCoins()
    {
        coinsCount += 1;
        PlayerPrefs.SetInt("coins", coinsCount);
    }

    public void doubleCombo()
    {
        combo = combo * 2;
        setCombo_text();
    }

    public void restartSpawnCoinTime()
    {
        spawnCoin = false;
        timeSpwCoin = 0f;
        frequenceSpawnCoin = (2 + Random.value) * 60;
    }

    void comboCount()
    {
        // Decay speeds up with the combo: at x4 the meter loses 0.04 per second, and when it is
        // empty the combo drops by one and the meter refills to 0.99.
        timeCombo -= 0.01f * Time.deltaTime * combo;
        if (timeCombo <= 0f)
        {
            timeCombo = 0.99f;
            combo -= 1;
            setCombo_text();
        }
    }

    void setScore_text()
    {
        score_txt.text = score.ToString("#,##");
    }

    void setCombo_text()
    {
        combo_txt.text = "x" + combo.ToString("#,##");
    }

    public void setLife_text(int corrent, int max)
    {
        pLife_txt.text = corrent.ToString() + "/" + max.ToString();
        // The cast to float keeps the ratio from being integer division, so 3/4 fills 0.75.
        pLife_img.fillAmount = (float)corrent / max;
    }

    public void setBomb_slots(int count, int maxCount)
    {
        // Slot 0 is always hidden. Slot i is shown when i ≤ maxCount and uses colour 1 when i ≤
        // count; for example, count 2 and maxCount 3 fill slots 1 and 2 and show slot 3 in colour
        // 0.
        bombSlots_img[0].enabled = false;
        for (int i = 1; i < bombSlots_img.Length; i++)
        {
            if (i <= count)
            {
                bombSlots_img[i].color = bombSlotColors[1];
            }
            else
            {
                bombSlots_img[i].color = bombSlotColors[0];
            }

            if (i <= maxCount)
            {
                bombSlots_img[i].enabled = true;
            }
            else
            {
                bombSlots_img[i].enabled = false;
            }
        }
    }

    public void setWeapon_slot(Sprite icon,Color iconColor, int ammo, int maxAmmo)
    {
        weaponIcon_img.sprite = icon;
        weaponIcon_img.color = iconColor;
        ammo_txt.text = ammo.ToString() + "/" + maxAmmo.ToString();
    }

    public void setWave_text(string value)
    {
        wave_txt.text = value;
        // The animator bool works as a lock, so calls made during the one-second animation only
        // change the text.
        if (!waveText_anim.GetBool("anim"))
        {
            StartCoroutine(waveAnim());
        }
    }

    IEnumerator waveAnim()
    {
        waveText_anim.SetBool("anim", true);
        yield return new WaitForSeconds(1f);
        waveText_anim.SetBool("anim", false);
    }

    public void setPower_slots(string id, float duration, Sprite image, Color color, bool set)
    {
        for (int i = 0; i < pSlot_img.Length; i++)
        {
            // set is cleared after the first free slot, so one call fills at most one slot; if no
            // slot is free, the power gets no icon.
            if(pSlotIds[i] == "null" && set == true)
            {
                pSlotIds[i] = id;
                pSlotTime[i] = duration;
                pSlotDuration[i] = duration;
                pSlot_img[i].enabled = true;
                pSlotIcon_img[i].enabled = true;
                pSlotIcon_img[i].color = color;
                pSlotIcon_img[i].fillAmount = 1f;
                pSlot_img[i].sprite = image;
                pSlotIcon_img[i].sprite = image;
                set = false;
            }
        }
    }

    public void lapsePowerTime_slots()
    {
        for (int i = 0; i < pSlot_img.Length; i++)
        {
            // Shield slots never count down and stay full; other slots drain their icons and free
            // themselves once their time goes below zero.
            if(pSlotIds[i] != "null" && pSlotIds[i] != "shield")
            {
                pSlotTime[i] -= Time.deltaTime;
                pSlotIcon_img[i].fillAmount = pSlotTime[i]/ pSlotDuration[i];
                if (pSlotTime[i] < 0)
                {
                    pSlotTime[i] = 0f;
                    pSlotIds[i] = "null";
                    pSlot_img[i].enabled = false;
                    pSlotIcon_img[i].enabled = false;
                }
            }
            if (pSlotIds[i] == "shield")
            {
                pSlotIcon_img[i].fillAmount = 1f;
            }
        }
    }

    public void closePower_slots(string id)
    {
        for (int i = 0; i < pSlot_img.Length; i++)
        {
            // Clears every slot that holds this id, not just the first.
            if (pSlotIds[i] == id)
            {
                pSlotTime[i] = 0f;
                pSlotIds[i] = "null";
                pSlot_img[i].enabled = false;
                pSlotIcon_img[i].enabled = false;
            }
        }
    }

    #region
    public void pause_button()
    {
        // Pauses by setting the time scale to 0 and resumes by setting it to 1; both branches
        // close the options menu.
        if(Time.timeScale > 0)
        {
            Time.timeScale = 0;
            pauseMenu.gameObject.SetActive(true);
            optionsMenu.gameObject.SetActive(false);
        }
        else
        {
            Time.timeScale = 1;
            pauseMenu.gameObject.SetActive(false);
            optionsMenu.gameObject.SetActive(false);
        }
    }

    public void restart_button()
    {
        // Once deadCount reaches 2, an ad is shown and the counter is reset both in memory and in
        // PlayerPrefs before the reload.
        if (deadCount >= 2)
        {
            AdsManager.instance.showAds();
            deadCount = 0;
            PlayerPrefs.SetInt("deadCount", 0);
        }
            
        // Reloads the active scene by name to start a fresh match.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    
    public void mainmenu_button()
    {
        SceneManager.LoadScene("MainMenu");
    }

    public void closeOption_button()
    {
        pauseMenu.gameObject.SetActive(true);
        optionsMenu.gameObject.SetActive(false);
    }

    public void option_button()
    {
        pauseMenu.gameObject.SetActive(false);
        optionsMenu.gameObject.SetActive(true);

        soundPainel.gameObject.SetActive(true);
        videoPainel.gameObject.SetActive(false);
    }

    public void videoOption_button()
    {
        soundPainel.gameObject.SetActive(false);
        videoPainel.gameObject.SetActive(true);
    }

    public void leaderboard_button()
    {
        GooglePlayGameServices.ShowLeaderboardsUI();
    }

    public void shootBomb_button()
    {
        playerController.instance.sBomb();
    }

    #endregion
}
