using UnityEngine;
using UnityEngine.UI;
using PreviewLabs;
using PlayerPrefs = PreviewLabs.PlayerPrefs;

public class LevelButton : ButtonClicksManager
{
    public Image myImage;
    public Text myText;
    public Button myButton;
    public Image lapsCompleted;
    public Image unlimitedSpeed;
    public GlobalVariables.LevelsList level = GlobalVariables.LevelsList.Level01;
		
	void OnEnable ()
	{
        // defino o texto do botão de acordo com o nivel (é diferente para cada um)
        if(level == GlobalVariables.LevelsList.Tutorial)  // o primeiro nivel
        {
            if (PlayerPrefs.GetBool("TutorialDone"))
                myText.text = "Tutorial";  // se já foi completado, mantém em tutorial
            else myText.text = "Get License";   // se não, coloco em "getlicense"
        }
        else
        {
            // Each level has one character in this flag string, indexed from level 1 at position
            // 0; a level past the string's length makes Substring throw.
            if (PlayerPrefs.GetString("LapsCompleted", "0000000000").Substring((int)level - 1, 1) == "1")
                lapsCompleted.color = new Color(1, 1, 1, 1);
            else lapsCompleted.color = new Color(1, 1, 1, 0.3f);

            // Same layout as the laps flags: one character per level, "1" meaning the badge is
            // earned.
            if (PlayerPrefs.GetString("UnlimitedSpeed", "0000000000").Substring((int)level - 1, 1) == "1")
                unlimitedSpeed.color = new Color(1, 1, 1, 1);
            else unlimitedSpeed.color = new Color(1, 1, 1, 0.3f);
        }
        // a classificação dos requisitos ("exp points" do jogador) é definida pelo sequenciamento dos niveis (maior nivel = maior experiencia precisa ter)
		if(PlayerPrefs.GetInt("PlayerExpLevel", 0) + 1 >= (int)level)
        {
            myText.color = myImage.color = new Color(1, 1, 1, 1);
            myButton.interactable = true;

            // The tutorial button has no badges, so they are only shown for other levels.
            if (level != GlobalVariables.LevelsList.Tutorial)
            {
                lapsCompleted.gameObject.SetActive(true);
                unlimitedSpeed.gameObject.SetActive(true);
            }
        }
        else
        {
            myText.color = myImage.color = new Color(1, 1, 1, 0.5f);
            myButton.interactable = false;

            lapsCompleted.gameObject.SetActive(false);
            unlimitedSpeed.gameObject.SetActive(false);
        }
    }
	
	/// <summary>
	/// Records the chosen level before the state change so the play state can read it.
	/// </summary>
	public override void TouchPhaseClick(){
        GlobalVariables.levelLoaded = level;
        menuController.SetGameState(GlobalVariables.GameStates.Play);
         
	} // click no botão
}
