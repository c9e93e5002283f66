/*
 * Fades and scales a UI image into view over its first second, rotates it slowly, and lets
 * ShowTarget toggle it.
 */
using UnityEngine;

public class ViewFinderGUI : MonoBehaviour
{

		private UnityEngine.UI.Image myImage;
		private RectTransform myRectTrans;
		private float timer;

		void Awake ()
		{
				myRectTrans = gameObject.GetComponent<RectTransform> ();
				myImage = gameObject.GetComponent<UnityEngine.UI.Image> ();
		}

		void Update ()
		{
				if (timer < 1f) {
						myImage.color = new Color (1,1,1,timer);
						// Using the rising timer as the lerp factor brings the scale to about 1 by
						// the time the fade ends.
						myRectTrans.localScale = Vector3.Lerp (myRectTrans.localScale, new Vector3 (1, 1, 1), timer);
				}
				myRectTrans.Rotate (0f, 0f, 0.06f * Time.deltaTime);
				timer += Time.deltaTime;
		}

		public bool ShowTarget {
				set {
						myImage.enabled = value;
				}
		}
}
