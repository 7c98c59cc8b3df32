/*
 * Moves a score effect from where it spawned to the object tagged ScoreEffectTarget over
 * travelTime seconds, then destroys it stayTime seconds after arrival. The default motion
 * accelerates evenly for the first half and decelerates for the second, so it starts and ends at
 * rest; a linear mode is also available. The target's position is read every frame, so a moving
 * target is followed.
 */
using UnityEngine;

public class OldScoreEffect : MonoBehaviour
{
    enum MoveType
    {
        LINEAR,
        ACCELERATE_AND_DECCELERATE,
    }

    float travelTime = 0.5f;
    float stayTime = 0.1f;
    MoveType moveType = MoveType.ACCELERATE_AND_DECCELERATE;
    GameObject target;
    Vector3 startPosition;
    float startTime;
    bool reachedToTarget;

    void Start()
    {
        target = GameObject.FindGameObjectWithTag("ScoreEffectTarget");
        startPosition = this.transform.position;
        startTime = Time.time;
        reachedToTarget = false;
    }

    void Update()
    {
        switch (moveType)
        {
            case MoveType.LINEAR:
                {
                    float t = (Time.time - startTime) / travelTime;
                    if (t > 1.0f)
                    {
                        // The flag makes the delayed destroy get scheduled only once, while t
                        // stays clamped on later frames.
                        if (!reachedToTarget)
                        {
                            DestroyObject(this.gameObject, stayTime);
                            reachedToTarget = true;
                        }
                        t = 1.0f;
                    }
                    this.transform.position = startPosition + (target.transform.position - startPosition) * t;
                }
                break;

            case MoveType.ACCELERATE_AND_DECCELERATE:
                {
                    // The acceleration is chosen so that half the distance d is covered in half
                    // the time T: a(T/2)^2/2 = d/2 gives a = 4d/T^2. With T = 0.5 and d = 10
                    // units, a = 160.
                    Vector3 acceleration = (target.transform.position - startPosition) * (4.0f / (travelTime * travelTime));
                    float t = Time.time - startTime;
                    if (t > travelTime)
                    {
                        if (!reachedToTarget)
                        {
                            DestroyObject(this.gameObject, stayTime);
                            reachedToTarget = true;
                        }
                        t = travelTime;
                    }
                    if (t < travelTime * 0.5f)
                    {
                        this.transform.position = startPosition + acceleration * (t * t * 0.5f);
                    }
                    else
                    {
                        // The second half starts from the midpoint at the peak speed aT/2 and
                        // slows at a. At t = T the offset term is aT^2/8 = d/2, for example 160 *
                        // 0.25 / 8 = 5, which lands exactly on the target.
                        this.transform.position = (startPosition + target.transform.position) * 0.5f +
                            acceleration * (travelTime * 0.5f * (t - travelTime * 0.5f) - (t - travelTime * 0.5f) * (t - travelTime * 0.5f) * 0.5f);
                    }
                }
                break;
        }
    }
}
