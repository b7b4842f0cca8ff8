/*
 * Holds one shared static string, place, which starts as "lc".
 */
using UnityEngine;

public class s_VungleEventListener : MonoBehaviour 
{
	public static string place="lc";
}
