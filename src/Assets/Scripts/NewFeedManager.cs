/*
 * Keeps the news feed button disabled until game data has been refreshed, then enables it and
 * fetches the news text. The image is requested only after the text arrives. Both fill the first
 * item of the table, and the new mark and button rotation show whether either part is flagged as
 * new. ShowNewsFeed records both as read in PlayerPrefs, clears the mark and rotation, and opens
 * the panel.
 */
using UnityEngine;

public class NewFeedManager : MonoBehaviour {

    [SerializeField] UIPanel newsFeedPanel;
    [SerializeField] UITable newsFeedTable;
    [SerializeField] GameObject newMark;
    [SerializeField] UIButton openNewsFeedButton;

    bool hasNewUpdate = false;

    bool checkedForNewsFeed = false;

    void Start() {
        openNewsFeedButton.isEnabled = false; 
    }
	
	// Update is called once per frame
	void Update () {
        if (!checkedForNewsFeed && GlobalGameObject.game.dataRefreshed )
        {
            checkedForNewsFeed = true;
            openNewsFeedButton.isEnabled = true;
            GetNewsFeedData();
        }
            
        
    }

    void GetNewsFeedData()
    {
        GlobalGameObject.game.api.GetNewsText((string newstext, bool textNewUpdate) =>
        {
            hasNewUpdate = textNewUpdate;
            newMark.SetActive(hasNewUpdate);

            GlobalGameObject.game.api.GetNewsImage((Texture2D newsImage, bool imageNewUpdate) =>
            {
                newsFeedTable.GetChildList()[0].GetComponent<UI_NewsFeedItem>().FillItemUI(newsImage, newstext);
                // Same as imageNewUpdate || textNewUpdate, so text that is not new with an image
                // that is new still gives true.
                hasNewUpdate = imageNewUpdate ? true : textNewUpdate ;
                newMark.SetActive(hasNewUpdate);
                openNewsFeedButton.GetComponent<TweenRotation>().enabled = hasNewUpdate;

            });
        });
    }

    public void ShowNewsFeed()
    {
        if (!checkedForNewsFeed)
            return;

        PlayerPrefs.SetInt("NewFeedTextRead", 1);
        PlayerPrefs.SetInt("NewFeedImageRead", 1);
        newMark.SetActive(false);
        openNewsFeedButton.GetComponent<TweenRotation>().enabled = false;
        openNewsFeedButton.transform.rotation = Quaternion.identity;
        newsFeedPanel.transform.GetComponentInChildren<UI_popupAnimControl>().AnimateOpenEnableAlpha(newsFeedPanel);
    }
}
