/*
 * Runs the title screen with the same request-then-transition step machine as the menu. A button
 * press while the title animator is in UITitleLoop requests TO_MENU. TO_MENU's start asks
 * SequenceManager to go to the menu and immediately requests WAIT_MENU, where the screen stays. A
 * press during the intro instead fires the TitleLoop trigger to jump to the loop.
 */
using UnityEngine;

public class TitleManager
	: MonoBehaviour
{
	private enum STEP
	{
		NONE = -1,
		
		TITLE,
		
		TO_MENU,
		WAIT_MENU,

		NUM,
	};

	public Animator titleAnimator;

	/// <summary>
	/// Defaults to 0, which is TITLE, so the screen begins in TITLE without StartTitle ever
	/// running.
	/// </summary>
	private STEP		step;					// 現在のステップ
	private float		stepTimer;				// 現在のステップに入ってからの経過時間
	private STEP		nextStep    = STEP.NONE;// 次に遷移する予定のステップ、未定ならSTEP.NONE

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		// ステップ経過時間を進める
		stepTimer += Time.deltaTime;
		
		switch( step ) {
		case STEP.TITLE:		UpdateTitle();		break;
		case STEP.TO_MENU:		UpdateToMenu();		break;
		case STEP.WAIT_MENU:	UpdateWaitMenu();	break;
		}

		// 遷移要求があったのなら
		if( nextStep != STEP.NONE ) {
			// ステップを終了
			switch( step ) {
			case STEP.TITLE:		EndTitle();		break;
			case STEP.TO_MENU:		EndToMenu();	break;
			case STEP.WAIT_MENU:	EndWaitMenu();	break;
			}
			
			// ステップを移行
			step		= nextStep;
			nextStep	= STEP.NONE;
            stepTimer   = 0;
			
			// 移行先ステップを初期化
			switch( step ) {
			case STEP.TITLE:		StartTitle();		break;
			case STEP.TO_MENU:		StartToMenu();		break;
			case STEP.WAIT_MENU:	StartWaitMenu();	break;
			}
		}
	}
	
	void StartTitle()
	{
	}
	void UpdateTitle()
	{
	}
	void EndTitle()
	{
	}
	
	void StartToMenu()
	{
		SequenceManager.Instance.ToMenu();
		// Applied on the next frame; WAIT_MENU has no work, so the title stays idle from then on.
		nextStep		= STEP.WAIT_MENU;	
	}
	void UpdateToMenu()
	{
	}
	void EndToMenu()
	{
	}
	void StartWaitMenu()
	{
	}
	void UpdateWaitMenu()
	{
	}
	void EndWaitMenu()
	{
	}

	// インスペクターで、タイトルUpdate状態に対してイベント登録している
	public void StartButtonClicked()
	{
        // タイトルがループ状態ならメニューへ遷移
        int titleLayer = titleAnimator.GetLayerIndex("Base Layer");
        // Only the Base Layer is checked; any state other than UITitleLoop counts as still in the
        // intro.
        if (titleAnimator.GetCurrentAnimatorStateInfo(titleLayer).IsName("UITitleLoop")) {
			nextStep = STEP.TO_MENU;
        // 演出中に押したらループ状態へ飛ばす
        } else {
            titleAnimator.SetTrigger("TitleLoop");
        }
    }
}
