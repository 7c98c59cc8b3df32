/*
 * Spawns animals on a random timer at free points tagged AnimalSpawn. StartSpawningAnimals must
 * run first: it collects the points, marks them all free and schedules Spawn through Invoke, and
 * each Spawn reschedules itself while the state is SPAWNING. Each spawn uses one random roll to
 * choose nothing, a right animal or a wrong one, then a weighted roll for the prefab and a uniform
 * roll among the free points. The chosen point is marked used, and the animal's controller hands
 * it back through ReleaseSpawnPoint.
 */
using UnityEngine;

public class AnimalManager : MonoBehaviour {
	public static AnimalManager Instance { get; private set; }

	enum SPAWN_STATE
	{
		NONE = -1,
		READY,
		SPAWNING,
		PAUSED,
	}

    [Tooltip("動物発生の時間間隔 min（秒）")]
    public float spawnTimeIntervalMin = 1.0f;

    [Tooltip("動物発生の時間間隔 max（秒）")]
    public float spawnTimeIntervalMax = 1.0f;

	[Tooltip("正解の動物の出現割合")]
    public float spawnRightAnimalProbability;

    [Tooltip("動物が出現しない割合")]
    public float spawnEmptyProbability = 0.0f;

    [Tooltip("育つのに必要な時間")]
    public float growingTime = 2.0f;

    [Tooltip("完熟（タッチ可能）な時間")]
    public float ripeTime = 2.0f;

    [Tooltip("スケール")]
    public float scale = 1.0f;

    [Tooltip("正解の動物")]
    public GameObject[] rightAnimals;

	[Tooltip("正解の動物それぞれの出現割合")]
    public float[] rightAnimalProbabilities;

    [Tooltip("不正解の動物")]
    public GameObject[] wrongAnimals;

	[Tooltip("不正解の動物それぞれの出現割合")]
    public float[] wrongAnimalProbabilities;

	SPAWN_STATE spawnState;
    Transform[] spawnPoints;
    /// <summary>
    /// Always equals the number of true entries in spawnPointAvailabilities; only UseSpawnPoint and
    /// ReleaseSpawnPoint change either one.
    /// </summary>
    int numAvailableSpawnPoints;
    bool[] spawnPointAvailabilities;

	void Awake()
	{
		// A second instance destroys itself, so Instance keeps the first.
		if( Instance != null )
		{
			Destroy( gameObject );
			return;
		}

		Instance = this;
	}

	// Use this for initialization
	void Start()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

    public void StartSpawningAnimals()
    {
		spawnState = SPAWN_STATE.READY;

        var animalSpawnPoints = GameObject.FindGameObjectsWithTag( "AnimalSpawn" );
        spawnPoints = new Transform[animalSpawnPoints.Length];
        spawnPointAvailabilities = new bool[animalSpawnPoints.Length];

        for ( int i = 0; i < animalSpawnPoints.Length; i++ )
        {
            spawnPoints[i] = animalSpawnPoints[i].transform;
            spawnPointAvailabilities[i] = true;
        }

        numAvailableSpawnPoints = animalSpawnPoints.Length;

        Invoke("Spawn", SpawnTimeInterval());

		spawnState = SPAWN_STATE.SPAWNING;
    }

    /// <summary>
    /// The pending Invoke still fires, but Spawn then returns without rescheduling, so spawning
    /// stays stopped until StartSpawningAnimals runs again and frees every point.
    /// </summary>
    public void PauseSpawningAnimals()
    {
        if( spawnState != SPAWN_STATE.SPAWNING )
        {
            return;
        }

        spawnState = SPAWN_STATE.PAUSED;
    }

    void Spawn()
    {
        if( spawnState != SPAWN_STATE.SPAWNING )
        {
            return;
        }

        // Rescheduling comes before the early returns, so the timer keeps running when no point is
        // free or the roll gives nothing.
        Invoke( "Spawn", SpawnTimeInterval() );

		if(numAvailableSpawnPoints < 1)
		{
            return;
        }

		// One roll covers three bands. With an empty probability of 0.2 and a right probability of
		// 0.5, a roll of 0.1 spawns nothing, 0.6 spawns a right animal and 0.8 spawns a wrong one.
		float prob = Random.Range(0.0f, 1.0f);

		if(spawnEmptyProbability > 0.0f && prob < spawnEmptyProbability)
		{
            return;
        }

		bool right = prob < spawnEmptyProbability + spawnRightAnimalProbability;

        if (right && rightAnimals.Length < 1 || !right && wrongAnimals.Length < 1)
        {
            return;
        }

		var probs = right ? rightAnimalProbabilities : wrongAnimalProbabilities;

		float sum = 0.0f;
        int index = 0;
		float rand = Random.Range( 0.0f, 1.0f );

        // Walks the cumulative weights, and the last prefab takes whatever remains. With weights
        // {0.5, 0.3, 0.2} and a roll of 0.7, the sum reaches 0.8 at i=1, so index is 1. The index
        // never goes past probs.Length-1, and the probabilities must stay in the same order as the
        // prefab array they select from.
        for( int i = 0; i < probs.Length - 1; ++i )
        {
            sum += probs[i];

            if( rand < sum )
            {
                break;
            }

            ++index;
        }
        
        // Picks the n-th free point. With availabilities {T, F, T, T} and spawnIndex 1, the loop
        // skips point 0 and chooses point 2.
        int spawnIndex = Random.Range( 0, numAvailableSpawnPoints );
        int spawnPointIndex = 0;
        int spawnPointIndexInSpawnPointIndexes = -1;

        for (int i = 0; i < spawnPointAvailabilities.Length; i++) //利用確認がなされているスポーン地点を処理し、
        {
            if (spawnPointAvailabilities[i])
            {
                if (spawnPointIndex++ == spawnIndex) //最終的なスポーン地点を選ぶまで処理
                {
                    spawnPointIndexInSpawnPointIndexes = i;
                    break;
                }
            }
        }

        if (spawnPointIndexInSpawnPointIndexes >= 0)
        {
            GameObject prefab = right ? rightAnimals[index] : wrongAnimals[index];
            
			var obj = Instantiate( prefab, spawnPoints[spawnPointIndexInSpawnPointIndexes].position, spawnPoints[spawnPointIndexInSpawnPointIndexes].rotation );
            // The animal is parented to the spawn point, so it moves with it.
            obj.transform.SetParent( spawnPoints[spawnPointIndexInSpawnPointIndexes] );
            // Only the first child is scaled.
            if (obj.transform.childCount > 0)
                obj.transform.GetChild(0).localScale *= scale;

            var animalController = obj.GetComponent<AnimalController>();
            // These values are set before the animal's Start runs, which reads growingTime to set
            // its animator speed.
            animalController.Init(spawnPointIndexInSpawnPointIndexes, right, index);
            animalController.animalName = right ? rightAnimals[index].name : wrongAnimals[index].name;
            animalController.growingTime = growingTime;
            animalController.ripeTime = ripeTime;

            UseSpawnPoint( spawnPointIndexInSpawnPointIndexes );
        }
    }

    /// <summary>
    /// Returns false and leaves the count unchanged if the point is already in use.
    /// </summary>
    public bool UseSpawnPoint( int spawnPointIndex )
    {
        if ( spawnPointAvailabilities[spawnPointIndex] )
        {
            spawnPointAvailabilities[spawnPointIndex] = false;
            numAvailableSpawnPoints--;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns false for a point that is already free, so a second release cannot push the count
    /// above the number of points.
    /// </summary>
    public bool ReleaseSpawnPoint( int spawnPointIndex )
    {
        if ( spawnPointAvailabilities[spawnPointIndex] )
        {
            return false;
        }

        spawnPointAvailabilities[spawnPointIndex] = true;
        numAvailableSpawnPoints++;
        return true;
    }

    float SpawnTimeInterval()
    {
		return Random.Range( spawnTimeIntervalMin, spawnTimeIntervalMax );
	}
}
