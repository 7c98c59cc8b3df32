using UnityEngine;
using UnityEngine.UI;

public class TitleAnimationController : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        // Plays the pressed animation once the title screen has moved into TO_GAME.
        if (TitleSceneManager.Instance.GetStep() == TitleSceneManager.STEP.TO_GAME)
        {
            Animator animator = GetComponent<Animator>();
            animator.SetBool("Pressed", true);
        }
    }
}
