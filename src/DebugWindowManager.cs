/*
 * Backs a debug panel. The sliders cache a cleared stage and level, which the button writes into
 * SequenceManager and saves. Other public methods, called from the UI, reset the save data, raise
 * the score to the clear score, or copy the immortal toggle into GameManager.
 */
using UnityEngine.UI;

using UnityEngine;
using UnityEngine.SceneManagement;

public class DebugWindowManager : MonoBehaviour
{
    public Toggle immortalToggle;

    public Slider clearedStageSlider;
    public Text clearedStageText;

    public Slider clearedLevelSlider;
    public Text clearedLevelText;

    public Button setClearedStageAndLevelButton;

    int clearedStage;
    int clearedLevel;

    // Use this for initialization
    void Start ()
    {
        // The sliders only cache their values; nothing is applied until the button is pressed.
        clearedStageSlider.onValueChanged.AddListener( ( float value ) => {
            // The cast truncates toward zero.
            clearedStage = (int)value;
        } );

        if( clearedStageText != null )
        {
            clearedStageSlider.onValueChanged.AddListener( ( float value ) => {
                clearedStageText.text = value.ToString();
            } );
        }

        clearedLevelSlider.onValueChanged.AddListener( ( float value ) => {
            clearedLevel = (int)value;
        } );

        if( clearedLevelText != null )
        {
            clearedLevelSlider.onValueChanged.AddListener( ( float value ) => {
                clearedLevelText.text = value.ToString();
            } );
        }
        
        // The values are overridden first and then saved.
        setClearedStageAndLevelButton.onClick.AddListener(() => {
            SequenceManager.Instance.OverrideClearedStageAndLevel( clearedStage, clearedLevel );
            SequenceManager.Instance.SaveSaveData();
        });
    }
	
	// Update is called once per frame
	void Update ()
    {
        
	}

    public void DeleteSaveData()
    {
        // Everything is deleted first, then the defaults are written back.
        SaveData.DeleteAll();
        SaveData.SetDefault();
    }

    public void ForceClear()
    {
        var gameManager = GameManager.Instance;

        while ( gameManager.GetScore() < gameManager.GetClearScore() )
        {
            // Each call passes animal index 0.
            gameManager.IncrementScore( 0 );
        }
    }

    public void SetImmortal()
    {
        GameManager.Instance.immortal = immortalToggle.isOn;
    }
}
