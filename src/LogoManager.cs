/*
 * Holds the logo for waitTime seconds, counted only after Unity's splash screen ends, then calls
 * SequenceManager's ToTitle once. Update queues a step in nextStep and applies it later in the
 * same Update.
 */
using UnityEngine;

public class LogoManager : MonoBehaviour {
	private enum STEP {
		NONE = -1,

		LOGO,
		TO_TITLE,

		NUM,
	}

	// 待ち時間
	[Tooltip("待ち時間")]
	public float waitTime = 3.0f;
	
	// ステップ
	private STEP step;
	private STEP nextStep;
	private float stepTimer;

	// 初期化
	void Start () {
		step = STEP.NONE;
		nextStep = STEP.LOGO;
	}

	// 更新
	void Update () {
		// Unity Splash Screenが表示中は処理しない
		if (Application.isShowingSplashScreen) {
			return;
		}

		// タイマー
		stepTimer += Time.deltaTime;

		// ステップ処理
		switch (step) {
		case STEP.LOGO:
			if (stepTimer > waitTime) {
				nextStep = STEP.TO_TITLE;
			}
			break;
		case STEP.TO_TITLE:
			break;
		}

		// ステップ変更
		if (nextStep != STEP.NONE) {
			// ステップ終了処理
			switch (step) {
			case STEP.LOGO:
				break;
			case STEP.TO_TITLE:
				break;
			}

			// 変更
			step = nextStep;
			nextStep = STEP.NONE;
			// Restarts the timer, so LOGO's waitTime is measured from the moment LOGO is entered.
			stepTimer = 0.0f;

			// ステップ開始処理
			switch (step) {
			case STEP.LOGO:
				break;
			case STEP.TO_TITLE:
				SequenceManager.Instance.ToTitle ();
				break;
			}
		}
	}
}
