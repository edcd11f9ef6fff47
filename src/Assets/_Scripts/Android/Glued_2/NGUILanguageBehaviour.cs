/*
 * Menu screen whose Reset does nothing; Save records the openedOnce flag in PlayerPrefs.
 */
using UnityEngine;

public class NGUILanguageBehaviour : NGUIMenuBehaviour {

	public UIToggle enToggle;

	public UIToggle frToggle;

	override protected void Reset () {

	}

	public void Save(){
		PlayerPrefs.SetString("openedOnce", "true");
	}

}
