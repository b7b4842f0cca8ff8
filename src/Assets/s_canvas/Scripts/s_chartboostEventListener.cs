/*
 * Holds a static CB_show counter and a check for local-network or carrier-data reachability.
 */
using UnityEngine;

public class s_chartboostEventListener : MonoBehaviour {
	

	
	public static int CB_show=0;
	
	bool isInternetAvailable()
	{
		if( (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork) || (Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork))
		{
			return true;
		}
		else
		{
			return false;	
		}
	}
	
}
