/*
 * Controls the settings overlay. StartSystemMenu stores a completion callback, loads the BGM and
 * SE toggles from SequenceManager, shows the ending button only after at least one clear, and
 * plays SystemIn. EndSystemMenu saves and plays SystemOut; OnEndSystemOutAnimation then invokes
 * the stored callback. The toggles are inverted: isOn means the sound is off.
 */
using UnityEngine;
using UnityEngine.UI;

public class SystemUIManager : MonoBehaviour
{
	public Toggle			bgm;
	public Toggle			se;
	public GameObject		endButtonObject;
	public delegate void SystemMenuFinishedDelegate();
	SystemMenuFinishedDelegate systemMenuFinishedFuncs;
	
	public static SystemUIManager Instance { get; private set; }
	void Awake ()
	{
		if( Instance ) {
			Destroy( this.gameObject );
			return;
		} 
		Instance = this;
	}

	// Unityオブジェクト
	private Animator animator;

	// Use this for initialization
	void Start()
	{
		animator = GetComponent<Animator>();
		// ハンドラを登録。 OFF > AudioManager無効 / ON > AudioManager有効
		// すでに初期設定している数値が切り替わっただけでUI切り替えの処理呼出しがあるが、値には影響しないので起動時初期化も省略
		bgm.onValueChanged.AddListener((value) => {
			// Written to both AudioManager and SequenceManager, so the setting takes effect now
			// and is included when EndSystemMenu saves.
			AudioManager.Instance.BgmEnabled = !bgm.isOn;
			SequenceManager.Instance.bgmEnabled = !bgm.isOn;
			// Runs only when the toggle turns BGM back on; the music is stopped and then started
			// again.
			if( !bgm.isOn ) {
				AudioManager.Instance.StopBGM();
				AudioManager.Instance.StartBGM( true );
			}
		});
		se.onValueChanged.AddListener((value) => {
			AudioManager.Instance.SeEnabled = !se.isOn;
			SequenceManager.Instance.seEnabled = !se.isOn;
		});

		// エンディングボタン
		Button end = endButtonObject.GetComponent<Button>();
		end.onClick.AddListener(() => {
			// The button is disabled on the first click, so the ending is requested only once.
			end.enabled = false;
			MenuManager.Instance.ToEnding();	
			} );
	}
	
	// Update is called once per frame
	void Update()
	{
	
	}

	public void StartSystemMenu( SystemMenuFinishedDelegate onSystemMenuFinished )
	{
		systemMenuFinishedFuncs = onSystemMenuFinished;
		// システムメニュートグルスイッチの初期化
		bgm.isOn = !SequenceManager.Instance.bgmEnabled;
		se.isOn = !SequenceManager.Instance.seEnabled;
		// A clear count of 0 hides the ending button; any positive count shows it.
		endButtonObject.SetActive( SequenceManager.Instance.GetClearCount()>0 ); // 0の場合はボタン非表示
	
		animator.SetTrigger( "SystemIn" );
		GetComponent<CanvasGroup>().blocksRaycasts = true;
	}
	public void EndSystemMenu()
	{
		// 次の起動時に初期化を合わせるため、退出前に保存
		SequenceManager.Instance.SaveSaveData();
		
		GetComponent<CanvasGroup>().blocksRaycasts = false;
		animator.SetTrigger( "SystemOut" );
	}
	void OnEndSystemOutAnimation()
	{
		// The callback is kept after it runs and is replaced on the next StartSystemMenu.
		if( systemMenuFinishedFuncs != null ) {
			systemMenuFinishedFuncs();
		}
	}
	public void StartCredit()
	{
		animator.SetTrigger( "CreditsIn" );
	}
	public void EndCredit()
	{
		animator.SetTrigger( "CreditsOut" );
	}
}
