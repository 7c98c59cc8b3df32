/*
 * Holds animal spawning and physics values in one scene component, reached through a static
 * Instance that is found on first use. OldAnimalManager copies the spawn time, the right-animal
 * probability and both prefab arrays from here only when overrideAnimalSettings is true.
 */
using UnityEngine;

public class AnimalSettings : MonoBehaviour
{
    [Tooltip("動物の設定をオーバーライドするか")]
    public bool overrideAnimalSettings = false;
    [Tooltip("動物が発生するまでの平均所要時間")]
    public float averageSpawnTime = 1.0f;
    [Tooltip("正解の動物（収穫可能）の発生確率")]
    public float spawnRightAnimalProbability = 0.8f;
    [Tooltip("成長するまでの所要時間")]
    public float grownTime = 3.0f;
    [Tooltip("成長後、落下するまでの所要時間")]
    public float fallingTime = 2.0f;
    [Tooltip("重力加速度")]
    public Vector3 gravity = new Vector3(0.0f, -9.8f, 0.0f);
    [Tooltip("正解の動物")]
    public GameObject[] rightAnimals;
    [Tooltip("不正解の動物")]
    public GameObject[] wrongAnimals;
    [Tooltip("体力（地面と接触可能な回数）")]
    public int health = 1;
    [Tooltip("どれだけはずむか。1でエネルギー損失なし")]
    public float bounciness = 1.0f;

    static AnimalSettings instance;
    /// <summary>
    /// Finds the component with FindObjectOfType on first access and caches it; when the scene has
    /// none it logs a warning and returns null, and the search runs again on each later access
    /// until one is found.
    /// </summary>
    public static AnimalSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = (AnimalSettings)FindObjectOfType(typeof(AnimalSettings));

                if (instance == null)
                {
                    Debug.LogWarning(typeof(AnimalSettings) + " was not found");
                }
            }

            return instance;
        }
    }
}
