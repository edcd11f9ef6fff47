/*
 * Keeps a fading NGUI popup on screen for a limited time. Once the widget reaches full alpha,
 * Update starts a Timeout coroutine that fades it out after timeout seconds. A touch on one of its
 * own colliders restarts that countdown, and a touch anywhere else fades it at once. In a
 * networked game that is not hosted, the popup is forced invisible every frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

public class TimedPopup : MonoBehaviour
{
	private UIWidget widget;
	private bool opened = false;
	public float timeout = 5f;
	private List<Collider> colliders = new List<Collider>();
	private bool isNetworkGame;

	private TweenAlpha tweenAlpha;

	void Awake()
	{
		widget = GetComponent<UIWidget>();
		if(GetComponent<Collider>() != null)
			colliders.Add(GetComponent<Collider>());
		// GetComponentsInChildren also returns this object's own collider, so it can be listed
		// twice; CheckTouch needs only one match.
		colliders.AddRange(GetComponentsInChildren<Collider>());
		tweenAlpha = GetComponent<TweenAlpha>();
	}

	void Start()
	{
		isNetworkGame = GlobalGameObject.game.networkGame;
	}

	void Update()
	{
		if(isNetworkGame && !GameNetworkController.networkInstance.gameHosted)
		{
			tweenAlpha.enabled = false;
			widget.alpha = 0f;
			return;
		}
		if (widget.alpha >= 1f)
		{
			if (!opened)
			{
				opened = true;
				StartCoroutine("Timeout");
			}
			//restart timer if user touches it; dismiss widget if user touches outside of it
			int touched = CheckTouch();
			if (touched == 1)
			{
				StopCoroutine("Timeout");
				StartCoroutine("Timeout");
			}
			else if (touched == -1)
			{
				StopCoroutine("Timeout");
				TweenAlpha.Begin(this.gameObject, .15f, 0f);

			}
		}
		else
		{
			this.StopCoroutine("Timeout");
			opened = false;
		}
	}

	/// <summary>
	/// Returns 0 with no input. Otherwise it casts a ray from the touch or click point along +Z
	/// using layer mask 32 (layer 5): 1 if the ray hits one of this popup's colliders, -1 if it
	/// hits nothing or another collider. Because touchCount counts held touches too, a held finger
	/// gives a result every frame.
	/// </summary>
	int CheckTouch()
	{
		Vector3 clickPosition = Vector3.zero;
		if (Input.touchCount > 0)
		{
			clickPosition = Camera.main.ScreenToWorldPoint(Input.touches[0].position);
		}
		else if (Input.GetMouseButtonDown(0))
		{
			clickPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		}
		else return 0;
			
		RaycastHit hit;
		if (Physics.Raycast(clickPosition, Vector3.forward, out hit, float.PositiveInfinity, 32))
		{
			foreach (Collider coll in colliders)
			{
				if (hit.collider == coll)
				{
					return 1;
				}
			}
		}
		return -1;
	}

	//automatically dismisses widget after timeout
	IEnumerator Timeout()
	{
		yield return new WaitForSeconds(timeout);
		TweenAlpha.Begin(this.gameObject, .15f, 0f);
	}
}
