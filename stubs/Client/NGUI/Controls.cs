// Stand-in for NGUI's input controls: UIButton, UIToggle, UIInput, UIProgressBar and UISlider.
// A tap arrives as the OnClick message (see UICamera.Tap); typed text through UIInput.value and Submit().
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	// As in NGUI: an enabled button whose collider (if it has one) is enabled.
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider c = GetComponent<Collider>();
			return c == null || c.enabled;
		}
		set
		{
			Collider c = GetComponent<Collider>();
			if (c != null) c.enabled = value;
			else enabled = value;
		}
	}

	protected void OnClick()
	{
		if (current != null || !isEnabled || !gameObject.activeInHierarchy) return;
		current = this;
		try { EventDelegate.Execute(onClick); }
		finally { current = null; }
	}
}

public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool isChecked;

	public bool value
	{
		get { return isChecked; }
		set { Set(value); }
	}

	// Checking a grouped toggle unchecks the others of its group that are enabled in the scene.
	public void Set(bool state)
	{
		if (isChecked == state) return;
		if (state && group != 0)
			foreach (UIToggle t in FindObjectsOfType<UIToggle>())
				if (t != this && t.enabled && t.group == group) t.Set(false);
		isChecked = state;
		EventDelegate.Execute(onChange);
	}

	protected void OnClick()
	{
		Collider c = GetComponent<Collider>();
		if (!enabled || !gameObject.activeInHierarchy || (c != null && !c.enabled)) return;
		if (group != 0 && isChecked) return;
		Set(!isChecked);
	}
}

public class UIInput : MonoBehaviour
{
	public static UIInput current;

	public UILabel label;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string text = "";

	public string value
	{
		get { return text; }
		set
		{
			if (value == null) value = "";
			if (text == value) return;
			text = value;
			if (label != null) label.text = value;
			Run(onChange);
		}
	}

	public void Clear() { value = ""; }

	public void Submit()
	{
		if (gameObject.activeInHierarchy) Run(onSubmit);
	}

	void Run(List<EventDelegate> list)
	{
		UIInput before = current;
		current = this;
		try { EventDelegate.Execute(list); }
		finally { current = before; }
	}
}

public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();

	float amount = 1f;

	public float value
	{
		get { return amount; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (v == amount) return;
			amount = v;
			EventDelegate.Execute(onChange);
		}
	}
}

public class UISlider : UIProgressBar
{
}
