/*
 * Turn countdown driven by a TweenPosition on the first child whose duration equals the countdown
 * length, so the tween's progress factor measures elapsed time. Begin restarts it with an optional
 * custom length and fades the label in, Stop disables the tween and fades out, and the tween's
 * finish hides the label. Update shows the time left as a sprite fill or, for keed timers, as
 * whole seconds, and plays a tick sound in the last five seconds.
 */
using UnityEngine;
using KiiCorp.Cloud.Internal;

public class TurnTimer : MonoBehaviour
{
		public float fadeDuration = 0.15f;
		public float seconds = 30f;
		public bool keedTimer;
		public UISprite timer;
		private TweenPosition positionTweener;
		private UILabel lbl;
		private float currentSeconds;
	
		private int previousNum = 1;

		void Awake (){
				lbl = GetComponent<UILabel>();
				currentSeconds = seconds;
				lbl.alpha = 0;
				positionTweener = transform.GetChild(0).GetComponent<TweenPosition>();
				positionTweener.duration = seconds;
				positionTweener.ResetToBeginning();
				positionTweener.AddOnFinished(TimerFinished);
		}

		void Update(){         
				// While the player is out of focus or the game is not networked, the display and
				// ticks freeze for that frame.
				if (GameNetworkController.networkInstance.playerOutOfFocus || !GlobalGameObject.game.networkGame){
						return;
				}
				// Rounds up: with 30 seconds and factor 0.9, 3 remain; at factor 0.95, 1.5 becomes
				// 2.
				int remainingTime = Mathf.CeilToInt((1 - positionTweener.tweenFactor) * currentSeconds);
				// Multiplying and dividing by currentSeconds cancels out, so the fill is 1 minus
				// tween progress.
				if(!keedTimer) timer.fillAmount = (1 - positionTweener.tweenFactor) * currentSeconds / currentSeconds;
				else lbl.text = remainingTime + "";
		
				if(remainingTime != previousNum && remainingTime <= 5)
				{
						SoundManager.PlaySFX("TimerTick");
						previousNum = remainingTime;
				}
		}

		public void Begin(int? customTime = null){
				currentSeconds = customTime.HasValue ? customTime.Value : seconds;
				if(keedTimer) lbl.text = currentSeconds + "";
				else lbl.text = " ";
				TweenAlpha.Begin(this.gameObject, fadeDuration, 1);
				positionTweener.duration = currentSeconds;
				positionTweener.ResetToBeginning();
				positionTweener.PlayForward();
		}

		public void Stop(){
				positionTweener.enabled = false;
				TweenAlpha.Begin(this.gameObject, fadeDuration, 0);
		}

		private void TimerFinished(){
				lbl.alpha = 0;
		}
}
