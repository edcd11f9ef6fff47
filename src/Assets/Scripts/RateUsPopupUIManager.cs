/*
 * Runs a five-star rating popup. Stars are kept on as a run starting from the first star, and the
 * confirm button is enabled while the first star is on. SubmitStars sends a full five-star rating
 * to bla.OpenStoreForVote; anything less goes to bla.NoVote and switches to the
 * Unfortunate_Content view.
 */
using UnityEngine;


public class RateUsPopupUIManager : MonoBehaviour {

    public static RateUsPopupUIManager Instance;

    [SerializeField]
    UIToggle[] rateusStars;
    [SerializeField]
    UIButton bConfirm;
    [SerializeField]
    NGUIMainBehaviour bla;

    void Awake()
    {
        Instance = this;
    }


	// Use this for initialization
	void Start () 
    {
        foreach (UIToggle t in rateusStars)
        {
            t.value = false;
        }
	}
	
	public void UpdateRateUsStars(Transform tToggled)
    {
        // The index comes from the last character of the toggled object's name, so a name ending
        // in 3 gives index 2. Turning a star on sets every earlier star, and turning it off clears
        // every later one. With all five on, turning off star 3 leaves stars 1 and 2 on.
        int toggleIndex = int.Parse(tToggled.name.Substring(tToggled.name.Length - 1)) - 1;
        for (int i = 0; i < rateusStars.Length; i++)
        {
            if (tToggled.GetComponent<UIToggle>().value)
            {
                if (i < toggleIndex)                                   
                    rateusStars[i].Set(true);
            }
            else
            {
                if (i > toggleIndex)
                    rateusStars[i].Set(false);
                 
            }
        }
        bConfirm.isEnabled = rateusStars[0].value;
    }

    public void SubmitStars()
    {
        if (rateusStars[4].value)
        {
            bla.OpenStoreForVote();
            transform.Find("HelpUs_Content").GetComponent<UI_popupAnimControl>().AnimateClose(null, transform.GetComponent<UIPanel>(), false);

        }
        else
        {
            bla.NoVote();
            transform.Find("HelpUs_Content").gameObject.SetActive(false);
            transform.Find("Unfortunate_Content").gameObject.SetActive(true);
            transform.Find("Unfortunate_Content").GetComponent<UI_popupAnimControl>().AnimateOpen();
        }
    }
    public void ShowRateus()
    {
        transform.Find("Unfortunate_Content").gameObject.SetActive(false);
        transform.Find("HelpUs_Content").gameObject.SetActive(true);
        transform.Find("HelpUs_Content").GetComponent<UI_popupAnimControl>().AnimateOpenEnableAlpha(transform.GetComponent<UIPanel>());
   
    }
}
