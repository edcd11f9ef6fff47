/*
 * Base class for a panel that MenuManager shows and hides by fading its UIPanel alpha. Init must
 * run first: it caches the panel and the parent's MenuManager, then leaves the object at alpha 0
 * and inactive. Open activates the panel, calls the subclass Reset and fades in, also playing the
 * TweenObj tween when one is set. Close either toggles TweenObj and then snaps alpha to 0, or
 * fades out. In both cases the object is deactivated and the callback run once the tween finishes.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public abstract class NGUIMenuBehaviour : MonoBehaviour {
	public delegate void VoidCallback();
	
	private UIPanel panel;

	public float fadeSpeed = 0.2f;
    public GameObject TweenObj ;
	protected MenuManager menuManager;
	
	public void Init () {
		gameObject.SetActive(true);
		panel = GetComponent<UIPanel>();
		panel.alpha = 0;
		menuManager = transform.parent.GetComponent<MenuManager>();
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Called on every Open, after activation and before the fade-in starts.
	/// </summary>
	protected abstract void Reset();

	public void Open (VoidCallback callback = null) {
		panel.alpha = 0;
		gameObject.SetActive(true);
		Reset();
		TweenAlpha tweener = TweenAlpha.Begin (gameObject, fadeSpeed, 1f);
		if (callback != null) {
			EventDelegate del = null;
			del = new EventDelegate(delegate {
				callback();
				// The handler removes itself, so the callback runs once even if later fades reuse
				// this tweener.
				tweener.RemoveOnFinished(del);
			});
			tweener.AddOnFinished(del);
		}

        // if there is an overriding animate object, play it as well
        if (TweenObj != null)
        {
            UITweener Tween = TweenObj.GetComponent<UITweener>();
            Tween.Toggle();
           Tween.ResetToBeginning();
        }
	}
	
	public void Close (VoidCallback callback = null) {

        //if there is an overriding animate object, use it
        if (TweenObj != null)
        {
            UITweener tweenPos = TweenObj.GetComponent<UITweener>();
            tweenPos.Toggle();

            EventDelegate del = null;
            del = new EventDelegate(delegate
            {
               TweenAlpha.Begin(this.gameObject, 0f, 0f);
               this.gameObject.SetActive(false);
                        if (callback != null)
                        {
                            callback();
                        }
                        // Removed after use, so later toggles of the same tween don't repeat this
                        // close.
                        tweenPos.RemoveOnFinished(del);
                    });
            tweenPos.AddOnFinished(del);


        }
        else
        {
            TweenAlpha tweener = TweenAlpha.Begin(gameObject, fadeSpeed, 0f);
            EventDelegate del = null;
            del = new EventDelegate(delegate
            {
                gameObject.SetActive(false);
                if (callback != null)
                {
                    callback();
                }
                tweener.RemoveOnFinished(del);
            });
            tweener.AddOnFinished(del);
        }
	}
}
