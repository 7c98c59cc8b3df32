/*
 * Spawns right (harvestable) and wrong animals at tagged spawn points on a repeating timer, and
 * tracks which points are occupied. StartSpawnAnimals must run first: it gathers every object
 * tagged AnimalSpawn, marks each one free, turns spawning on and may copy values from
 * AnimalSettings. Each Spawn picks right or wrong by probability and chooses a random free point.
 * It then instantiates a prefab there, initialises its OldAnimalController with the point index
 * and the effects, and claims the point. UseSpawnPoint and ReleaseSpawnPoint keep the free count
 * matched to the availability array.
 */
using UnityEngine;

public class OldAnimalManager : MonoBehaviour
{
    [Tooltip("正解の動物")]
    public GameObject[] rightAnimals;
    [Tooltip("不正解の動物")]
    public GameObject[] wrongAnimals;
    [Tooltip("動物が発生するまでの平均所要時間")]
    public float averageSpawnTime = 1.0f;
    [Tooltip("正解の動物（収穫可能）の発生確率")]
    public float spawnRightAnimalProbability = 0.8f;
    [Tooltip("成熟中のタッチのエフェクト")]
    public GameObject growingTouchEffect;
    [Tooltip("成熟時のエフェクト")]
    public GameObject grownEffect;
    [Tooltip("収穫時のエフェクト")]
    public GameObject harvestEffect;
    [Tooltip("誤収穫時のエフェクト")]
    public GameObject missHarvestEffect;
    [Tooltip("スコアエフェクト")]
    public GameObject scoreEffect;

    static OldAnimalManager instance;
    public static OldAnimalManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (OldAnimalManager)FindObjectOfType(typeof(OldAnimalManager));

                if (instance == null)
                {
                    Debug.LogWarning(typeof(OldAnimalManager) + " was not found");
                }
            }

            return instance;
        }
    }

    bool spawnAnimals;
    /// <summary>
    /// spawnPointAvailabilities[i] is true while spawnPoints[i] is free, and
    /// numAvailableSpawnPoints counts the true entries.
    /// </summary>
    Transform[] spawnPoints;
    int numAvailableSpawnPoints;
    bool[] spawnPointAvailabilities;

    void Awake ()
    {
        spawnAnimals = false;
    }

	// Use this for initialization
	void Start ()
    {
        // Spawn runs every averageSpawnTime seconds from Start, but returns at once until
        // StartSpawnAnimals sets spawnAnimals.
        InvokeRepeating("Spawn", averageSpawnTime, averageSpawnTime);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    void Spawn()
    {
        if (!spawnAnimals)
        {
            return;
        }

        if (numAvailableSpawnPoints < 1)
        {
            // 空いた場所がない
            return;
        }

        // With a probability of 0.8, a roll of 0.5 picks a right animal and a roll of 0.9 picks a
        // wrong one.
        bool right = (Random.Range(0.0f, 1.0f) < spawnRightAnimalProbability);
        // If the chosen category has no prefabs, nothing spawns on this tick.
        if ((right && rightAnimals.Length < 1) || (!right && wrongAnimals.Length < 1))
        {
            return;
        }

        int animalIndex = !right ? Random.Range(0, wrongAnimals.Length) : Random.Range(0, rightAnimals.Length);

        // spawnPointNo is a position among the free points, not an array index, and the loop
        // counts only free entries. For example, availabilities [true, false, true, true] with
        // spawnPointNo 1 skip index 1 and stop at index 2.
        int spawnPointNo = Random.Range(0, numAvailableSpawnPoints);
        int spawnPointCount = 0;
        int spawnPointIndex = -1;
        for (int i = 0; i < spawnPointAvailabilities.Length; ++i)
        {
            if (spawnPointAvailabilities[i])
            {
                if (spawnPointCount++ == spawnPointNo)
                {
                    spawnPointIndex = i;
                    break;
                }
            }
        }

        if (spawnPointIndex >= 0)
        {
            GameObject animal = Instantiate(!right ? wrongAnimals[animalIndex] : rightAnimals[animalIndex], spawnPoints[spawnPointIndex].position, spawnPoints[spawnPointIndex].rotation);
            // The animal is told its spawn point index. Wrong animals get the miss-harvest effect
            // and no score effect; right animals get the harvest and score effects.
            animal.GetComponent<OldAnimalController>().Init(spawnPointIndex, right, growingTouchEffect, grownEffect, (!right ? missHarvestEffect : harvestEffect), (!right ? null : scoreEffect));
            UseSpawnPoint(spawnPointIndex);
        }
    }

    public bool UseSpawnPoint(int spawnPointIndex)
    {
        // Returns false without changing the count when the point is already taken, so a double
        // claim cannot lower numAvailableSpawnPoints twice.
        if (spawnPointAvailabilities[spawnPointIndex])
        {
            spawnPointAvailabilities[spawnPointIndex] = false;
            --numAvailableSpawnPoints;
            return true;
        }

        return false;
    }

    public bool ReleaseSpawnPoint(int spawnPointIndex)
    {
        // Releasing a point that is already free returns false and leaves the count unchanged.
        if (spawnPointAvailabilities[spawnPointIndex])
        {
            return false;
        }

        spawnPointAvailabilities[spawnPointIndex] = true;
        ++numAvailableSpawnPoints;
        return true;
    }

    public void StartSpawnAnimals()
    {
        spawnAnimals = true;

        GameObject[] spawnObjects = GameObject.FindGameObjectsWithTag("AnimalSpawn");
        spawnPoints = new Transform[spawnObjects.Length];
        spawnPointAvailabilities = new bool[spawnObjects.Length];
        for (int i = 0; i < spawnObjects.Length; ++i)
        {
            spawnPoints[i] = spawnObjects[i].transform;
            spawnPointAvailabilities[i] = true;
        }
        numAvailableSpawnPoints = spawnObjects.Length;

        if (AnimalSettings.Instance.overrideAnimalSettings)
        {
            averageSpawnTime = AnimalSettings.Instance.averageSpawnTime;
            spawnRightAnimalProbability = AnimalSettings.Instance.spawnRightAnimalProbability;
            // The arrays are cloned, so later edits to the settings arrays do not change this
            // manager's lists.
            rightAnimals = (GameObject[])AnimalSettings.Instance.rightAnimals.Clone();
            wrongAnimals = (GameObject[])AnimalSettings.Instance.wrongAnimals.Clone();
        }
    }

    public void StopSpawnAnimals()
    {
        // Existing animals and their claimed points are left as they are.
        spawnAnimals = false;
    }
}
