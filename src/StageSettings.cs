/*
 * Holds the per-stage, per-level tuning table, 10 stages by 5 levels, parsed from CSV text. Start
 * either parses a bundled text asset at once or starts a download from url. Update then waits for
 * the download, a download error or the timeout, and parses the downloaded text or falls back to
 * the bundled file. IsReady turns true only after a parse has filled the table.
 */
using UnityEngine;
using System.Globalization;

/// <summary>
/// One row of the table; a field's length rules hold only where Load checked them.
/// </summary>
public class StageSetting {

    public int                          clearScore { get; set; }        // 現ステージでのクリアスコア
    public float                        targetRate { get; set; }        // ターゲット動物の出現比率
    public string[]                     targetAnimalNames;              // ターゲット動物の Prefab ファイル名
    public float[]                      targetAnimalRates;              // ターゲット動物の出現比率
    public float                        emptyRate { get; set; }         // はずれ(空付き)の出現比率
    public string[]                     fakeAnimalNames;                // はずれ動物の Prefab ファイル名
    public float[]                      fakeAnimalRates;                // はずれ動物の出現比率

    public float                        spawnIntervalMin { get; set; }  // ポットの出てくるリズムの最小間隔
    public float                        spawnIntervalMax { get; set; }  // ポットの出てくるリズムの最大間隔

    public float                        growingTime { get; set; }       // 苗が実となるまでの時間
    public float                        ripeTime { get; set; }          // 実が熟するまでの時間
    public float                        scale { get; set; }             // ポットの大きさ
}

public class StageSettings : MonoBehaviour {
    private const int numStages = 10;
    private const int numLevels = 5;

    public static StageSettings Instance { get; private set; }

    /// <summary>
    /// When true, data comes from url and the bundled csvFile is used only if the download fails or
    /// the parsed text has errors.
    /// </summary>
    public bool     loadFromUrl = false;
    public string   url;
    public string   csvFile;
    public float    urlAccessTimeout = 10.0f;

    /// <summary>
    /// Null until a Load runs; each Load replaces it with a new array.
    /// </summary>
    private StageSetting[,] stageSettings;

    private WWW     www;
    private bool    isReady = false;
    private float   urlAccessStartTime;


    void Awake()
    {
        if (Instance != null) {
            Destroy( gameObject );
        }
        else {
            Instance = this;
        }
    }

    // Use this for initialization
    void Start () {

        // Unlike the download path, the bundled path runs outside a try block, so a parse
        // exception here is not caught.
        if (loadFromUrl) {
            urlAccessStartTime = Time.time;
            www = new WWW( url );
            isReady = false;
        }
        else {
            Load( Resources.Load<TextAsset>( csvFile ).text );
            isReady = true;
        }
    }
    
    // Update is called once per frame
    void Update () {
        if (!isReady) {
            // Exceptions from Load are caught and logged, and success stays false, which triggers
            // the fallback below.
            if (www.isDone && string.IsNullOrEmpty( www.error )) {
                bool success = false;
                try {
                    success = Load( www.text );
                }
                catch (System.Exception e) {
                    MyDebug.LogError( e.ToString() );
                }
                finally {
                    www.Dispose();
                }

                if (success) {
                    MyDebug.Log( "Successfully loaded data from " + url );
                }
                else {
                    MyDebug.LogWarning( "Failed to load data from " + url );
                    // The table is rebuilt from the bundled file, so rows parsed from the bad
                    // download are discarded.
                    Load( Resources.Load<TextAsset>( csvFile ).text );
                }
                isReady = true;
            }
            else if ((www.isDone && !string.IsNullOrEmpty( www.error )) ||
                urlAccessStartTime + urlAccessTimeout < Time.time) {
                // Reached on a download error or once urlAccessTimeout seconds have passed since
                // Start; with the default 10, a download still running at 10 seconds is dropped.
                MyDebug.LogWarning( "Could not download data from " + url );
                www.Dispose();
                Load( Resources.Load<TextAsset>( csvFile ).text );
                isReady = true;
            }
        }
    }

    /// <summary>
    /// Returns false on any out-of-range row, length mismatch or missing cell, but still keeps
    /// every row it parsed. Non-numeric fields throw, and so do rows with fewer than 14 columns.
    /// </summary>
    public bool Load(string text)
    {
        bool success = true;

        bool[,] defined = new bool[numStages, numLevels];
        stageSettings = new StageSetting[numStages, numLevels];

        // Example: "1,1,...\r\n" trims to "1,1,...", gains a trailing "\n" and splits into the row
        // and an empty string. The empty string is then skipped by the column check below.
        string[] lines = (text.Trim().Replace( "\r", string.Empty ) + "\n").Split( '\n' );
        foreach (string line in lines) {

            // Lines starting with # are comments, such as a header row.
            if (line.StartsWith( "#" )) {
                continue;
            }

            string[] items = line.Split( ',' );

            // Skips blank lines and lines whose first cell is empty.
            if (items.Length < 2 || items[0].Length <= 0) {
                continue;
            }

            int index = 0;
            // Column order: stage, level, clearScore, targetRate, emptyRate, target names, target
            // rates, fake names, fake rates, spawnIntervalMin, spawnIntervalMax, growingTime,
            // ripeTime, scale.
            int stage = int.Parse( items[index++] );
            int level = int.Parse( items[index++] );

            // An out-of-range row is skipped.
            if (stage < 1 || stage > numStages || level < 1 || level > numLevels) {
                MyDebug.LogError( "invalid stage or level." );
                success = false;
                continue;
            }

            StageSetting stageSetting = new StageSetting();
            stageSetting.clearScore = int.Parse( items[index++] );
            stageSetting.targetRate = float.Parse( items[index++], CultureInfo.InvariantCulture );
            stageSetting.emptyRate = float.Parse( items[index++], CultureInfo.InvariantCulture );

            // Names and rates are semicolon lists matched by position, for example "a;b" with
            // "0.7;0.3".
            stageSetting.targetAnimalNames = items[index++].Trim().Split( ';' );
            string[] targetAnimalRatesString = items[index++].Trim().Split( ';' );
            stageSetting.targetAnimalRates = new float[targetAnimalRatesString.Length];
            for (int i = 0; i < targetAnimalRatesString.Length; ++i) {
                stageSetting.targetAnimalRates[i] = float.Parse( targetAnimalRatesString[i], CultureInfo.InvariantCulture );
            }
            // A mismatch is logged and fails the load, but the row is still stored.
            if (stageSetting.targetAnimalNames.Length != stageSetting.targetAnimalRates.Length) {
                MyDebug.LogError( "length of target animal names is not equal to length of target animal rates." );
                success = false;
            }

            stageSetting.fakeAnimalNames = items[index++].Trim().Split( ';' );
            string[] fakeAnimalRatesString = items[index++].Trim().Split( ';' );
            stageSetting.fakeAnimalRates = new float[fakeAnimalRatesString.Length];
            for (int i = 0; i < fakeAnimalRatesString.Length; ++i) {
                stageSetting.fakeAnimalRates[i] = float.Parse( fakeAnimalRatesString[i], CultureInfo.InvariantCulture );
            }
            if (stageSetting.fakeAnimalNames.Length != stageSetting.fakeAnimalRates.Length) {
                MyDebug.LogError( "length of fake animal names is not equal to length of fake animal rates." );
                success = false;
            }

            stageSetting.spawnIntervalMin = float.Parse( items[index++], CultureInfo.InvariantCulture );
            stageSetting.spawnIntervalMax = float.Parse( items[index++], CultureInfo.InvariantCulture );
            stageSetting.growingTime = float.Parse( items[index++], CultureInfo.InvariantCulture );
            stageSetting.ripeTime = float.Parse( items[index++], CultureInfo.InvariantCulture );
            stageSetting.scale = float.Parse( items[index++], CultureInfo.InvariantCulture );

            // A duplicate stage and level overwrites the earlier row, so the last one wins; it is
            // only warned about.
            stageSettings[stage - 1, level - 1] = stageSetting;

            if (defined[stage - 1, level - 1]) {
                MyDebug.LogWarning( "stage " + stage + " level " + level + " is defined more than once" );
            }
            else {
                defined[stage - 1, level - 1] = true;
            }
        }

        // Every one of the 50 cells must be defined, or the load counts as failed.
        for (int stage = 1; stage <= numStages; ++stage) {
            for (int level = 1; level <= numLevels; ++level) {
                if (!defined[stage - 1, level - 1]) {
                    MyDebug.LogError( "stage " + stage + " level " + level + " is not defined" );
                    success = false;
                }
            }
        }

        return success;
    }

    public StageSetting GetStageSetting(int stage, int level)
    {
        // Stage and level are 1-based, and the result is null for a cell no row defined.
        return stageSettings[stage - 1, level - 1];
    }

    public bool IsReady()
    {
        return isReady;
    }
}
