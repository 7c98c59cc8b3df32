/*
 * Shows the current target score as two digit sprites when the scene starts. The value is clamped
 * to 99, with the tens digit on image10 and the ones digit on image01.
 */
using UnityEngine;
using UnityEngine.UI;

public class OldStartText : MonoBehaviour
{
    public UnityEngine.UI.Image image10;
    public UnityEngine.UI.Image image01;

    public Sprite[] numberSprites = new Sprite[10];

    // Use this for initialization
    void Start ()
    {
        int s = ScoreManager.targetScore;
        if (s > 99)
        {
            s = 99;
        }
        // A target of 12, for example, shows sprites 1 and 2.
        image10.overrideSprite = numberSprites[s / 10];
        image01.overrideSprite = numberSprites[s % 10];
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
}
