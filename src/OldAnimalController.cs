/*
 * A per-animal timer state machine run by Unity's Start and Update, with Harvest as the entry
 * point for a tap. Start may replace both durations from the shared AnimalSettings, and Update
 * moves the state forward by comparing Time.time with the moment the current state began. The
 * spawner passes in the spawn slot, the right flag and the effect prefabs through Init; any null
 * effect is skipped. Falling and a grown harvest both hand the slot back to OldAnimalManager
 * before the object goes.
 */
using UnityEngine;

/// <summary>
/// The prototype's animal: grows for grownTime, then stays grown for fallingTime before it falls. A
/// harvest while growing only shows feedback; a harvest when grown scores a right animal or fails the
/// level for a wrong one.
/// </summary>
public class OldAnimalController : MonoBehaviour
{
    /// <summary>
    /// FALLING ends the cycle: Update has no case for it and Harvest ignores it, so the slot is
    /// released only once.
    /// </summary>
    enum STATE
    {
        GROWING = 0,
        GROWN,
        FALLING,
    }

    [Tooltip("成長するまでの所要時間")]
    public float grownTime = 3.0f;
    [Tooltip("成長後、落下するまでの所要時間")]
    public float fallingTime = 2.0f;

    STATE state;
    float stateStartTime;
    int spawnPointIndex;
    bool right;
    GameObject growingTouchEffect;
    GameObject grownEffect;
    GameObject harvestEffect;
    GameObject scoreEffect;

    // Use this for initialization
    void Start ()
    {
        if (AnimalSettings.Instance.overrideAnimalSettings)
        {
            grownTime = AnimalSettings.Instance.grownTime;
            fallingTime = AnimalSettings.Instance.fallingTime;
        }

        state = STATE.GROWING;
        // Growing time counts from the first frame, e.g. with grownTime 3 and Start at t=10 the
        // animal grows at the first Update at or after t=13.
        stateStartTime = Time.time;
    }

    // Update is called once per frame
    void Update ()
    {
        switch (state)
        {
            case STATE.GROWING:
                if (Time.time >= stateStartTime + grownTime)
                {
                    PlayEffect(grownEffect);
                    state = STATE.GROWN;
                    // Resetting the clock makes fallingTime count from growth, so with the
                    // defaults an untouched animal falls about 5 seconds after it starts.
                    stateStartTime = Time.time;
                }
                break;

            case STATE.GROWN:
                if (Time.time >= stateStartTime + fallingTime)
                {
                    // A grown animal left alone falls, frees its spawn point and is destroyed.
                    var animalRigidbody = GetComponent<Rigidbody>();
                    if (animalRigidbody != null)
                    {
                        animalRigidbody.useGravity = true;
                    }
                    OldAnimalManager.Instance.ReleaseSpawnPoint(spawnPointIndex);
                    // The one-second delay leaves time to see the fall, and switching to FALLING
                    // in the same frame keeps this branch from running again.
                    Destroy(gameObject, 1.0f);
                    state = STATE.FALLING;
                }
                break;
        }
    }

    public void Init(int spawnPointIndex, bool right, GameObject growingTouchEffect, GameObject grownEffect, GameObject harvestEffect, GameObject scoreEffect)
    {
        this.spawnPointIndex = spawnPointIndex;
        this.right = right;
        this.growingTouchEffect = growingTouchEffect;
        this.grownEffect = grownEffect;
        this.harvestEffect = harvestEffect;
        this.scoreEffect = scoreEffect;
    }

    public void Harvest()
    {
        if (state == STATE.GROWING)
        {
            PlayEffect(growingTouchEffect);
            return;
        }

        if (state != STATE.GROWN)
        {
            return;
        }

        PlayEffect(harvestEffect);

        if (right)
        {
            if (scoreEffect != null)
            {
                Instantiate(scoreEffect, transform.position, transform.rotation);
            }
            ScoreManager.Instance.score++;
        }
        else
        {
            // A wrong animal still frees its slot and is destroyed below, after the failure is
            // triggered.
            GameSequenceManager.Instance.ToFailure();
        }

        OldAnimalManager.Instance.ReleaseSpawnPoint(spawnPointIndex);
        Destroy(gameObject);
    }

    void PlayEffect(GameObject effect)
    {
        if (effect != null)
        {
            GameObject obj = Instantiate(effect, transform.position, transform.rotation);
            // Effect copies are removed after two seconds, whatever their own length.
            Destroy(obj, 2.0f);
        }
    }
}
