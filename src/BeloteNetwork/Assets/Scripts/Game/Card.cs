/*
 * A card's view: setting Definition or FaceUp redraws its sprite, and SetFlyTarget starts a move
 * that Update advances each frame. The move waits the delay, then goes linearly from start to
 * target over the given time, and calls onArrived once on arrival.
 */
using System;
using UnityEngine;

public class Card : MonoBehaviour
{
	private CardDef definition;
	private bool faceUp = true;
	private UISprite sprite;

	private Vector3 flyFrom;
	private Vector3 flyTo;
	private float flyTime;
	private float flyDelay;
	private float flyElapsed;
	private bool flying;
	private Action onArrived;

	public CardDef Definition
	{
		get
		{
			return definition;
		}
		set
		{
			definition = value;
			UpdateSprite();
		}
	}

	public bool FaceUp
	{
		get
		{
			return faceUp;
		}
		set
		{
			faceUp = value;
			UpdateSprite();
		}
	}

	public bool IsFlying
	{
		get
		{
			return flying;
		}
	}

	// Moves the card from 'from' to 'to' in 'time' seconds after waiting 'delay', then calls onArrived.
	public void SetFlyTarget(Vector3 from, Vector3 to, float time, float delay, Action onArrived)
	{
		flyFrom = from;
		flyTo = to;
		flyTime = time;
		flyDelay = delay;
		flyElapsed = 0f;
		flying = true;
		this.onArrived = onArrived;
		transform.position = from;
	}

	void Update()
	{
		if (!flying)
		{
			return;
		}

		flyElapsed += Time.deltaTime;
		if (flyElapsed < flyDelay)
		{
			return;
		}

		// A time of zero or less jumps straight to the target; with delay 0.1 and time 0.2, an
		// elapsed 0.2 gives t = 0.5, halfway.
		float t = flyTime > 0f ? Mathf.Clamp01((flyElapsed - flyDelay) / flyTime) : 1f;
		transform.position = Vector3.Lerp(flyFrom, flyTo, t);
		if (t >= 1f)
		{
			flying = false;
			// Clears the callback before calling it, so a callback that starts a new flight keeps
			// its own.
			Action arrived = onArrived;
			onArrived = null;
			if (arrived != null)
			{
				arrived();
			}
		}
	}

	private void UpdateSprite()
	{
		// Until a definition is set, FaceUp changes draw nothing.
		if (definition == null)
		{
			return;
		}
		if (sprite == null)
		{
			sprite = GetComponent<UISprite>();
		}
		if (definition.Atlas != null)
		{
			sprite.atlas = definition.Atlas;
		}
		sprite.spriteName = faceUp ? definition.GetSpriteName() : definition.Back;
		// The object is named after the sprite shown, the back when face down.
		gameObject.name = sprite.spriteName;
	}
}
