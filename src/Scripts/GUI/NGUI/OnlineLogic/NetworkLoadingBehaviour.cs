/*
 * Drives one loading overlay that persists across scenes and is created on demand from the
 * NetworkLoading resource under UI Root. StartLoading shows it. EndLoading hides it one second
 * later through resumeEndLoading, and a StartLoading within that second cancels the hide. Update
 * times a loading that stays on: after 30 seconds it reconnects Photon, then retries play-now or
 * loads the loading scene. It also ends loading with a message when the internet flag is off. In
 * rooms mode, loading ends once Photon connects or after ten seconds. Then either the rooms panel
 * opens or the player is sent back to the menu scene.
 */
using UnityEngine;
using I2.Loc;
using ArabicSupport;

public class NetworkLoadingBehaviour : MonoBehaviour {
    private float limit = 30f;

    private static NetworkLoadingBehaviour instance;
	
	public static NetworkLoadingBehaviour Instance {
		get {
			// Unity's null check also treats a destroyed instance as missing, so a new overlay is
			// created.
			if (!instance) {
				GameObject network = GameObject.Find("UI Root").AddChild(Resources.Load("NetworkLoading") as GameObject);
				instance = network.GetComponent<NetworkLoadingBehaviour>();
			}
			return instance;
		}
	}

    private bool CanLoadRooms;

	private bool isLoading;
	
	public bool IsLoading {
		get {
			return isLoading;
		}
	}

    float timer;
	private UIPanel panel;
	
	void Awake () {
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
		
		// A second copy destroys itself. The one that stays is kept through scene loads.
		if (instance == null) instance = this;
		if (this != instance) {
			Destroy(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
		}
	}

	void OnLevelWasLoaded (int level) {
		// Moves the surviving overlay under the UI Root of the scene that just loaded.
		transform.parent = GameObject.Find("UI Root").transform;
	}

    //Start network loading
    //If LoadingForRooms is true, loading is ended after 10 seconds
    public void StartLoading(bool LoadingForRooms = false) {
		isLoading = true;
        // Cancels a hide still pending from an earlier EndLoading, so an end quickly followed by a
        // start keeps the overlay shown.
        CancelInvoke("resumeEndLoading");

        CanLoadRooms = LoadingForRooms;
        TweenAlpha.Begin(gameObject, 0.15f, 1f );
		GetComponentInChildren<UI_popupAnimControl>().AnimateOpen();

        if (CanLoadRooms)
        {

            Invoke("EndLoading", 10f);  
           
        }
		
	}
	
	public void EndLoading() {
            // The hide is delayed one second. isLoading stays true until resumeEndLoading runs.
            Invoke("resumeEndLoading", 1f);
	}

    void resumeEndLoading()
    {
        isLoading = false;
		GetComponentInChildren<UI_popupAnimControl>().AnimateClose(null, GetComponent<UIPanel>(),false);

            if (CanLoadRooms && (!GlobalPhotonNetworkManager.isInternet || !PhotonNetwork.connected))
            {
                GlobalGameObject.game.ShowMessage(ArabicFixer.Fix(" يرجي التأكد من جودة الاتصال بالانترنت"), delegate
                {
                    GlobalGameObject.game.LoadScene("MenuScene");
                });
                Debug.LogError(" الاتصال بالانترنت");

            }
            else if (CanLoadRooms && GlobalPhotonNetworkManager.isInternet && PhotonNetwork.connected)
            {
                Debug.LogError("before must open rooms");
                MenuManager.Instance.roomsManager.DelayedOpenRoomsPanel();
                Debug.LogError("after must open rooms");

            }
           

            // Rooms mode lasts for one loading only.
            CanLoadRooms = false;
    }

    void ReloadGame()
    {
        if (!PhotonNetwork.connected)
        {
            PhotonNetwork.Reconnect();
        }

        if (PlayNowRoomLogic.Instance.isPlayNowGame)
        {
            Debug.Log("recalling play now , preventing zed landddddddd");
            PlayNowRoomLogic.Instance.Invoke("CallPlayNow", 1);
        }
        else
        {
            GlobalGameObject.game.LoadScene("LoadingScene");
        }
    }

    private void Update()
    {
        // The timer counts only while loading and resets to 0 otherwise. At 60 frames per second
        // it reaches 30 after about 1800 frames.
        if (IsLoading && timer < this.limit)
        {
            this.timer += Time.deltaTime;
        }
        else if (timer >= this.limit)
        {
            this.timer = 0;

            this.ReloadGame();
        }
        else
        {
            timer = 0;
        }

        // isLoading is cleared first, so this branch runs once for each loading rather than on
        // every frame.
        if (!GlobalPhotonNetworkManager.isInternet && isLoading && !CanLoadRooms)
        {
            isLoading = false;
            EndLoading();
            Debug.LogError("Message Error");
            GlobalGameObject.game.ShowMessage( ArabicFixer.Fix(" يرجي التأكد من جودة الاتصال بالانترنت"), delegate
            {
                GlobalGameObject.game.LoadScene("MenuScene");
                Debug.LogError("Error in loading");
            });
        }

        else if (CanLoadRooms && isLoading && GlobalPhotonNetworkManager.isInternet && PhotonNetwork.connected)
        {
            Debug.LogError("Load roomsssssssssssssss");
            isLoading = false;

            EndLoading();


        }
    }
}
