/*
 * Runs a three-slot stage carousel. The object for stageArraySelection is parented under center,
 * and the objects for its neighbours, wrapping around the array, go under left and right. The
 * component's own Animator plays the slides through the ToLeft, ToRight and ToRightUnlock bools,
 * which stay set until ResetAnimator clears them. Requests to swap objects can be deferred to the
 * next Update through two flags, as the comment there explains. The selection is 0-based inside
 * and is exposed as a 1-based stage number to SequenceManager and the UI, so every lock check adds
 * one.
 */
using UnityEngine;

public class StageSelectManager : MonoBehaviour
{
	public Transform left;
	public Transform center;
	public Transform right;
	public GameObject[] stages;
	/// <summary>
	/// GetStageObject picks one of these two by array index % 2, so two adjacent unknown stages can
	/// be shown at the same time.
	/// </summary>
	[Tooltip("2つ以上先のロックされているステージオブジェクト。シームレスに画面を動かせるように、2つセット")]
	public GameObject[] questionStages;

	public static StageSelectManager Instance { get; private set; }
	void Awake ()
	{
		if( Instance ) {
			Destroy( this.gameObject );
			return;
		} 
		Instance = this;
	}
	
	// Unityオブジェクト
	private Animator	animator;
	// Left,Center,Rightは親子関係を設定するので、参照を保存する
	private GameObject	leftStage;
	/// <summary>
	/// These slot references are needed so a slot's previous object can be detached and hidden when
	/// that slot is refilled.
	/// </summary>
	private GameObject	centerStage;
	private GameObject	rightStage;

	/// <summary>
	/// Set by the SetCenterStage*InNextUpdate methods and consumed, then cleared, on the next
	/// Update.
	/// </summary>
	private bool		setCenterStageInNextUpdate;
	private bool		setCenterStageWithoutAnimationInNextUpdate;
	
	// ステージを参照するための添字
	private int stageArraySelection; // 0～配列要素数-1

	// Use this for initialization
	void Start()
	{
		animator = GetComponent<Animator>();
		setCenterStageInNextUpdate = false;
		setCenterStageWithoutAnimationInNextUpdate = false;
	}
	
	// Update is called once per frame
	void Update()
	{
		// アニメーションのコールバックメソッド内でオブジェクトの差し替えを行うと落ちるので、次の周に行わせる
		if( setCenterStageInNextUpdate ) {
			SetCenterStage();
			setCenterStageInNextUpdate = false;
		}
		if( setCenterStageWithoutAnimationInNextUpdate ) {
			SetCenterStageWithoutAnimation();
			setCenterStageWithoutAnimationInNextUpdate = false;
		}
	}

	public void InitStageSelectManager( int stage )
	{
		// stage is 1-based, so stage 1 becomes index 0. Only the center slot is refilled here;
		// left and right keep what they already hold.
		stageArraySelection = stage - 1;
        SetCenterStage();
    }
	void SetCenterStageInNextUpdate()
	{
		setCenterStageInNextUpdate = true;
	}
	void SetCenterStageWithoutAnimationInNextUpdate()
	{
		setCenterStageWithoutAnimationInNextUpdate = true;
	}

	void SetLeftStage()
	{
		GameObject oldLeft = leftStage;
		// 左オブジェクトを削除
		if( oldLeft != null ) {
			oldLeft.transform.SetParent( null, false );
			oldLeft.SetActive( false );
		}

		// Adding Length before the modulo keeps the result from going negative. With 10 stages,
		// index 0 wraps to 9.
		int newStageArrayIndex = ( stageArraySelection + stages.Length - 1 ) % stages.Length;

		// 追加
		leftStage = GetStageObject( newStageArrayIndex );
		leftStage.transform.SetParent( left, false );
		leftStage.SetActive( true );
		SetStageLoopAnimation( leftStage, SequenceManager.Instance.IsStageLocked( newStageArrayIndex + 1 ) );

		// 親子再設定で、左から追加したBGパーツの場合、中央参照を無効に
		if( centerStage == leftStage ) {
			centerStage = null;
		}
		if( rightStage == leftStage ) {
			rightStage = null;
		}
	}
	void SetCenterStage()
	{
		SetCenterStageBody( true );
	}
    void SetCenterStageWithoutAnimation()
	{
		SetCenterStageBody( false );
	}
	void SetCenterStageBody( bool setStageLoopAnimation )
	{
		GameObject oldCenter = centerStage;
		// 中央オブジェクトを削除
		if( oldCenter != null ) {
			// worldPositionStays is false, so the object's local transform values are kept as they
			// are when it is reparented.
			oldCenter.transform.SetParent( null, false );
			oldCenter.SetActive( false );
		}
		// 追加
		int newStageArrayIndex = stageArraySelection;
		centerStage = GetStageObject( newStageArrayIndex );
		centerStage.transform.SetParent( center, false );
		centerStage.SetActive( true );
		// newStageIndex+1がロックされていたら、ロック用アニメーション
		// チェックボタンによるunlockやデバッグタップなどはロックアニメーションをスキップできる
		if( setStageLoopAnimation ) {
			SetStageLoopAnimation( centerStage, SequenceManager.Instance.IsStageLocked( newStageArrayIndex + 1 ) );
		}

		// 親子再設定で、左から追加したBGパーツの場合、中央参照を無効に
		if( leftStage == centerStage ) {
			leftStage = null;
		}
		if( rightStage == centerStage ) {
			rightStage = null;
		}
	}
	void SetRightStage()
	{
		SetRightStageBody( true );
	}
	void SetRightStageWithoutAnimation()
	{
		SetRightStageBody( false );
	}
	void SetRightStageBody( bool setStageLoopAnimation )
	{
		GameObject oldRight = rightStage;
		// 右オブジェクトを削除
		if( oldRight != null ) {
			oldRight.transform.SetParent( null, false );
			oldRight.SetActive( false );
		}

		// 追加
		int newStageArrayIndex = ( stageArraySelection + 1 ) % stages.Length;
		rightStage = GetStageObject( newStageArrayIndex );
		rightStage.transform.SetParent( right, false );
		rightStage.SetActive( true );
		if( setStageLoopAnimation ) {
			SetStageLoopAnimation( rightStage, SequenceManager.Instance.IsStageLocked( newStageArrayIndex + 1 ) );
		}

		// 親子再設定で、左から追加したBGパーツの場合、中央参照を無効に
		if( leftStage == rightStage ) {
			leftStage = null;
		}
		if( centerStage == rightStage ) {
			centerStage = null;
		}
	}

	// 1始まりのステージ番号を返す
	public int GetStageSelectionForUI()
	{
		return stageArraySelection + 1;
	}

	public int GetStageSelection()
	{
		// ロックされているなら代わりに-1を返す
		if( SequenceManager.Instance.IsStageLocked( stageArraySelection+1 ) ) {
			return -1;
		}

		// アニメーション中（Idle以外）にタップした場合は無反応
		int baseLayer = animator.GetLayerIndex( "Base Layer" );	
		if( animator.GetCurrentAnimatorStateInfo(baseLayer ).IsName( "Idle" ) ) {
			return stageArraySelection + 1;
		} else {
			return -1;
		}
	}
	public GameObject GetSelectedStage()
	{
		int baseLayer = animator.GetLayerIndex( "Base Layer" );	
		if( animator.GetCurrentAnimatorStateInfo(baseLayer ).IsName( "Idle" ) ) {
			// Always taken from stages, never from questionStages, and it does not check the lock
			// state.
			return stages[ stageArraySelection ];
		} else {
			return null;
		}
	}

	public void ToPrev()
	{
		animator.SetBool( "ToLeft", true );
	}

	public void ToNext()
	{
		animator.SetBool( "ToRight", true );
	}
	public void ToNextUnlock()
	{
		animator.SetBool( "ToRightUnlock", true );
	}
	public void SelectPrev()
	{
		stageArraySelection = ( stageArraySelection + stages.Length - 1 ) % stages.Length;
	}
	public void SelectNext()
	{
		stageArraySelection = ( stageArraySelection + 1 )  % stages.Length;
	}

	public void HeaderIn()
	{
		MenuUIManager.Instance.HeaderIn();
	}
	public void HeaderOut()
	{
		MenuUIManager.Instance.HeaderOut();
	}
	public void TapIn()
	{
		// ロックされているステージならタップを表示しない。共有ボタンもロックされてたら有効にしない
		if( !SequenceManager.Instance.IsStageLocked( stageArraySelection+1 ) ) {
			MenuUIManager.Instance.TapIn();
			MenuUIManager.Instance.ShareButtonIn();
		}
	}
	public void TapOut()
	{
		if( !SequenceManager.Instance.IsStageLocked( stageArraySelection+1 ) ) {
			MenuUIManager.Instance.TapOut();
			MenuUIManager.Instance.ShareButtonOut();
		}
	}

	public void ResetAnimator()
	{
		animator.SetBool( "ToLeft", false );
		animator.SetBool( "ToRight", false );
		animator.SetBool( "ToRightUnlock", false );
	}

	// ステージのアニメーション制御（オブジェクト追加や削除に利用しているアニメーションではなく、むきだしオブジェクトのステージ背景アニメーション）
	public void StartSelectedStageWiatUnlockAnimation()
	{
		// Boolのようにon-offできれば楽だったが、wait->noneへ遷移できない仕様だったので、トリガー的なものにする
		Animator stageAnimator = stages[stageArraySelection].GetComponent<Animator>();
		stageAnimator.SetTrigger( "StageIdleLocked" ); // ロックされている場合はいるだけならロックアニメーション
		stageAnimator.enabled = true;
	}
	public void StartSelectedStageUnlockAnimation()
	{
		// Boolのようにon-offできれば楽だったが、wait->noneへ遷移できない仕様だったので、トリガー的なものにする
		Animator stageAnimator = stages[stageArraySelection].GetComponent<Animator>();
		stageAnimator.SetTrigger( "StageUnlock" );
		stageAnimator.enabled = true;
	}
	void SetStageLoopAnimation( GameObject stage, bool locked )
	{
		Animator stageAnimator = stage.GetComponent<Animator>();
		// Enabled every time because MenuManager.ToGame switches the chosen stage's Animator off.
		stageAnimator.enabled = true;
		if( locked ) {
			stageAnimator.SetTrigger( "StageLoopUnlock" ); // ロックされている場合はロックアニメーション
		} else {
			stageAnimator.SetTrigger( "StageLoop" );
		}
	}

	GameObject GetStageObject( int stageArrayIndex )
	{
		// Takes the 1-based stage number. Stages that report locked-and-question use the shared
		// placeholder objects instead of their own.
		if( SequenceManager.Instance.IsStageLockedAndQuestion( stageArrayIndex+1 ) ) {
			return questionStages[stageArrayIndex % 2];
		} else {
			return stages[stageArrayIndex];
		}
	}
}
