/*
 * Spawns enemies wave by wave, one per cycle of a coroutine that Update starts again whenever the
 * previous cycle has finished. Each cycle may also drop a power-up, a super orb or an asteroid at
 * the same spawn point. Timer coroutines gate these drops by clearing their flags after a delay. A
 * wave advances after enough spawns, and each wave's name is sent to GameManager for display.
 */
using System.Collections;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Serialized so waves can be edited in the inspector; spwFrequence is the wait after each
    /// spawn, and maxEnemyCount is the number of spawns before the next wave.
    /// </summary>
    [System.Serializable]
    public class Wave
    {
        public string name = "wave";
        public GameObject[] enemies;
        public int maxEnemyCount;
        public float spwFrequence;

    }
    public Wave[] waves;
    public Transform[] spawnPoints;

    [Space(10), SerializeField] public GameObject[] powerups;
    [SerializeField] private GameObject superOrb;
    [SerializeField] private float dropTime;

    public GameObject[] asteroid;
    private bool spawnAsteroid;

    private GameManager game;

    private int enemyIndex;
    private int waveIndex;
    private int enemyCount;
    private bool waitSpawn;
    private bool waitDrop = true, waitDropSuperOrb=true;

    void Start()
    {
        game = GameManager.instance;
        StartCoroutine(timeDropPowerup());
        StartCoroutine(timeDropSuperOrb());
        StartCoroutine(timeSpawnAsteroid());
        game.setWave_text(waves[waveIndex].name);
    }

    private void Update()
    {
        if (!waitSpawn && game.gameOver == false) StartCoroutine(spawn());
    }

    IEnumerator spawn()
    {
        waitSpawn = true;

        // Every spawn point gets a random local height between -8 and 8; a coin flip then picks
        // index 0 or 1, so only the first two points are ever used.
        foreach(Transform spwPoint in spawnPoints)
            spwPoint.localPosition = new Vector3(0, Random.Range(-8,8f), 0);

        float sideChance = Random.value;
        int spwPointIndex;
        if (sideChance > 0.5f) spwPointIndex = 1;
        else spwPointIndex = 0;

        enemyIndex = Random.Range(0, waves[waveIndex].enemies.Length);
        Instantiate(waves[waveIndex].enemies[enemyIndex], spawnPoints[spwPointIndex].position, spawnPoints[spwPointIndex].rotation);

        enemyCount += 1;

        // Each drop reuses the chosen spawn point, and a drop restarts its own timer, so power-ups
        // come at most once per dropTime and asteroids at most once per 5 seconds.
        int powerIndex = Random.Range(0, powerups.Length);
        if (waitDrop == false)
        {
            Instantiate(powerups[powerIndex], spawnPoints[spwPointIndex].position, spawnPoints[spwPointIndex].rotation);
            StartCoroutine(timeDropPowerup());
        }

        // The super-orb timer restarts whenever it is ready, but the orb appears only while
        // GameManager reports a small arena.
        if (waitDropSuperOrb == false)
        {
            StartCoroutine(timeDropSuperOrb());
            if (game.superOrb)
            {
                Instantiate(superOrb, spawnPoints[spwPointIndex].position, spawnPoints[spwPointIndex].rotation);

            }
        }

        int aIndex = Random.Range(0, asteroid.Length);
        if (spawnAsteroid)
        {
            Instantiate(asteroid[aIndex], spawnPoints[spwPointIndex].position, spawnPoints[spwPointIndex].rotation);
            StartCoroutine(timeSpawnAsteroid());
        }

        yield return new WaitForSeconds(waves[waveIndex].spwFrequence);

        // The check runs after the wait, and the last wave never advances, so it repeats until
        // game over.
        if(enemyCount >= waves[waveIndex].maxEnemyCount && waveIndex < waves.Length-1)
        {
            waveIndex += 1;
            enemyCount = 0;
            game.setWave_text(waves[waveIndex].name);
        }

        waitSpawn = false;
    }

    IEnumerator timeDropPowerup()
    {
        waitDrop = true;
        yield return new WaitForSeconds(dropTime);
        waitDrop = false;
    }

    IEnumerator timeDropSuperOrb()
    {
        waitDropSuperOrb = true;
        yield return new WaitForSeconds(5);
        waitDropSuperOrb = false;
    }

    IEnumerator timeSpawnAsteroid()
    {
        spawnAsteroid = false;
        yield return new WaitForSeconds(5);
        spawnAsteroid = true;
    }
}
