/*
 * Shows the leaderboard popup and the player's own rank panel. ToggleShow, guarded by
 * menuManager's ReadyToChange lock, either opens the menu or fades it out. Opening closes other
 * popups, calls RedrawLeaderboards and plays the position tween. Both directions then refresh the
 * Elo slider, label, avatar and tier sprites. RedrawLeaderboards clears the grid and, depending on
 * myRank, fetches either the players around this one or the top players, adding one row per entry
 * through AddLeaderboardItem; the fade-in comes from the blur-capture callback in ChangeBlurTex,
 * and CenterOnMe scrolls to the player's row.
 */
using System.Collections;
using System.Collections.Generic;
using KiiCorp.Cloud.Storage;
using UnityEngine;
using static GlobalGameObject;

/// <summary>
/// Pairs a rank with the sprites it lights; ToggleShow treats list position as tier order and
/// switches on entries 0 up to the reached tier.
/// </summary>
[System.Serializable]
public class LeaderBoardRankSprites
{
	public EloRank rank;
	public List<UISprite> Sprites;
	
}

public class NGUILeaderboardsBehaviour : MonoBehaviour
{
	public MenuManager menuManager;
	public UIPanel leaderboardMenu;
	public UIGrid grid;
	public GameObject leaderboardItem;
	public NGUINotificationBehaviour NotificationPopup;
	public NGUIFriendBehaviour FriendPopup;
	public TweenPosition tweenPos;
	
	public UISlider RankSlider;
	public UILabel EloLable;
	public UISprite RankAvatarSprite;
	public UISprite Avatar;

	public GameObject sgold;

	/// <summary>
	/// Needs at least three entries in ascending tier order: Gold reads indexes 0 to 2 and None
	/// reads index 0.
	/// </summary>
	public List<LeaderBoardRankSprites> EnableRankSprites;
	

    /// <summary>
    /// True loads the players around this one; false loads the top list.
    /// </summary>
    private bool myRank = true;

    private void Awake()
    {
        leaderboardItem.SetActive(false);
    }

    public void ToggleShow()
    {
        if (!menuManager.ReadyToChange)
        {
            return;
        }

        // The outdated-version and no-sync paths return without taking the menu lock or touching
        // the rank display.
        if (game.outdatedVersion)
        {
            game.PromptForUpdate();
        }
        else if (!game.dataRefreshed)
        {
            game.ShowMessage("Couldn't sync your rank, Make sure you have an internet connection");
        }
        else
        {
            // Opens only when fully hidden and closes only when fully visible; mid-fade it does
            // neither, but still takes the lock and refreshes the rank display below.
            if (leaderboardMenu.alpha == 0)
            {
                if (menuManager.CurrentPopup.GetComponent<UIPanel>().alpha == 1)
                {
                    menuManager.ChangePopup(menuManager.CurrentPopup);
                }
                NotificationPopup.CloseNofiticationMenu();
                FriendPopup.Hide();
                // Alpha is not raised here; the fade-in is started by the blur-capture callback
                // inside RedrawLeaderboards.
                RedrawLeaderboards();
                if (tweenPos != null)
                {
                    tweenPos.Toggle();
                    // ResetToBeginning after Toggle makes the opening motion play from its start.
                    tweenPos.ResetToBeginning();
                }
            }
            else if (leaderboardMenu.alpha == 1)
            {
                TweenAlpha.Begin(leaderboardMenu.gameObject, 0.15f, 0);

                if (tweenPos != null)
                {
                    tweenPos.Toggle();
                }
            }

            menuManager.ReadyToChange = false;
            menuManager.Invoke("CanChangeMenu", menuManager.MenuToggleInterval);
            sgold.SetActive(game.storeManager.HasPremiumPack());

            Debug.Log("pppppppppppppppppppppppppppp" + game.elo);
            RankSlider.value = game.FillSliderByElo(game.elo);
            // Below 1500 the label shows progress, so 1200 reads "1200/1500"; at 1500 or more,
            // only the number is shown.
            if (game.elo<1500)
            {
                EloLable.text = game.elo+"/1500";
            }
            else
            {
                EloLable.text = game.elo.ToString();
            }
            Avatar.spriteName = "avatar" + game.storeManager.AvatarIndex;
          
            
            // All tier sprites are switched off first, then the switch lights them cumulatively:
            // Bronze lights entry 0, Silver entries 0 to 1, Gold entries 0 to 2. None hides the
            // avatar badge and leaves entry 0 off.
            for (int i = 0; i < EnableRankSprites.Count; i++)
            {
                for (int j = 0; j < EnableRankSprites[i].Sprites.Count; j++)
                {
                    EnableRankSprites[i].Sprites[j].enabled = false;
                }
            }
            switch (game.GetEloRank(game.elo))
            {		
	            case EloRank.Bronze:
		            Debug.Log("1");
		            RankAvatarSprite.enabled = true;
		            RankAvatarSprite.spriteName = EloRank.Bronze.ToString();
		            for (int i = 0; i < 1; i++)
		            {
			            for (int j = 0; j < EnableRankSprites[i].Sprites.Count; j++)
			            {
				            EnableRankSprites[i].Sprites[j].enabled = true;
			            }
		               
		            }
		            break;
	            case EloRank.Silver:
		            Debug.Log("11");
		            RankAvatarSprite.enabled = true;
		            RankAvatarSprite.spriteName = EloRank.Silver.ToString();
		            for (int i = 0; i < 2; i++)
		            {
			            for (int j = 0; j < EnableRankSprites[i].Sprites.Count; j++)
			            {
				            EnableRankSprites[i].Sprites[j].enabled = true;
			            }
		               
		            }
		            break;
	            case EloRank.Gold:
		            
		            RankAvatarSprite.enabled = true;
		            RankAvatarSprite.spriteName = EloRank.Gold.ToString();
		            for (int i = 0; i < 3; i++)
		            {
			            for (int j = 0; j < EnableRankSprites[i].Sprites.Count; j++)
			            {
				            EnableRankSprites[i].Sprites[j].enabled = true;
			            }
		               
		            }
		            break;
	            case EloRank.None:
		            RankAvatarSprite.enabled = false;
		            for (int j = 0; j < EnableRankSprites[0].Sprites.Count; j++)
		            {
			            EnableRankSprites[0].Sprites[j].enabled = false;
		            }
		            
		            break;
            }
         
        
        }
    }

    /// <summary>
    /// Waits three end-of-frames before capturing the blur; the callback is the only place that
    /// fades leaderboardMenu in.
    /// </summary>
    private IEnumerator ChangeBlurTex()
    {
        yield return new WaitForEndOfFrame(); //pixels not ready on the first frame

        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        game.GetComponent<UnityStandardAssets.ImageEffects.GenerateBlur>().Capture(delegate(Texture tex)
        {
            TweenAlpha.Begin(leaderboardMenu.gameObject, 0.15f, 1);
        });
    }

    /// <summary>
    /// Waits a frame, repositions the grid, then waits another so row positions are settled. The
    /// row's offset is its position plus the grid's, raised 50 units, and the scroll panel moves by
    /// its negative: a row at y -400 in a grid at y 0 gives -350, so the panel moves to y 350.
    /// </summary>
    private IEnumerator CenterOnMe(Transform target)
    {
        yield return new WaitForEndOfFrame();

        UIPanel panel = grid.transform.parent.GetComponent<UIPanel>();
        grid.Reposition();
        yield return new WaitForEndOfFrame();

        Vector3 localOffset = target.localPosition + target.parent.localPosition;
        localOffset.y += 50;

        panel.transform.localPosition = -localOffset;
        Debug.Log(panel.clipOffset);
    }

    /// <summary>
    /// Unlike ToggleShow, it does not take the menu lock and does not refresh the rank display.
    /// </summary>
    internal void Hide()
    {
        if (leaderboardMenu.alpha == 0)
        {
            return;
        }

        TweenAlpha.Begin(leaderboardMenu.gameObject, 0.15f, 0);
        if (tweenPos != null)
        {
            tweenPos.Toggle();
        }
    }

    private void RedrawLeaderboards()
    {
        // The blur capture starts before the server call, so the menu can fade in while rows are
        // still loading; old rows are destroyed at the end of the frame.
        StartCoroutine(ChangeBlurTex());
        //Remove all children
        foreach (Transform t in grid.transform)
        {
            if (t.gameObject.activeSelf)
            {
                Destroy(t.gameObject);
            }
        }

        // Rows come in order: players before this one, then this player's own row built from local
        // data with an empty id, then players after. Scrolling to the player's row happens only
        // when more than three rows precede it.
        if (myRank)
        {
            NetworkLoadingBehaviour.Instance.StartLoading(false);
            game.api.GetSurroundingLeaderbords(delegate(
                BeloteAPI.GetSurroundingLeaderboardsResponse response)
            {
                NetworkLoadingBehaviour.Instance.EndLoading();
                if (response.error == null)
                {
                    for (int i = 0; i < response.beforeMe.Count; i++)
                    {
                        AddLeaderboardItem(response.beforeMe[i].id, response.beforeMe[i].name, response.beforeMe[i].activeAvatar, response.beforeMe[i].elo, response.beforeMe[i].isPremium,
                            response.beforeMe[i].id == KiiUser.CurrentUser.ID);
                    }
                    Transform myT = AddLeaderboardItem(string.Empty, game.userName, game.storeManager.AvatarIndex, game.elo, game.storeManager.HasPremiumPack(), true);
                    for (int i = 0; i < response.afterMe.Count; i++)
                    {
                        AddLeaderboardItem(response.afterMe[i].id, response.afterMe[i].name, response.afterMe[i].activeAvatar, response.afterMe[i].elo, response.afterMe[i].isPremium,
                            response.afterMe[i].id == KiiUser.CurrentUser.ID);
                    }
                    grid.enabled = true;

                    if (response.beforeMe.Count > 3)
                    {
                        StartCoroutine(CenterOnMe(myT));
                    }
                }
                else
                {
                    game.ShowMessage("Error loading leaderboards");
                }
            });
        }
        else
        {
            // The loop index is passed so each row shows its position and medal; the grid is laid
            // out at once and the scroll view is reset to its start.
            NetworkLoadingBehaviour.Instance.StartLoading(false);
            game.api.GetTopLeaderbords(delegate(BeloteAPI.GetTopLeaderboardsResponse response)
            {
                NetworkLoadingBehaviour.Instance.EndLoading();
                if (response.error == null)
                {
                    for (int i = 0; i < response.topPlayers.Count; i++){
                        AddLeaderboardItem(response.topPlayers[i].id, response.topPlayers[i].name,  response.topPlayers[i].activeAvatar, response.topPlayers[i].elo, response.topPlayers[i].isPremium, response.topPlayers[i].id == KiiUser.CurrentUser.ID, i);
                    }

                    grid.enabled = true;
                    grid.Reposition();
                    grid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
                }
                else
                {
                    game.ShowMessage("Error loading leaderboards");
                }
            });
        }
    }

    /// <summary>
    /// The rank argument is an Elo value: it fills the Rank label and picks the tier badge. The
    /// player's own row gets no profile listener and has its name and Elo text 4 points larger. An
    /// indexOrder of 0 or more shows a one-based position, with gold, silver and bronze medals for
    /// indexes 0, 1 and 2; the default -1 hides both.
    /// </summary>
    private Transform AddLeaderboardItem(string id, string name, int avatarIndex, int rank, bool _isPremium, bool isMyProfile = false, int indexOrder = -1)
    {
        Transform cur = NGUITools.AddChild(grid.gameObject, leaderboardItem).transform;
        cur.gameObject.SetActive(true);

        UILabel label = cur.Find("labels/Name").GetComponent<UILabel>();
        label.text = name;
        
        //premium
        GameObject premiumMark = cur.Find("avatarFrame/s_gold").gameObject;
        if (premiumMark!=null) premiumMark.SetActive(_isPremium);
        
        EloRank r = game.GetEloRank(rank);
        //rank
        var rankS = cur.Find("avatarFrame/avatar/Rank").GetComponent<UISprite>();
        switch (r)
        {
	        case EloRank.Bronze:
		        rankS.enabled = true;
		        rankS.spriteName = EloRank.Bronze.ToString();
		        break;
	        case EloRank.Silver:
		        rankS.enabled = true;
		        rankS.spriteName = EloRank.Silver.ToString();
		        break;
	        case EloRank.Gold:
		        rankS.enabled = true;
		        rankS.spriteName = EloRank.Gold.ToString();
		        break;
	        case EloRank.None:
		        rankS.enabled = false;
		        break;
        }

        Transform avatarT = cur.FindDeepChild("avatar");
        avatarT.GetComponent<UISprite>().spriteName = "avatar" + avatarIndex;
        
        if (!isMyProfile){
            AddProfileListener(avatarT.GetComponent<UIButton>(), id);
        }
        else{
            label.fontSize += 4;
        }

        label = cur.Find("labels/Rank").GetComponent<UILabel>();
        label.text = rank + "";
        if (isMyProfile)
        {
	        label.fontSize += 4;
        }
        if (indexOrder>-1)
        {
	        cur.Find("Index").gameObject.SetActive(true);
	        cur.Find("Index").GetComponent<UILabel>().text = (indexOrder+1).ToString();
	        cur.Find("s_rankSprite").gameObject.SetActive(true);
	        var sRank = cur.Find("s_rankSprite").gameObject.GetComponent<UISprite>();
	        if (indexOrder==0)
	        {
		        sRank.enabled = true;
		        sRank.spriteName = "lb_gold";
	        }
	        else if (indexOrder==1)
	        {
		        sRank.enabled = true;
		        sRank.spriteName = "lb_silver";
	        }
	        else if (indexOrder==2)
	        {
		        sRank.enabled = true;
		        sRank.spriteName = "lb_bronze";
	        }
	        else
	        {
		        sRank.enabled = false;
	        }
	        
        }
        else
        {
	        cur.Find("Index").gameObject.SetActive(false);
	        cur.Find("s_rankSprite").gameObject.SetActive(false);
        }
        
        return cur;
    }

    /// <summary>
    /// ToggleShow runs first and, when the menu is fully visible and the lock is free, fades it
    /// out; the profile opens in every case.
    /// </summary>
    private void AddProfileListener(UIButton btn, string id, bool isMyProfile = false)
    {
        btn.onClick.Add(new EventDelegate(delegate
        {
            ToggleShow();
            menuManager.OpenUserProfile(id);
        }));
    }

    /// <summary>
    /// Reloads only when the menu is more than 0.3 visible; otherwise the new choice takes effect
    /// on the next open.
    /// </summary>
    public void MyRankChanged(bool value)
    {
        myRank = value;
        if (leaderboardMenu.alpha > 0.3)
        {
            RedrawLeaderboards();
        }
    }
}
