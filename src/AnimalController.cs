/*
 * Runs one spawned animal through a state machine. While growing it has no gravity, zero friction
 * and an animator slowed or sped by growingTime; when Grown runs it turns ripe, and after ripeTime
 * it falls under physics. It ends when it is touched or when it hits the DeathFloor. The spawn
 * point it holds in AnimalManager is freed by Update, Touched or Rot, depending on the state it is
 * in at the time. Touching a wrong animal, or letting a right one reach the DeathFloor, reports a
 * failure to GameManager unless immortal is set.
 */
using UnityEngine;

/// <summary>
/// One spawned animal: grows, stays ripe and tappable for ripeTime, then falls; it frees its spawn
/// point once tapped, after falling for releaseTimeAfterFaliling, or on reaching the sea before that.
/// </summary>
public class AnimalController : MonoBehaviour {
	/// <summary>
	/// Update acts only on RIPE and FALLING; TOUCHED and ROTTEN are final states that no method
	/// leaves.
	/// </summary>
	enum STATE {
		GROWNING = 0,
		RIPE,
		FALLING,
		FALLING_SPAWN_POINT_RELEASED,
		TOUCHED,
		ROTTEN,
	}

	[Tooltip("名称")]
	public string animalName;

	[Tooltip("育つのに必要な時間")]
	public float growingTime = 2.0f;

	[Tooltip("完熟（タッチ可能）な時間")]
	public float ripeTime = 2.0f;

    [Tooltip("落下開始から発生ポイントを解放するまでの時間")]
	public float releaseTimeAfterFaliling = 1.0f;

    [Tooltip("育つのに必要な時間の基準値")]
    public float baseGrowingTime = 2.0f;

    [Tooltip("体力")]
    public int health = 1;

    [Tooltip("正解（収穫可能）かどうか")]
    public bool right = true;

    [Tooltip("スコア")]
    public int score = 1;

    [Tooltip("育っている間のタッチエフェクト")]
    public GameObject growingTouchEffect;

    [Tooltip("完熟時のエフェクト")]
    public GameObject ripeEffect;

    [Tooltip("収穫時のエフェクト")]
    public GameObject harvestEffect;

    [Tooltip("スコアエフェクト")]
    public GameObject scoreEffect;

    [Tooltip("着水エフェクト")]
    public GameObject splashdownEffect;

    [Tooltip("実が成長するサウンド")]
    public AudioClip growingAC;

    [Tooltip("実がなったときのサウンド")]
    public AudioClip ripeAC;

    [Tooltip("正解の実を実が収穫されたときのサウンド")]
    public AudioClip rightHarvestAC;

    [Tooltip("間違った実が収穫されたときのサウンド")]
    public AudioClip wrongHarvestAC;

    [Tooltip("成長中の実をタップしたときのサウンド")]
    public AudioClip ignoreAC;

    [Tooltip("実が落ちるときのサウンド")]
    public AudioClip fallAC;

    [Tooltip("実がバウンドするときのサウンド")]
    public AudioClip boundAC;

    [Tooltip("実が着水するときのサウンド")]
    public AudioClip waterAC;

    STATE state;
    Rigidbody animalRigidbody;
    Transform effectTransform;
    Animator animator;
    AudioSource audioSource;
    Collider animalCollider;
    /// <summary>
    /// Index into AnimalManager's spawn point arrays, handed back to ReleaseSpawnPoint.
    /// </summary>
    int spawnPointIndex;
    /// <summary>
    /// Index of the prefab within AnimalManager's right or wrong array, passed on to
    /// GameManager.IncrementScore.
    /// </summary>
    int animalIndex;
    float ripeStartTime;
    float fallStartTime;
    /// <summary>
    /// Friction of the collider's material saved in Start, which then sets it to zero; Fall
    /// restores it.
    /// </summary>
    float dynamicFriction;

    // Use this for initialization
    void Start ()
    {
        animalRigidbody = GetComponent<Rigidbody>();
        animalRigidbody.useGravity = false;

        // Picks the first transform tagged EffectPos. The search includes this object itself, and
        // if no transform has the tag, effectTransform ends as the last one visited.
        var transforms = GetComponentsInChildren<Transform>();
        foreach (var t in transforms)
        {
            effectTransform = t;

            if( t.CompareTag( "EffectPos" ) )
			    break;
        }

        animator = GetComponent<Animator>();
        // With baseGrowingTime 2 and growingTime 4, the speed is 0.5, so the growing animation
        // plays at half speed.
        animator.speed = baseGrowingTime / growingTime;

        audioSource = GetComponent<AudioSource>();
        animalCollider = GetComponentInChildren<Collider>();
        dynamicFriction = animalCollider.material.dynamicFriction;
        animalCollider.material.dynamicFriction = 0.0f;
        state = STATE.GROWNING;

        // Each sound is played only when both the AudioSource and the clip are present; the same
        // check is used throughout.
        if( audioSource && growingAC )
	    	AudioManager.Instance.PlaySE( growingAC, audioSource );
    }

    // Update is called once per frame
    void Update ()
    {
        switch (state)
        {
            case STATE.RIPE:
                // With ripeStartTime 10 and ripeTime 2, Fall runs on the first frame where
                // Time.time is 12 or more.
                if (Time.time >= ripeStartTime + ripeTime)
                {
                    Fall();
                }
                break;

            case STATE.FALLING:
                // The spawn point is freed while the animal is still falling, and the change of
                // state keeps this from running twice.
                if (Time.time >= fallStartTime + releaseTimeAfterFaliling)
                {
                    AnimalManager.Instance.ReleaseSpawnPoint(spawnPointIndex);
                    state = STATE.FALLING_SPAWN_POINT_RELEASED;
                }

                break;
        }
    }

    /// <summary>
    /// Called by AnimalManager right after Instantiate, before Start runs; it overwrites the
    /// inspector value of right.
    /// </summary>
    public void Init(int spawnPointIndex, bool right, int animalIndex)
    {
        this.spawnPointIndex = spawnPointIndex;
        this.right = right;
        this.animalIndex = animalIndex;
    }

    /// <summary>
    /// Runs only while growing. It puts the animator back to normal speed and starts the ripe timer
    /// that Update checks.
    /// </summary>
    void Grown()
    {
        if (state != STATE.GROWNING)
        {
            return;
        }

        if (ripeEffect != null)
        {
            GameObject obj = Instantiate(ripeEffect, effectTransform.position, effectTransform.rotation);
            Destroy(obj, 2.0f);
        }

	    if( audioSource && ripeAC )
		    AudioManager.Instance.PlaySE( ripeAC, audioSource );

        animator.speed = 1.0f;
        state = STATE.RIPE;
        ripeStartTime = Time.time;
    }

	void Wait()
	{
		if( state != STATE.RIPE )
		{
			return;
		}
	}

    /// <summary>
    /// Runs only from RIPE. Turning the animator off leaves the transform to gravity and physics,
    /// and the saved friction comes back for bouncing on the ground.
    /// </summary>
    void Fall()
    {
        if (state != STATE.RIPE)
        {
            return;
        }
        
	    if( audioSource && fallAC )
		    AudioManager.Instance.PlaySE( fallAC, audioSource );

        animalRigidbody.useGravity = true;
        animator.speed = 1.0f;
        animator.enabled = false;
        animalCollider.material.dynamicFriction = dynamicFriction;
        state = STATE.FALLING;
        fallStartTime = Time.time;
    }

    public void Touched()
    {
        // Ripe and falling animals are harvested; growing ones only give feedback. A touch in
        // TOUCHED or ROTTEN does nothing.
        if (state == STATE.RIPE || state == STATE.FALLING || state == STATE.FALLING_SPAWN_POINT_RELEASED)
        {
            // In FALLING_SPAWN_POINT_RELEASED, Update has already freed the point.
            if (state == STATE.RIPE || state == STATE.FALLING)
            {
                AnimalManager.Instance.ReleaseSpawnPoint(spawnPointIndex);
            }

            // The state is set first, so later touches or collisions in the same second fall
            // through every branch.
            state = STATE.TOUCHED;
            DestroySelf();

		    if( right )
		    {
			    if( audioSource && rightHarvestAC )
				    AudioManager.Instance.PlaySE( rightHarvestAC, audioSource );
		    }
		    else
		    {
                // Tapping a wrong animal triggers the second failure path.
                if(!GameManager.Instance.immortal)
                    GameManager.Instance.ToFailure02();
            }

            if (harvestEffect != null)
            {
			    var obj = Instantiate( harvestEffect, effectTransform.position, effectTransform.rotation );

	            Destroy( obj, 2.0f );
            }

            // Score is counted only for right animals that have a scoreEffect; the header UI is
            // incremented only when that effect reports it has finished.
            if (right && scoreEffect != null)
            {
                // This local variable hides the score field.
                var score = Instantiate( scoreEffect, effectTransform.position, effectTransform.rotation );

	            GameManager.Instance.IncrementScore( animalIndex );

                score.GetComponent<ScoreEffect>().AddEffectFinishedDelegate( HeaderUIManager.Instance.IncrementScore );
            }
        }
        else if (state == STATE.GROWNING)
        {
            if (growingTouchEffect != null)
            {
                GameObject obj = Instantiate(growingTouchEffect, effectTransform.position, effectTransform.rotation);
	            Destroy( obj, 2.0f );
            }

	        if( audioSource && ignoreAC )
		        AudioManager.Instance.PlaySE( ignoreAC, audioSource );
        }
    }

	/// <summary>
	/// Called on reaching the DeathFloor. Only the FALLING state still holds a spawn point here.
	/// </summary>
	public void Rot()
	{
        if (state == STATE.FALLING)
        {
            AnimalManager.Instance.ReleaseSpawnPoint(spawnPointIndex);
        }

        state = STATE.ROTTEN;
        DestroySelf();

		// A right animal lost to the sea triggers the first failure path, which is given its
		// animalName.
		if( right && !GameManager.Instance.immortal )
		{
			GameManager.Instance.ToFailure01( animalName );
        }
	}

    void OnCollisionEnter(Collision collision)
    {
        string tag = collision.gameObject.tag;

        // Ground only plays a bounce sound. DeathFloor plays the splash sound and effect, then
        // ends the animal through Rot.
        if (tag == "Ground")
        {
            if (audioSource && boundAC)
                AudioManager.Instance.PlaySE(boundAC, audioSource);
        }
        else if (tag == "DeathFloor")
        {
            if (audioSource && waterAC)
                AudioManager.Instance.PlaySE(waterAC, audioSource);

            if (splashdownEffect != null)
            {
                var obj = Instantiate(splashdownEffect, effectTransform.position, effectTransform.rotation);

                Destroy(obj, 2.0f);
            }
            Rot();           
        }

    }


    /// <summary>
    /// Hides the animal and turns off all its colliders at once, so it can no longer be touched or
    /// collide; the object itself stays for one more second before Destroy removes it.
    /// </summary>
    void DestroySelf()
    {
        var renderers = GetComponentsInChildren<Renderer>();

        foreach( var r in renderers )
        {
            r.enabled = false;
        }

        var colliders = GetComponentsInChildren<Collider>();

        foreach( var c in colliders )
        {
            c.enabled = false;
        }

        Destroy( gameObject, 1.0f );
    }
}
