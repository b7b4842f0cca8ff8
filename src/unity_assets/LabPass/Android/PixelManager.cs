/*
 * Works out a horizontal scale factor from the landscape screen aspect, compared with a 3:2 base.
 * It also converts screen points into world points using that factor. The multiplier is computed
 * once, after a short delay. Other scripts wait for MultiplierSet before reading it, because until
 * then the conversion bases are zero.
 */
using UnityEngine;
using System.Collections;

public class PixelManager : MonoBehaviour
{
		public static float PixelMultiplier = 1;
		public static bool MultiplierSet;
		private static float WidthBaseValue;
		private static float WidthTotalBaseValue;
		private static float HeightBaseValue;
		private static float HeightTotalBaseValue;
		private float DefaultAspect = 15;
		private float CurrentAspect = 15;

		// Use this for initialization
		void Start ()
		{
				StartCoroutine (initPixelManager ());
		}

		public IEnumerator initPixelManager ()
		{
				yield return new WaitForSeconds (0.1f);
				if (Screen.width > Screen.height) {
						// Aspect times 10: 16:9 gives 17.78, so the multiplier is 17.78 / 15 =
						// 1.185. 4:3 gives 13.33, which falls below 1, so the camera is forced to
						// 1.5 and the multiplier stays 1.
						CurrentAspect = (float)Screen.width / Screen.height * 10;
						PixelMultiplier = CurrentAspect / DefaultAspect;


						if (PixelMultiplier < 1) {
								Camera.main.aspect = 1.5f;
								PixelMultiplier = 1;
						}
				} else {
						// If the screen is still portrait after rotating, the multiplier keeps its
						// previous value.
						Screen.orientation = ScreenOrientation.LandscapeLeft;
						yield return new WaitForSeconds (0.1f);
						if (Screen.width > Screen.height) {
				
								CurrentAspect = (float)Screen.width / Screen.height * 10;
								PixelMultiplier = CurrentAspect / DefaultAspect;

								if (PixelMultiplier < 1) {
										Camera.main.aspect = 1.5f;
										PixelMultiplier = 1;
								}
						}
				}
		
		
				WidthBaseValue = -(15.45f * PixelMultiplier / 2);
				WidthTotalBaseValue = 15.45f * PixelMultiplier;
				HeightBaseValue = -5.15f;
				HeightTotalBaseValue = 10.30f;
				MultiplierSet = true;
		}

		public static Vector3 ScreenToWorldPoint (Vector3 ScreenPoints)
		{
				// x maps 0 to Screen.width onto a span 15.45 × multiplier wide, centred on 0. y
				// maps onto -5.0 to 5.3, and z is fixed at -15.
				Vector3 output = new Vector3 (WidthBaseValue + ScreenPoints.x * WidthTotalBaseValue / Screen.width, 0.15f + HeightBaseValue + ScreenPoints.y * HeightTotalBaseValue / Screen.height, -15);
				return output;
		}
	
}
