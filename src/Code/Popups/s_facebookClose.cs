/*
 * Clears the menu's pop-up flag and click counter when destroyed.
 */
using UnityEngine;

public class s_facebookClose : MonoBehaviour {
	
	void OnDestroy () {
		s_menu_scroll.pop_up_Flag = false;
		s_menu_scroll.do_click = 0;
	}
}
