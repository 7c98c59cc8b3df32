/*
 * Front end of the menu screen. It forwards button presses and horizontal flicks to
 * StageSelectManager and MenuManager, and holds the methods that the menu, header, tap and share
 * animations reach. The root Animator plays the in, out and unlock sequences. StartUI then
 * switches that Animator off, turns on the header animator and every button, and subscribes to
 * flicks; EndUI reverses all of this and plays AllOut. Header images are refreshed from the
 * selector's 1-based stage number each time HeaderIn runs. The flick subscription is also removed
 * and re-added around the system menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUIManager : MonoBehaviour
{
	private const int maxStages = 10;
	private const int maxLevels = 5;

	public GameObject		startButton;
	public GameObject		leftButton;
	public GameObject		rightButton;
	public GameObject		header;
	public GameObject		systemButton;
	public GameObject		shareButton;
	public Image			stageNameImage;
	public Image			stageNumberImage;
	public Image			levelImage;
	/// <summary>
	/// Indexed by stage number minus one, so stage 1 uses element 0. Serialized inspector arrays
	/// replace these default sizes.
	/// </summary>
	public Sprite[]			stageNameSprites		= new Sprite[maxStages];
	public Sprite[]			stageNumberSprites		= new Sprite[maxStages];
	/// <summary>
	/// Indexed by start level minus one, so level 1 uses element 0.
	/// </summary>
	public Sprite[]			levelSprites			= new Sprite[maxLevels];
	public Sprite			stageNameUnknownSprite;
	
	public static MenuUIManager Instance { get; private set; }
	void Awake ()
	{
		if( Instance ) {
			Destroy( this.gameObject );
			return;
		} 
		Instance = this;
	}
	
	private Animator animator;
	
	// Use this for initialization
	void Start()
	{
		animator = GetComponent<Animator>();
		// The header animation and the left, right and system buttons stay off until StartUI. The
		// start and share buttons are left as they were set up.
		header.GetComponent<Animator>().enabled		= false;
		SetButtonAndAnimationEnabled( leftButton,false );
		SetButtonAndAnimationEnabled( rightButton,false );
		SetButtonAndAnimationEnabled( systemButton,false );
	}

	// Update is called once per frame
	void Update()
	{
	}

	// ステートから呼ばれるメソッドはここに書いて、それぞれのマネージャに委譲する
	public void BeginMenu()
	{
		animator.SetTrigger( "AllIn" );
	}
	public void BeginMenuAfterUnlock()
	{
		animator.SetTrigger( "AllInUnlock" );
	}
	public void StartUI()
	{
		animator.enabled			= false;
		header.GetComponent<Animator>().enabled = true;

		// EndUI and OnStartSystemMenu unsubscribe this handler. Each subscription has to be paired
		// with one of them, because a second += would run OnFlickComplete twice per flick.
		TouchManager.Instance.FlickComplete += OnFlickComplete;

		SetButtonAndAnimationEnabled( startButton,true );
		SetButtonAndAnimationEnabled( leftButton,true );
		SetButtonAndAnimationEnabled( rightButton,true );
		SetButtonAndAnimationEnabled( systemButton,true );
		SetButtonAndAnimationEnabled( shareButton,true );
	}
	public void EndUI()
	{
		// 未クリアでタップしていた場合は処理しない
		int stageSelection = StageSelectManager.Instance.GetStageSelection();
		// This is the same -1 test that MenuManager.ToGame uses. When the tap is ignored there,
		// the menu also stays interactive here instead of playing AllOut.
		if(stageSelection <= 0) {
			return;
		}

		header.GetComponent<Animator>().enabled		= false;

		TouchManager.Instance.FlickComplete -= OnFlickComplete;

		SetButtonAndAnimationEnabled( startButton,false );
		SetButtonAndAnimationEnabled( leftButton,false );
		SetButtonAndAnimationEnabled( rightButton,false );
		SetButtonAndAnimationEnabled( systemButton,false );
		SetButtonAndAnimationEnabled( shareButton,false );
		
	    // StartUI switched the root Animator off, so it must be enabled again before the AllOut
	    // trigger can play.
	    animator.enabled	= true;
        animator.SetTrigger("AllOut");
    }
	public void BeginUnlock()
	{
        animator.SetTrigger("Unlock");
	}
	public void ToGame()
	{
		MenuManager.Instance.ToGame();
	}
	public void OnLeftButton()
	{
		StageSelectManager.Instance.ToPrev();
	}
	public void OnRightButton()
	{
		StageSelectManager.Instance.ToNext();
	}

	public void OnStartSystemMenu()
	{
		// システムスタート
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		
		// Flickをしないように
		TouchManager.Instance.FlickComplete -= OnFlickComplete;

		// OnEndSystemMenu is passed as the callback that SystemUIManager runs after its out
		// animation; it restores raycasts and flick input.
		SystemUIManager.Instance.StartSystemMenu(OnEndSystemMenu);
	}
	public void OnEndSystemMenu()
	{
		GetComponent<CanvasGroup>().blocksRaycasts = true;

		// Flickの検知開始
		TouchManager.Instance.FlickComplete += OnFlickComplete;
	}

	public void OnShareButton()
	{
		// ボタンが押されたら共有する
		MenuManager.Instance.Share();
	}


	public void HeaderIn()
	{
		// 画像の設定。ヘッダーのアニメーションをしながら設定を変更

		// ヘッダー画像の初期化。ステージ番号とレベルの画像を変更する
		SetStageImage();
		SetLevelImage();

		// ヘッダーが降りてきて中央で止まる
		header.GetComponent<Animator>().SetTrigger("HeaderIn");
	}
	public void HeaderOut()
	{
		// ヘッダーが画面外へに上がっていき、動きがなくなる
		header.GetComponent<Animator>().SetTrigger("HeaderOut");
	}

	public void TapIn()
	{
		startButton.GetComponent<Animator>().SetTrigger( "TapIn" );
	}
	public void TapOut()
	{
		TapButtonDisable();	// TapOutを呼んだ直後に動作してOutが上を向くので、直後に行っとく
		startButton.GetComponent<Animator>().SetTrigger( "TapOut" ); // TapButtonDisableはアニメーションで呼ばれている
	}
	// Animatorで呼ばれるように public にしている
	public void TapButtonEnable() { startButton.GetComponent<Button>().enabled = true; }
	public void TapButtonDisable() { startButton.GetComponent<Button>().enabled = false; }
	
	public void ShareButtonIn() { shareButton.GetComponent<Animator>().SetTrigger("ShareIN"); }
	public void ShareButtonOut()
	{
		ShareButtonDisable();   // TapOutを呼んだ直後に動作してOutが上を向くので、直後に行っとく
		shareButton.GetComponent<Animator>().SetTrigger("ShareOUT");
	}
	public void ShareButtonEnable() { shareButton.GetComponent<Button>().enabled = true; }
	public void ShareButtonDisable() { shareButton.GetComponent<Button>().enabled = false; }
	
	public void UnlockGoRight()
	{
		StageSelectManager.Instance.ToNextUnlock();
	}



	// 初期化で必ず初期値を設定している
	void SetButtonAndAnimationEnabled( GameObject buttonObject, bool enabled )
	{
		// ボタン
		Button button		= buttonObject.GetComponent<Button>();
		// Lets objects that lack a Button or an Animator go through without error, since Unity's
		// bool conversion is false for a missing component.
		if( button ) {
			button.enabled	= enabled;
		}
		// アニメーション
		Animator animator 	= buttonObject.GetComponent<Animator>();
		if( animator ) {
			animator.enabled = enabled;
		}
	}

	void SetStageImage()
    {
		// 画像設定 もしロックされていたらステージ画像を不明扉に
		int stageSelection = StageSelectManager.Instance.GetStageSelectionForUI();
		// For example, stage 3 uses element 2 of both stage sprite arrays.
		int arrayIndex = stageSelection - 1;
		// A locked stage shows the unknown name sprite, but still shows its own number sprite.
		if( SequenceManager.Instance.IsStageLocked( stageSelection ) ) {
			stageNameImage.overrideSprite = stageNameUnknownSprite;
		} else {
			stageNameImage.overrideSprite = stageNameSprites[arrayIndex];
		}
		// ロックに関係なくステージはおなじ
		stageNumberImage.overrideSprite = stageNumberSprites[arrayIndex];
	}

	void SetLevelImage()
	{
		int stageSelection = StageSelectManager.Instance.GetStageSelectionForUI();
		int startLevel = SequenceManager.Instance.GetStartLevel( stageSelection );
		// For example, start level 1 uses levelSprites[0]. The sprite is assigned even for a
		// locked stage; the lock only changes whether the image is visible.
		int arrayIndex = startLevel - 1;
		levelImage.overrideSprite = levelSprites[arrayIndex];
		// ロックされていたら表示しない
		if( SequenceManager.Instance.IsStageLocked( stageSelection ) ) {
			levelImage.enabled = false;
		} else {
			levelImage.enabled = true;
		}
	}

	void OnFlickComplete( object sender, FlickEventArgs e )
	{
		// 縦方向の移動が大きい場合は無視する
		if( Mathf.Abs( e.MovedDistance.y ) > Mathf.Abs( e.MovedDistance.x ) ) {
			return;
		}
		// A rightward flick (positive x) goes to the previous stage, and a leftward flick goes to
		// the next.
		if( e.MovedDistance.x > 0 ) {
			OnLeftButton();
			AudioManager.Instance.PlayCommonButtonClickedSE();
		} else if( e.MovedDistance.x < 0 ){
			OnRightButton();
			AudioManager.Instance.PlayCommonButtonClickedSE();
		}
	}
}
