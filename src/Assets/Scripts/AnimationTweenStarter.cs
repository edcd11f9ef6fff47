/*
 * When the object is enabled and tweenOnEnable is set, calls Toggle on each UITweener in tweeners.
 */
using UnityEngine;

public class AnimationTweenStarter : MonoBehaviour {

	public UITweener[] tweeners;

	public bool tweenOnEnable;

	// Use this for initialization
	void Start () {
	}
	
	void OnEnable () {
		if (!tweenOnEnable)
			return;
		foreach (UITweener tweener in tweeners)
		{
			tweener.Toggle();
		}
	}

}
