/*
 * Once game data has been refreshed, requests league stats a single time. If the result is ready,
 * it shows the cup object with the returned text passed through ArabicFixer.Fix; otherwise it
 * hides the cup. ShowCupInfoPanel opens the info panel and plays the first three particle effects,
 * and StopEffects stops them, so effects needs at least three entries.
 */
using UnityEngine;

public class LeaguesInformationDisplay : MonoBehaviour {

    bool checkedForCupInfo = false;

    [SerializeField] UIPanel LeaguesInfoPanel;
    [SerializeField] GameObject CupObject;
    [SerializeField] UILabel textInfo;
    [SerializeField] ParticleSystem[] effects;

	// Use this for initialization
	void Start () {
   
	}
	
	// Update is called once per frame
	void Update () {
        if (!checkedForCupInfo && GlobalGameObject.game.dataRefreshed)
        {
            checkedForCupInfo = true;
            GetCupInfo();
        }


    }

    void GetCupInfo()
    {
        // To refresh the info
        GlobalGameObject.game.api.GetLeagueStats((bool Ready, string text) => 
        {
            if (Ready)
            {
                CupObject.SetActive(true);
                textInfo.text = ArabicSupport.ArabicFixer.Fix( text );
            }
            else
            {
                CupObject.SetActive(false);
            }     

        });
    }
    public void ShowCupInfoPanel()
    {
        LeaguesInfoPanel.GetComponentInChildren<UI_popupAnimControl>().AnimateOpenEnableAlpha(LeaguesInfoPanel);
        effects[0].Play();
        effects[1].Play();
        effects[2].Play();
    }
    public void StopEffects()
    {
        effects[0].Stop();
        effects[1].Stop();
        effects[2].Stop();
    }

}
