// Stand-in for the screen-blur image effect (UnityStandardAssets.ImageEffects.GenerateBlur): nothing is drawn, so the capture is a blank texture handed back on the next frame.
using System;
using UnityEngine;
using UnityEngine.StandIn;

namespace UnityStandardAssets.ImageEffects
{
	public class GenerateBlur : MonoBehaviour
	{
		public void Capture(Action<Texture> callback)
		{
			Runtime.Post(() => callback(new Texture2D(Screen.width, Screen.height)));
		}
	}
}
