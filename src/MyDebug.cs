/*
 * Copies log messages onto an on-screen Text when debug is on, and always passes them to the Unity
 * console as well. The static Log methods append the text and record the time. Update clears the
 * on-screen Text once duration seconds pass without a new message. The first instance to wake
 * becomes Instance.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// デバッグ
/// </summary>
public class MyDebug : MonoBehaviour
{
    public static MyDebug Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// When false, messages go only to the console, and Update never clears the on-screen text.
    /// </summary>
    public bool debug = false;                 // デバッグするかどうか
    public Text debugText = null;              // デバッグテキスト
    public float duration = 10;                // 表示時間（秒）
    private float lastPrintTime;               // 最後に出力した時間

    // 実体を1つだけにします
    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (debug == false)
        {
            return;
        }

        // 指定時間経ったらデバッグメッセージを消す
        if (Time.time > lastPrintTime + duration)
        {
            // After the timeout this assignment repeats every frame until a new message updates
            // lastPrintTime.
            Instance.debugText.text = string.Empty;
        }
    }

    public static void Log(string text)
    {
        if (Instance.debug == true)
        {
            // Messages are appended with no separator, so callers must add their own line breaks.
            Instance.debugText.text += text;
            Instance.lastPrintTime = Time.time;
        }

        Debug.Log(text);
    }

    public static void LogWarning(string text)
    {
        if (Instance.debug == true)
        {
            Instance.debugText.text += text;
            Instance.lastPrintTime = Time.time;
        }

        Debug.LogWarning(text);
    }

    public static void LogError(string text)
    {
        if (Instance.debug == true)
        {
            Instance.debugText.text += text;
            Instance.lastPrintTime = Time.time;
        }

        Debug.LogError(text);
    }
}
