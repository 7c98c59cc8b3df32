/// <summary>
/// グローバルデータを格納するスクリプト
/// </summary>
public class GlobalData
{
    // ====================================================================================================
    // 言語
    // ====================================================================================================
    // 言語
    public enum LANGUAGE
    {
        /// <summary>
        /// JP is 0, so it is also the default value of any uninitialized LANGUAGE variable.
        /// </summary>
        JP = 0,   // 日本語
        EN,       // 英語
        /// <summary>
        /// NUM marks the number of languages and is not returned by any getter here.
        /// </summary>
        NUM,      // 言語数
    };

    // 言語
    // 他の言語を追加する場合は、定義とswitch文の追加をお願いします
    public static LANGUAGE language
    {
        // The getter always returns JP, so each text property below yields its JP variant.
        get
        {
            return LANGUAGE.JP;
        }
    }

    // ====================================================================================================
    // アプリ名
    // ====================================================================================================
    // アプリ名（日本語）
    private static string appNameJP = "きになる猫";
    // アプリ名（英語）
    private static string appNameEN = "Sweet CATurday";

    // アプリ名
    public static string appName
    {
        get
        {
            // Each property switches on language and returns the matching private string. A value
            // without a case, such as NUM, falls through to the null return.
            switch (language)
            {
                case LANGUAGE.JP: return appNameJP;
                case LANGUAGE.EN: return appNameEN;
            }

            // Callers receive null for a language that has no case in this switch.
            return null;
        }
    }

    // ====================================================================================================
    // ハッシュタグ
    // ====================================================================================================
    // ハッシュタグ（日本語）
    private static string hashTagJP = "きになる猫";
    // ハッシュタグ（英語）
    private static string hashTagEN = "SweetCATurday";

    // ハッシュタグ
    public static string hashTag
    {
        get
        {
            // Follows the same switch pattern as appName, so adding a language means adding a case
            // here too.
            switch (language)
            {
                case LANGUAGE.JP: return hashTagJP;
                case LANGUAGE.EN: return hashTagEN;
            }

            return null;
        }
    }

    // ====================================================================================================
    // アプリURL
    // ====================================================================================================
    // アプリURL（日本語）
    private static string appURLJP = "http://catgames.example/kineco";
    // アプリURL（英語）
    private static string appURLEN = "http://catgames.example/kineco";

    // アプリURL
    public static string appURL
    {
        get
        {
            // Follows the same switch as the other properties, so a new language also needs a case
            // here.
            switch (language)
            {
                case LANGUAGE.JP: return appURLJP;
                case LANGUAGE.EN: return appURLEN;
            }

            return null;
        }
    }

    // ====================================================================================================
    // ステージ名
    // ====================================================================================================
    // ステージ名（日本語）
    private static string[] islandNamesJP = new string[]{
        "ボンボン島",
        "プリン島",
        "ネジネジ島",
        "グミ島",
        "マシュマロ島",
        "パフェ島",
        "ケーキ島",
        "シュー島",
        "パンケーキ島",
        "タワーケーキ島",
    };

    // ステージ名（英語）
    private static string[] islandNamesEN = new string[]{
        "Jawbreaker island",
        "Custard island",
        "Licorice island",
        "Gummy island",
        "Marshmallow island",
        "Sundae island",
        "Shortcake island",
        "Cream Puff island",
        "Pancake island",
        "Tower Cake island",
    };

    // ステージ名
    public static string[] islandNames
    {
        // Both name arrays hold ten entries in the same order, matching the ten stages counted in
        // SaveData.
        get
        {
            switch (language)
            {
                // The shared static array itself is returned, so any write into it changes the
                // names for every later read.
                case LANGUAGE.JP: return islandNamesJP;
                case LANGUAGE.EN: return islandNamesEN;
            }

            return null;
        }
    }
}
