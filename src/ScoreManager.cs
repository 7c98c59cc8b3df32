/*
 * Keeps the player's score, draws it every frame as two digit sprites capped at 99, and reports
 * that the level is cleared once the score reaches targetScore. targetScore is static, so it
 * persists across scene loads, and SetNextLevel raises it by one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public int score;
    public UnityEngine.UI.Image image10;
    public UnityEngine.UI.Image image01;

    public Sprite[] numberSprites = new Sprite[10];
    public static int targetScore = 10;

    public static ScoreManager Instance { get; private set; }

    // Use this for initialization
    void Awake()
    {
        // Later copies destroy their own GameObject, so Instance keeps pointing at the first one.
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        Instance = this;
    }
    
    // Use this for initialization
    void Start ()
    {
        score = 0;
    }
	
	// Update is called once per frame
	void Update ()
    {
        int s = score;
        if (s > 99)
        {
            s = 99;
        }
        image10.overrideSprite = numberSprites[s / 10];
        image01.overrideSprite = numberSprites[s % 10];
    }

    public bool Cleared()
    {
        return (score >= targetScore);
    }

    // ゲームクリア時に呼び出される
    public static void SetNextLevel()
    {
        // 次のレベルへ移行
        ++targetScore;
    }
}
