/*
 * Runs a repeating cycle of enemy formations around the pony. While no enemies exist, a timer
 * calls Spawn, which picks a formation from the static GameManager progress flags (or from all
 * five in adventure mode) and builds it through one of the Spawn methods and InstantiateEnemies.
 * Update then steers the members each frame. After strikeCooldown the formation strikes for
 * strikeLength seconds, and then Reset destroys it so the spawn timer can run again. OnEnemyDead
 * can end the cycle early once every spawned enemy has reported death. The spawn methods, Update,
 * Strike and Reset share the formation fields currentFormation, spawnCount, enemyDistance and
 * intendedDistance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class EnemySpawner : MonoBehaviour
{
    /// <summary>
    /// Set in both Awake and OnEnable, so it points at whichever spawner was enabled most recently.
    /// </summary>
    public static EnemySpawner instance;

    public GameObject enemyObject;
    public GameObject glitchedEnemyObject;
    public GameObject pony;

    [SerializeField]
    bool adventureMode;

    /// <summary>
    /// Holds exactly spawnCount entries after a spawn, because InstantiateEnemies returns one
    /// object per requested enemy. Update indexes it up to spawnCount, and destroyed entries stay
    /// in it as Unity-null until Reset clears it.
    /// </summary>
    List<GameObject> enemies = new List<GameObject>();
    int spawnCount;
    Formations currentFormation;
    float screenXBound = 5f;
    float screenYBound = 3f;
    /// <summary>
    /// Current radius or edge coordinate of the formation; Update eases it toward intendedDistance
    /// each frame.
    /// </summary>
    float enemyDistance = 10f;
    /// <summary>
    /// Target for enemyDistance: set by each spawn method, then changed by Strike for circle, line
    /// and single formations.
    /// </summary>
    float intendedDistance;
    float enemyRotOffset;
    float strikeCooldown = 4f;
    float strikeLength = 1.5f;
    bool striking;
    float strikeTimer;
    float spawnTimer = 1f;
    float spawnCooldown = 1f;
    float waveFormationStartTime;
    int deadCount;
    /// <summary>
    /// Guards against starting a second WaitThenReset while one is still waiting.
    /// </summary>
    bool resetting;
    /// <summary>
    /// Expected from 0 to 1; exactly 1 also forces every formation to be a vertical line.
    /// </summary>
    float glitchedSpawnChance;

    const int NUM_FORMATIONS = 5;
    const float MAX_DIST = 10f;

    /// <summary>
    /// Spawn picks members by casting Random.Range results, so the order matters: 0–1 gives circle
    /// or verticalLine, 0–3 excludes wave, and NUM_FORMATIONS must match the member count.
    /// </summary>
    enum Formations
    {
        circle,
        verticalLine,
        horizontalLine,
        single,
        wave,
    }

    void Awake()
    {
        instance = this;
    }

    void OnEnable()
    {
        instance = this;
    }

    public void SetSpawnParams(float spawnCooldown, float strikeCooldown)
    {
        this.spawnCooldown = spawnCooldown;
        this.strikeCooldown = strikeCooldown;
    }

    public void SetGlitchedSpawnChance(float glitchedSpawnChance)
    {
        this.glitchedSpawnChance = glitchedSpawnChance;
    }

    public void OnEnemyDead()
    {
        deadCount++;

        // With 6 enemies spawned, the sixth report starts the delayed reset; reports during the
        // wait are ignored because resetting is set.
        if (deadCount >= enemies.Count && !resetting)
        {
            StartCoroutine(WaitThenReset());
        }

        // In story mode this runs on the first death only, because the flag is set immediately,
        // and swaps the music loop to the boss track.
        if (!adventureMode && GameManager.instance && !GameManager.progressFlags["lasersMusicStarted"])
        {
            GameManager.progressFlags["lasersMusicStarted"] = true;
            AudioController.Instance.CrossFadeLoop("boss_music", 2.5f, 0.5f, 1f);
        }
    }

    IEnumerator WaitThenReset()
    {
        resetting = true;

        // The half-second delay lets the last kill play out before Reset destroys the formation
        // and zeroes spawnTimer.
        yield return new WaitForSeconds(0.5f);
        Reset();
        strikeTimer = 0f;

        resetting = false;
    }

    void Spawn()
    {
        // Choose formation

        // In non-adventure mode, formations cannot spawn too soon
        if (!adventureMode)
        {
            // Only spawn circles until lasers are enabled
            if (GameManager.instance && !GameManager.progressFlags["lasersEnabled"])
            {
                currentFormation = Formations.circle;
            }
            else if (GameManager.instance && !GameManager.progressFlags["firstPonyJumpingSucceeded"])
            {
                // Circle or vertical line only
                if (GameManager.instance && !GameManager.progressFlags["lasersMusicStarted"])
                {
                    currentFormation = Formations.circle;
                }
                else
                {
                    // Random.Range with ints excludes the upper bound, so this yields 0 or 1:
                    // circle or verticalLine.
                    currentFormation = (Formations)Random.Range(0, 2);
                }
               
            }
            else
            {
                // 0–3: any formation but wave. If GameManager.instance is missing, both flag
                // checks above fail and selection lands here.
                currentFormation = (Formations)Random.Range(0, 4);
            }
        }
        else
        {
            // Only adventure mode can pick wave.
            currentFormation = (Formations)Random.Range(0, NUM_FORMATIONS);
        }

        if (glitchedSpawnChance == 1f)
        {
            currentFormation = Formations.verticalLine;
        }

        switch (currentFormation)
        {
            case Formations.circle:
                SpawnCircle(Random.Range(6, 12), 3.35f);
                break;
            case Formations.horizontalLine:
                SpawnHorizontalLine(Random.Range(6, 8), 3.5f);
                break;
            case Formations.verticalLine:
                SpawnVerticalLine(Random.Range(4, 8), 5f);
                break;
            case Formations.single:
                SpawnSingle(Random.Range(2, 4), 6f);
                break;
            case Formations.wave:
                SpawnWave(Random.Range(6, 8), 8f);
                break;
        }
    }

    /// <summary>
    /// Returns numEnemies new objects. Glitched ones are used only when the glitched prefab is
    /// assigned and the caller allows them. A chance of 1 or more makes all of them glitched.
    /// </summary>
    List<GameObject> InstantiateEnemies(int numEnemies, bool allowGlitchedEnemies)
    {
        List<GameObject> allEnemies = new List<GameObject>();

        if (glitchedEnemyObject != null && allowGlitchedEnemies)
        {
            // 100% glitched
            if (glitchedSpawnChance >= 1f)
            {
                for (int i = 0; i < numEnemies; i++)
                {
                    allEnemies.Add(Instantiate(glitchedEnemyObject));
                }
            }
            else
            {
                // Every 3 enemies, switch type with the glitched spawn chance
                int lastSwitch = 0;
                // Starting as false makes the first three enemies normal, then possibly a switch
                // at i=3, 6, and so on; a chance of 0 never glitches any.
                bool spawnGlitched = false;
                for (int i = 0; i < numEnemies; i++)
                {
                    // Every third index rolls to toggle the type rather than to pick it, so a
                    // second success flips back to normal. For example, with 7 enemies, a hit at
                    // i=3 and a miss at i=6 gives three normal enemies, then four glitched.
                    if (i >= lastSwitch + 3)
                    {
                        // Random.Range(0, 100) yields 0–99, so a chance of 0.25 succeeds on values
                        // 0–24, one roll in four.
                        if (Random.Range(0, 100) < glitchedSpawnChance * 100f)
                        {
                            spawnGlitched = !spawnGlitched;
                        }    
                        lastSwitch = i;
                    }
                   
                    if (spawnGlitched)
                    {
                        allEnemies.Add(Instantiate(glitchedEnemyObject));
                    }
                    else
                    {
                        allEnemies.Add(Instantiate(enemyObject));
                    }
                }
            }      
        }
        else
        {
            for (int i = 0; i < numEnemies; i++)
            {
                allEnemies.Add(Instantiate(enemyObject));
            }
        }

        return allEnemies;
    }

    /// <summary>
    /// Places enemies evenly around the pony at MAX_DIST. Update then eases the radius down to
    /// distance and spins the ring.
    /// </summary>
    public void SpawnCircle(int numToSpawn, float distance)
    {
        spawnCount = numToSpawn;
        intendedDistance = distance;

        enemyDistance = MAX_DIST;

        List<GameObject> allEnemies = InstantiateEnemies(spawnCount, true);

        for (int i = 0; i < allEnemies.Count; i++) {
            GameObject enemy = allEnemies[i];
            enemy.SetActive(true);
            // Enemies become siblings of the spawner rather than its children, so they do not move
            // with the spawner.
            enemy.transform.parent = transform.parent;
            // With 8 enemies the angles are 0, 45, 90 … 315 degrees.
            float spawnAngle = i * (360f / spawnCount);
            enemy.transform.position = CustomMath.PolarOffset(pony.transform.position, enemyDistance, spawnAngle);
            enemies.Add(enemy);
        }
    }

    public void SpawnVerticalLine(int numToSpawn, float distance)
    {
        spawnCount = numToSpawn;
        intendedDistance = distance;

        enemyDistance = MAX_DIST;

        float screenHeight = screenYBound * 2f;
        float spacing = screenHeight / numToSpawn;

        List<GameObject> allEnemies = InstantiateEnemies(spawnCount, true);

        for (int i = 0; i < allEnemies.Count; i++)
        {
            GameObject enemy = allEnemies[i];
            enemy.SetActive(true);
            enemy.transform.parent = transform.parent;
            // Example: 4 enemies give spacing 1.5 and y = 3.2, 1.7, 0.2, -1.3. x starts at
            // MAX_DIST, right of the screen, and Update moves it toward distance.
            enemy.transform.position = new Vector2(MAX_DIST, screenYBound + 0.2f - spacing * i);
            enemies.Add(enemy);
        }
    }

    void SpawnHorizontalLine(int numToSpawn, float distance)
    {
        spawnCount = numToSpawn;
        intendedDistance = distance;
        
        enemyDistance = MAX_DIST;

        float screenWidth = screenXBound * 2f;
        float spacing = screenWidth / numToSpawn;

        List<GameObject> allEnemies = InstantiateEnemies(spawnCount, true);

        for (int i = 0; i < allEnemies.Count; i++)
        {
            GameObject enemy = allEnemies[i];
            enemy.SetActive(true);
            enemy.transform.parent = transform.parent;
            // With 6 enemies the spacing is about 1.67, so x runs 5, 3.33 … -3.33. y starts at
            // MAX_DIST above the screen and Update lowers it toward distance.
            enemy.transform.position = new Vector2(screenXBound - spacing * i, MAX_DIST);
            enemies.Add(enemy);
        }
    }

    void SpawnSingle(int numToSpawn, float distance)
    {
        spawnCount = numToSpawn;
        intendedDistance = distance;

        // Update does not use enemyDistance to place single enemies; here it is the 4-unit offset
        // used just below.
        enemyDistance = 4f;

        List<GameObject> allEnemies = InstantiateEnemies(spawnCount, false);

        for (int i = 0; i < allEnemies.Count; i++)
        {
            GameObject enemy = allEnemies[i];
            enemy.SetActive(true);
            enemy.transform.parent = transform.parent;

            Vector2 spawnPoint = new Vector2(Random.Range(0f, screenXBound), Random.Range(0f, screenYBound));
            // Puts the enemy 4 units from the random point on the side away from the pony, so its
            // straight path toward the pony passes through that point.
            enemy.transform.position = spawnPoint - ((Vector2)pony.transform.position - spawnPoint).normalized * enemyDistance;
            enemies.Add(enemy);
        }
    }

    void SpawnWave(int numToSpawn, float distance)
    {
        // Start time for the sine bob that Update applies to the lead wave enemy.
        waveFormationStartTime = Time.timeSinceLevelLoad;

        spawnCount = numToSpawn;
        intendedDistance = distance;

        enemyDistance = MAX_DIST;

        float screenWidth = screenXBound * 2f;
        float spacing = screenWidth / numToSpawn;

        // Glitched enemies are never mixed into singles or waves.
        List<GameObject> allEnemies = InstantiateEnemies(spawnCount, false);

        for (int i = 0; i < allEnemies.Count; i++)
        {
            GameObject enemy = allEnemies[i];
            enemy.SetActive(true);
            enemy.transform.parent = transform.parent;
            // Enemies queue to the right from x = 10 at y = 2.5, one spacing apart, so index 0 is
            // nearest and becomes the leader.
            enemy.transform.position = new Vector2((screenXBound * 2f) + spacing * i, 2.5f);
            enemies.Add(enemy);
        }
    }

    /// <summary>
    /// Update calls this on every frame of the strike window, not once. Each call destroys any
    /// glitched enemies still present and sets the strike target; waves keep their
    /// intendedDistance.
    /// </summary>
    public void Strike()
    {
        bool destroyedGlitchedEnemy = false;

        // Kill glitched animations
        foreach (GameObject enemy in enemies)
        {
            // The Unity-null check skips enemies destroyed by earlier calls, so the glitch effect
            // fires only on calls that actually destroy something.
            if (enemy != null)
            {
                ActIIIPonyEnemy e = enemy.GetComponent<ActIIIPonyEnemy>();
                if (e != null)
                {
                    if (e.isGlitchedEnemy)
                    {
                        Destroy(enemy);
                        destroyedGlitchedEnemy = true;
                    }
                }
            }
        }

        if (destroyedGlitchedEnemy)
        {
            ScreenEffects.instance.Glitch(0.1f, true);
        }

        switch (currentFormation)
        {
            case Formations.circle:
                // A zero radius closes the ring onto the pony.
                intendedDistance = 0f;
                break;
            case Formations.verticalLine:
            case Formations.horizontalLine:
                // While striking, Update lerps line enemies straight at the pony, so this target
                // only moves enemyDistance.
                intendedDistance = -5f;
                break;
            case Formations.single:
                intendedDistance = 0f;
                break;
        }
    }

    /// <summary>
    /// Destroys up to spawnCount enemies, skipping indices past the end of the list, then empties
    /// the list and zeroes the counters. Zeroing spawnTimer makes the next spawn wait a full
    /// spawnCooldown.
    /// </summary>
    public void Reset()
    {
        striking = false;
        for (int i = 0; i < spawnCount; i++)
        {
            if (enemies.Count - 1 >= i)
            {
                Destroy(enemies[i]);
            }
        }
        enemies.Clear();
        deadCount = 0;
        strikeTimer = 0f;
        spawnTimer = 0f;
    }

    void Update()
    {
        if (PauseMenu.paused)
        {
            return;
        }

        if (pony == null)
        {
            // The spawn methods read pony.transform, so the pony is looked up here before the
            // first Spawn can run.
            pony = FindObjectOfType<Pony>().gameObject;
        }

        if (enemies.Count > 0)
        {
            switch (currentFormation)
            {
                case Formations.circle:
                    // Closes 4 times the remaining gap per second: easing from 10 toward 3.35 at
                    // 60 fps, the first frame moves about 0.44.
                    enemyDistance += (intendedDistance - enemyDistance) * 4f * Time.deltaTime;
                    enemyRotOffset += 50f * Time.deltaTime;
                    for (int i = 0; i < spawnCount; i++)
                    {
                        GameObject enemy = enemies[i];
                        // Destroyed enemies and enemies with a disabled Collider2D are left where
                        // they are.
                        if (enemy && enemy.GetComponent<Collider2D>().enabled)
                        {
                            float spawnAngle = i * (360f / spawnCount) + enemyRotOffset;
                            enemy.transform.position = CustomMath.PolarOffset(pony.transform.position, enemyDistance, spawnAngle);
                        }
                    }
                    break;
                case Formations.verticalLine:
                case Formations.horizontalLine:
                    enemyDistance += (intendedDistance - enemyDistance) * 4f * Time.deltaTime;
                    for (int i = 0; i < spawnCount; i++)
                    {
                        GameObject enemy = enemies[i];
                        if (enemy && enemy.GetComponent<Collider2D>().enabled)
                        {
                            if (!striking)
                            {
                                enemy.transform.position = currentFormation == Formations.horizontalLine ? new Vector2(enemy.transform.position.x, enemyDistance) : new Vector2(enemyDistance, enemy.transform.position.y);
                            }
                            else
                            {
                                enemy.transform.position = Vector2.Lerp(enemy.transform.position, Pony.instance.transform.position, Time.deltaTime * 8f);
                            }
                        }
                    }
                    break;
                case Formations.single:
                    enemyDistance += (intendedDistance - enemyDistance) * 3f * Time.deltaTime;
                    for (int i = 0; i < spawnCount; i++)
                    {
                        GameObject enemy = enemies[i];
                        if (enemy && enemy.GetComponent<Collider2D>().enabled)
                        {
                            enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, pony.transform.position, Time.deltaTime * 5.5f);
                        }
                    }
                    break;
                case Formations.wave:
                    enemyDistance += (intendedDistance - enemyDistance) * 3f * Time.deltaTime;
                    bool firstMoved = false;
                    Vector2 previousEnemyPosition = Vector2.zero;
                    for (int i = 0; i < spawnCount; i++)
                    {
                        GameObject enemy = enemies[i];
                        if (enemy && enemy.GetComponent<Collider2D>().enabled)
                        {
                            // The first live enemy leads toward the pony with a sine bob. Each
                            // later live enemy chases the previous one's just-updated position at
                            // a slightly faster 6.6 units per second, so the line trails as a
                            // chain.
                            if (!firstMoved)
                            {
                                firstMoved = true;
                                enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, pony.transform.position, Time.deltaTime * 5.5f);
                                enemy.transform.position = new Vector2(enemy.transform.position.x, enemy.transform.position.y + Mathf.Sin((Time.timeSinceLevelLoad - waveFormationStartTime) * 4f) * 0.1f);
                            }
                            else
                            {
                                enemy.transform.position = Vector2.MoveTowards(enemy.transform.position, previousEnemyPosition, Time.deltaTime * 6.6f);
                            }
                            previousEnemyPosition = enemy.transform.position;
                        }
                        
                    }
                    break;
            }

            // Strike
            strikeTimer += Time.deltaTime;
            // With the default values, the strike starts 4 seconds after spawning and Reset
            // follows 1.5 seconds later.
            if (strikeTimer > strikeCooldown)
            {
                striking = true;
                Strike();
            }

            if (strikeTimer > strikeCooldown + strikeLength)
            {
                Reset();
                strikeTimer = 0f;
            }
        }
        else
        {
            spawnTimer += Time.deltaTime;
            // Counts only while no enemies exist; with the default cooldown, the next formation
            // appears 1 second after a reset.
            if (spawnTimer > spawnCooldown)
            {
                Spawn();
                spawnTimer = 0f;
                strikeTimer = 0f;
            }
        }
    }
}
