// Stand-in for the outside Facebook plug-in (FacebookPC) used by LANROREX_ShareManager. No network:
// login answers that it went through, uiFeedRequest keeps the post in SharedPosts and answers that
// it went through. Both raise their event at once, inside the call (the share manager subscribes
// in Start, and the screens hook evtFacebookShare before they call FacebookShare).
using System.Collections.Generic;
using LitJson;

public delegate void FacebookCallback(bool result, JsonData reply);

public static class FacebookPC
{
	public class Post
	{
		public string link, picture, text, caption, description;
	}

	public static event FacebookCallback onLogin;
	public static event FacebookCallback onFeedRequest;

	// Every post shared so far, oldest first (a host or a test reads it).
	public static readonly List<Post> SharedPosts = new List<Post>();

	public static void login(string permissions)
	{
		JsonData reply = new JsonData();
		reply["permissions"] = permissions;
		if (onLogin != null)
			onLogin(true, reply);
	}

	public static void uiFeedRequest(string link, string picture, string text, string caption, string description)
	{
		SharedPosts.Add(new Post { link = link, picture = picture, text = text, caption = caption, description = description });
		JsonData reply = new JsonData();
		reply["post_id"] = "post_" + SharedPosts.Count;
		if (onFeedRequest != null)
			onFeedRequest(true, reply);
	}
}
