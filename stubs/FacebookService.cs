// Stands in for the Facebook SDK under fbModule (the game's Facebook layer): logged out until login(), which logs in
// the local player with no friends; while logged in, requests and posts answer as done (posts are kept in `posts`).
using System.Collections.Generic;

public static class FacebookService
{
	public class User { public string id, name; public int score; }
	public class Request { public string id, fromId, fromName, data; }

	public static User player = new User { id = "1", name = System.Environment.UserName };
	public static List<User> friends = new List<User>();
	public static List<Request> requests = new List<Request>();	// app requests the player has received
	public static List<string> permissions = new List<string>();
	public static List<string> posts = new List<string>();
	static bool loggedIn;

	public static bool isSessionValid() { return loggedIn; }

	public static bool login()
	{
		if(!loggedIn) {
			loggedIn = true;
			permissions = new List<string> { "public_profile", "user_friends" };
		}
		return true;
	}

	public static bool reauthorize(string permission)
	{
		if(loggedIn && !permissions.Contains(permission)) {
			permissions.Add(permission);
		}
		return loggedIn;
	}

	// the request dialog: sent to the friends named, or else to every friend not left out; null when it fails
	public static List<string> appRequest(string title, string message, List<string> to, List<string> exclude, string data)
	{
		if(!loggedIn) {
			return null;
		}
		List<string> sent = new List<string>(to);
		if(to.Count == 0) {
			foreach(User friend in friends) {
				if(!exclude.Contains(friend.id)) {
					sent.Add(friend.id);
				}
			}
		}
		return sent;
	}

	public static void deleteRequest(Request request) { requests.Remove(request); }

	public static bool postScore(int score)
	{
		if(loggedIn) {
			player.score = score;
		}
		return loggedIn;
	}

	public static bool post(string path, string text)
	{
		if(loggedIn) {
			posts.Add(path + ": " + text);
		}
		return loggedIn;
	}
}
