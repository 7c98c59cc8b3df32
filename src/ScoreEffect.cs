/*
 * Flies a particle effect from where it spawns to the object tagged ScoreEffectTarget in
 * travelTime seconds, playing moveAC at the start. On arrival it stops emitting and schedules its
 * own destruction destroyTime seconds later. It also calls every delegate added through
 * AddEffectFinishedDelegate, once.
 */
using UnityEngine;

public class ScoreEffect : MonoBehaviour {
	private enum MOVE_TYPE {
		LINEAR,
		ACCELERATE_AND_DECCELERATE,
	}

	// Delegate
	public delegate void EffectFinishedDelegate ();

	public AudioClip moveAC;

	// EffectFinishedDelegate
	EffectFinishedDelegate onEffectFinishedFuncs;

	private AudioSource audioSource;

	// 実行中のゲームオブジェクト
	private GameObject target;

	// 移動時間
	private float travelTime = 0.5f;

	// 消えるまでの時間
	private float destroyTime = 3f;

	// 移動タイプ
	private MOVE_TYPE moveType = MOVE_TYPE.ACCELERATE_AND_DECCELERATE;


	// 開始位置
	private Vector3 startPosition;

	// 開始時間
	private float startTime;

	// 目的地到達
	private bool reachedToTarget;

	// 開始処理
	void Start () {
		audioSource = GetComponent<AudioSource>();
		target = GameObject.FindGameObjectWithTag ("ScoreEffectTarget");

		startPosition = transform.position;
		startTime = Time.time;
		reachedToTarget = false;

		if (audioSource && moveAC) {
			AudioManager.Instance.PlaySE (moveAC, audioSource);
		}
	}

	// 更新処理
	void Update () {
		if (moveType == MOVE_TYPE.LINEAR) {
			float elapsedTime = (Time.time-startTime) / travelTime;
			if (elapsedTime > 1.0f) {
				if (!reachedToTarget) {
					GetComponent<ParticleSystem>().Stop();
					DestroyObject (gameObject, destroyTime);
					if (onEffectFinishedFuncs != null) {
						onEffectFinishedFuncs ();
					}
					reachedToTarget = true;
				}

				elapsedTime = 1.0f;
			}

			transform.position = startPosition + (target.transform.position - startPosition) * elapsedTime;
		} else if (moveType == MOVE_TYPE.ACCELERATE_AND_DECCELERATE) {
			// Chosen so that accelerating for half the time covers half the distance. With
			// travelTime 0.5, acceleration is 16 times the offset, and 0.5 × 16 × 0.25² = 0.5 of
			// it.
			Vector3 acceleration = (target.transform.position - startPosition) * (4.0f/(travelTime*travelTime));

			float elapsedTime = Time.time - startTime;
			if (elapsedTime > travelTime) {
				if (!reachedToTarget) {
					GetComponent<ParticleSystem>().Stop();
					DestroyObject (gameObject, destroyTime);
					if (onEffectFinishedFuncs != null) {
						onEffectFinishedFuncs ();
					}
					reachedToTarget = true;
				}

				elapsedTime = travelTime;
			}

			if (elapsedTime < travelTime * 0.5f) {
				transform.position = startPosition + acceleration * (elapsedTime * elapsedTime * 0.5f);
			} else {
				// The second half decelerates by the same amount from the midpoint. At elapsedTime
				// = travelTime the bracket is 0.0625 − 0.03125 = 0.03125, and times 16 that gives
				// the other half, landing on the target.
				transform.position
								= (startPosition + target.transform.position) * 0.5f
								+ acceleration * ((travelTime*0.5f) * (elapsedTime - (travelTime * 0.5f)) - ((elapsedTime - (travelTime * 0.5f)) * (elapsedTime - (travelTime*0.5f)))*0.5f);
			}
		}
	}

	/// <summary>
	/// Adding null leaves the list unchanged. Delegates added after arrival never run.
	/// </summary>
	public void AddEffectFinishedDelegate(EffectFinishedDelegate onEffectFinished=null) {
		onEffectFinishedFuncs += onEffectFinished;
	}
}
