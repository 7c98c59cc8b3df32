/*
 * Keeps player progress and settings in static fields and copies them to and from PlayerPrefs
 * under fixed keys. SetDefault resets the clear, start-level and unlock data in memory. Load
 * overwrites the fields from stored values or per-key defaults, and Save writes every field back.
 * When useFile is false, Load, Save and DeleteAll return at once. Stage and level indices start at
 * 0 in both the arrays and the keys.
 */
using UnityEngine;

/// <summary>
/// セーブデータを格納するスクリプト
/// </summary>
public class SaveData
{
    // フォーマットバージョン
    private const int formatVersion = 1;
    // 最大ステージ数
    private const int maxStages = 10;
    // 最大レベル数
    private const int maxLevels = 5;

    // ファイルを使用するかどうか
    [Tooltip("ファイルを使用するかどうか")]
    public static bool useFile = true;
    // BGM が有効かどうか
    [Tooltip("BGM が有効かどうか")]
    public static bool bgmEnabled;
    // SE が有効かどうか
    [Tooltip("SE が有効かどうか")]
    public static bool seEnabled;
    // 各レベルのクリア状態
    [Tooltip("各レベルのクリア状態")]
    public static bool[,] levelClearStates = new bool[maxStages, maxLevels];
    // ゲームのクリア回数
    [Tooltip("ゲームのクリア回数")]
    public static int clearCount;
    // ステージ選択
    [Tooltip("ステージ選択")]
    public static int stageSelection = 1;
    // 各ステージのプレイ開始レベル
    [Tooltip("各ステージのプレイ開始レベル")]
    public static int[] playStartLevels = new int[maxStages];
    // ステージのアンロック状態
    [Tooltip("ステージのアンロック状態")]
    public static bool[] stageUnlockStates = new bool[maxStages];

    // デフォルト値を設定
    public static void SetDefault()
    {
        // SetDefault leaves bgmEnabled, seEnabled, clearCount and stageSelection unchanged.
        for (int stageCnt = 0; stageCnt < maxStages; stageCnt++)
        {
            for (int levelCnt = 0; levelCnt < maxLevels; levelCnt++)
            {
                levelClearStates[stageCnt, levelCnt] = false;
            }

            playStartLevels[stageCnt] = 1;
            stageUnlockStates[stageCnt] = false;
        }

        // 最初のステージはアンロックしておく
        stageUnlockStates[0] = true;
    }

    // ファイルから読み込み
    public static void Load()
    {
        // ファイルを使用しない
        if (!useFile)
        {
            return;
        }

        // バージョン
        int version = UnityEngine.PlayerPrefs.GetInt("version", formatVersion);

        // 最新バージョン以外は処理を抜ける
        if (version != formatVersion)
        {
            // When the stored version differs, nothing is read and the fields keep their current
            // in-memory values.
            return;
        }

        // 各ステージ・各レベルのクリア状態
        for (int stageCnt = 0; stageCnt < maxStages; stageCnt++)
        {
            for (int levelCnt = 0; levelCnt < maxLevels; levelCnt++)
            {
                // For example, stage 2, level 4 uses the key levelClearState_2_4, and any stored
                // value above 0 reads as true.
                levelClearStates[stageCnt, levelCnt] = UnityEngine.PlayerPrefs.GetInt("levelClearState_" + stageCnt + "_" + levelCnt, 0) > 0 ? true : false;
            }

            // 開始レベル
            playStartLevels[stageCnt] = UnityEngine.PlayerPrefs.GetInt("playStartLevel_" + stageCnt, 1);

            // With no stored value, stage 0 defaults to unlocked and all other stages to locked,
            // matching SetDefault.
            stageUnlockStates[stageCnt] = UnityEngine.PlayerPrefs.GetInt("stageUnlockState_" + stageCnt, stageCnt == 0 ? 1 : 0) > 0 ? true : false;
        }

        // ステージ選択
        stageSelection = UnityEngine.PlayerPrefs.GetInt("stageSelection", 1);

        // BGM が有効かどうか
        bgmEnabled = UnityEngine.PlayerPrefs.GetInt("bgmEnabled", 1) > 0 ? true : false;

        // SE が有効かどうか
        seEnabled = UnityEngine.PlayerPrefs.GetInt("seEnabled", 1) > 0 ? true : false;

        // ゲームのクリア回数
        clearCount = UnityEngine.PlayerPrefs.GetInt("clearCount", 0);
    }

    // ファイルに書き込む
    public static void Save()
    {
        // ファイルを使用しない
        if (!useFile)
        {
            return;
        }

        // バージョン
        UnityEngine.PlayerPrefs.SetInt("version", formatVersion);

        // 各ステージ・各レベルのクリア状態
        for (int stageCnt = 0; stageCnt < maxStages; stageCnt++)
        {
            for (int levelCnt = 0; levelCnt < maxLevels; levelCnt++)
            {
                UnityEngine.PlayerPrefs.SetInt("levelClearState_" + stageCnt + "_" + levelCnt, levelClearStates[stageCnt, levelCnt] == true ? 1 : 0);
            }

            // 開始レベル
            UnityEngine.PlayerPrefs.SetInt("playStartLevel_" + stageCnt, playStartLevels[stageCnt]);

            // Booleans are stored as 1 or 0, which Load reads back with its greater-than-zero
            // test.
            UnityEngine.PlayerPrefs.SetInt("stageUnlockState_" + stageCnt, stageUnlockStates[stageCnt] == true ? 1 : 0);
        }

        // ステージ選択
        UnityEngine.PlayerPrefs.SetInt("stageSelection", stageSelection);

        // BGM が有効かどうか
        UnityEngine.PlayerPrefs.SetInt("bgmEnabled", bgmEnabled == true ? 1 : 0);

        // SE が有効かどうか
        UnityEngine.PlayerPrefs.SetInt("seEnabled", seEnabled == true ? 1 : 0);

        // ゲームのクリア回数
        UnityEngine.PlayerPrefs.SetInt("clearCount", clearCount);
    }

    // 全削除
    public static void DeleteAll()
    {
        if (!useFile)
        {
            return;
        }

        // Removes every PlayerPrefs key, not only the ones written here, and leaves the static
        // fields unchanged in memory.
        UnityEngine.PlayerPrefs.DeleteAll();
    }
}
