using UnityEngine;
using UnityEngine.UI;

public class NextLevelButton : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}

    /// <summary>
    /// Raises the static target score used by the next level load.
    /// </summary>
    public void SetNextLevel()
    {
        ScoreManager.SetNextLevel();
    }
}
