/*
 * Plays an opponent-selection animation and then runs a callback. Show fades the panel in, marks
 * it as selecting, stores the callback as one-shot and restarts the position tween. When the tween
 * finishes while still selecting, the panel hides and the callback runs. Calling Hide before that
 * prevents the callback.
 */
using UnityEngine;

public class ChoosingOpponent : MonoBehaviour
{

		private UIPanel panel;
		public TweenPosition positionTweener;

		private bool selecting = false;

		private EventDelegate callback; 

		void Awake ()
		{
				panel = GetComponent<UIPanel> ();
				positionTweener.onFinished.Add (new EventDelegate (TweenFinished));
		}

		private void TweenFinished ()
		{
				if (!selecting) {
						return;
				}
				Hide ();
				if (callback != null) {
						callback.Execute ();
				}
		}

		public void Show (EventDelegate callback)
		{
				selecting = true;
				TweenAlpha.Begin (this.gameObject, .15f, 1);
				this.callback = callback;
				if (callback != null) {
						this.callback.oneShot = true;
				}
				positionTweener.ResetToBeginning ();
				positionTweener.PlayForward ();
		}

		public void Hide ()
		{
				selecting = false;
				TweenAlpha.Begin (this.gameObject, .15f, 0);
		}

}
