/*
 * Runs the menu scene as a step machine. Start picks the first step from SequenceManager: the
 * unlock sequence if a stage can be unlocked, otherwise the plain menu. Public methods such as
 * ToMenu, ToGame and ToEnding only record a request in nextStep. Each frame Update runs the
 * current step's update, then applies any request: it ends the old step, switches, clears the
 * request and timer, and starts the new step. Start handlers hand the work to the
 * StageSelectManager, MenuUIManager and SequenceManager singletons, and StartToGame requests
 * WAIT_GAME itself.
 */
using UnityEngine;

public class MenuManager : MonoBehaviour
{ 
	private enum STEP
	{
		NONE = -1,

		MENU,
		MENU_AFTER_UNLOCK,
		TO_GAME,
		WAIT_GAME,
		UNLOCK,
		TO_ENDING,

		NUM,
	};

	private STEP		step;				// 現在のステップ
	/// <summary>
	/// Written by the public To* methods and by StartToGame. Update applies it at most once per
	/// frame, so a request made inside a start handler takes effect on the following frame.
	/// </summary>
	private STEP		nextStep;			// 次に遷移する予定のステップ、未定ならSTEP.NONE
	private int			stageSelection;		// ゲームへ渡す選択ステージ
	private float		stepTimer;			// 現在のステップに入ってからの経過時間

	public static MenuManager Instance { get; private set; }
	void Awake ()
	{
		// Only the first instance becomes Instance. A later duplicate destroys its whole
		// GameObject, together with any other components on it.
		if( Instance ) {
			Destroy( this.gameObject );
			return;
		} 
		Instance = this;
	}
    
	// Use this for initialization
	void Start ()
	{
		// 初期化
		step = STEP.NONE;

		// アンロック可能ならアンロック演出へ、そうでないならメニュー画面のアニメーションへ
		SequenceManager sequenceManager = SequenceManager.Instance;
		int unlockableStage = sequenceManager.GetUnlockableStage(); // 今回アンロック可能なステージ
		// Any value above 0 is taken as a 1-based stage number. Selection is set one below it
		// because EndUnlock adds one. For example, unlockable 3 sets selection 2, the unlock
		// sequence starts centred on stage 2, and leaving UNLOCK moves the selection to 3.
		if(unlockableStage > 0) {
			sequenceManager.SetStageSelection(unlockableStage - 1);
			nextStep = STEP.UNLOCK;
			sequenceManager.SetStageUnlockStates(unlockableStage, true);
		} else {
			nextStep = STEP.MENU;
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ステップ経過時間を進める
		stepTimer += Time.deltaTime;

		// On the first frame step is NONE, so only the transition that Start requested happens.
		switch( step ) {
		case STEP.MENU:			UpdateMenu();			break;
		case STEP.TO_GAME:		UpdateToGame();			break;
		case STEP.WAIT_GAME:	UpdateWaitGame();		break;
		}

		if( nextStep != STEP.NONE ) {

			// ステップ終了
			switch( step ) {
			case STEP.MENU:			EndMenu();			break;
			case STEP.TO_GAME:		EndToGame();		break;
			case STEP.WAIT_GAME:	EndWaitGame();		break;
			// Leaving UNLOCK is what advances the stage selection, whichever step comes next.
			case STEP.UNLOCK:		EndUnlock();		break;
			}

			// ステップ変更
			step = nextStep;
			nextStep = STEP.NONE;
			stepTimer = 0;

			// ステップ開始
			switch( step ) {
			case STEP.MENU:				StartMenu();			break;
			case STEP.MENU_AFTER_UNLOCK:StartMenuAfterUnlock();	break;
			case STEP.TO_GAME:			StartToGame();			break;
			case STEP.WAIT_GAME:		StartWaitGame();		break;
			case STEP.UNLOCK:			StartUnlock();			break;
			case STEP.TO_ENDING:		StartToEnding();		break;
			}
		}
	}

	private void StartMenu()
	{
		// Passes the 1-based selection; InitStageSelectManager turns it into a 0-based array
		// index.
		StageSelectManager.Instance.InitStageSelectManager(SequenceManager.Instance.GetStageSelection());
		MenuUIManager.Instance.BeginMenu();
	}
	private void UpdateMenu()
	{

	}
	private void EndMenu()
	{

	}

	private void StartMenuAfterUnlock()
	{
		StageSelectManager.Instance.InitStageSelectManager(SequenceManager.Instance.GetStageSelection());
		MenuUIManager.Instance.BeginMenuAfterUnlock();
	}

	private void StartToGame()
	{
		SequenceManager sequenceManager = SequenceManager.Instance;
		// 選択したステージの先頭レベルを開始レベルにしてゲームへ
		sequenceManager.SetStageSelection(stageSelection);
		// GetStartLevel takes the 1-based stage number stored in stageSelection.
		sequenceManager.SetLevelSelection(sequenceManager.GetStartLevel(stageSelection));
		sequenceManager.ToGame();

		// The next frame moves to WAIT_GAME, which has no work, so the menu stays idle from then
		// on.
		nextStep = STEP.WAIT_GAME;
	}
	private void UpdateToGame()
	{

	}
	private void EndToGame()
	{

	}
	private void StartWaitGame()
	{

	}
	private void UpdateWaitGame()
	{

	}
	private void EndWaitGame()
	{	
	}

	// アンロック
	private void StartUnlock()
	{
		StageSelectManager.Instance.InitStageSelectManager(SequenceManager.Instance.GetStageSelection());
		MenuUIManager.Instance.BeginUnlock();
	}
	private void EndUnlock()
	{
		// ステージ選択を１進める
		SequenceManager.Instance.SetStageSelection(SequenceManager.Instance.GetStageSelection() + 1);
	}
	
	private void StartToEnding()
	{
		SequenceManager.Instance.ToEnding(0.5f);
	}

	public void ToMenu()
	{
		// アンロック中でないなら、通常メニューに戻る
		nextStep = STEP.MENU;
	}
	public void ToMenuAfterUnlock()
	{
		nextStep = STEP.MENU_AFTER_UNLOCK;
	}

	public void ToGame()
	{
		// ロックされて非表示のステージをタップしていた場合は無処理
		stageSelection = StageSelectManager.Instance.GetStageSelection();
		GameObject selectedStage = StageSelectManager.Instance.GetSelectedStage();
		// GetStageSelection returns -1 for a locked stage or while the selector animator is not in
		// Idle. GetSelectedStage returns null under the same Idle test. Passing this guard
		// therefore also means selectedStage came from the non-null branch.
		if(stageSelection <= 0) {
			return;
		}
		// ステージが確実に1つ以上ある状態であるこが保証されている動作

		// 選択したステージを移動して、Animatorを無効化
		selectedStage.transform.SetParent(GameManager.Instance.transform);
        // The stage is moved under GameManager before the step changes, and its Animator is
        // switched off so its loop animation stops moving it.
        GameManager.Instance.currentStage = selectedStage;

		Animator animator = selectedStage.GetComponent<Animator>();
		animator.enabled = false;

		// 暗転しながらゲームへ船出
		nextStep = STEP.TO_GAME;
	}

	public void ToEnding()
	{
		nextStep = STEP.TO_ENDING;
	}

	public void Share()
	{
		int stageSelection = StageSelectManager.Instance.GetStageSelection();
		// Uses the same -1 rule, so a share request on a locked stage or during a slide does
		// nothing.
		if(stageSelection > 0) {
			int level = SequenceManager.Instance.GetStartLevel(stageSelection);

            // 共有は別コルーチンで動かしておく
            StartCoroutine(Social.Instance.Share(stageSelection, level));
        }
	}
}
