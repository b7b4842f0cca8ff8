using UnityEngine;

public class s_goal {

	// true while the goal screen is up
	public static bool goal_active;
}
