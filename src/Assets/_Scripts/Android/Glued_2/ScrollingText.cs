/*
 * Each frame, in the editor too, scales and fades a label by its vertical distance from its
 * grandparent. With shrinkFactor 0.5, a distance of 1 gives half scale and 2 or more gives zero;
 * alpha falls by fadeFactor per unit, clamped at zero.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScrollingText : MonoBehaviour
{
		UILabel lbl;
		public float shrinkFactor = 0.5f;
		public float fadeFactor = 0.05f;

		void Awake ()
		{
				lbl = GetComponent<UILabel> ();
		}

		void Update ()
		{
				float distance = Mathf.Abs (transform.position.y - transform.parent.parent.position.y);

				Vector3 newScale = Vector3.one;
				newScale *= Mathf.Max (0, 1f - distance * shrinkFactor);
				lbl.transform.localScale = newScale;

				Color currentColour = Color.white;
				currentColour.a = Mathf.Max (0, 1 - fadeFactor * distance);
				lbl.color = currentColour;
		}
}
