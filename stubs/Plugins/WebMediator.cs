// Stand-in for the WebMediator web view plugin: keeps url, margins and visibility, loads the page (WebPage) with its links,
// and queues the messages a page posts.
using System.Collections.Generic;

public class WebMediator
{
	public static WebMediator instance = new WebMediator();

	static string url = string.Empty;
	static int marginLeft;
	static int marginTop;
	static int marginRight;
	static int marginBottom;
	static bool visible;
	static Queue<WebMediatorMessage> messages = new Queue<WebMediatorMessage>();

	public static string Url
	{
		get { return url; }
	}

	public static int[] Margins
	{
		get { return new int[] { marginLeft, marginTop, marginRight, marginBottom }; }
	}

	// The page shown, with its links.
	public static WebPage Page = new WebPage();

	public static void LoadUrl(string target)
	{
		url = target;
		Page = WebPage.Load(target);
	}

	// A touch on the shown page's link of that name: the page posts the link's message. False when no such link shows.
	public static bool Click(string name)
	{
		string message;
		if (!visible || !Page.Links.TryGetValue(name, out message))
		{
			return false;
		}
		WebMediatorMessage posted = new WebMediatorMessage();
		posted.path = WebPage.Split(message, posted.args);
		lock (messages)
		{
			messages.Enqueue(posted);
		}
		return true;
	}

	public static void SetMargin(int left, int top, int right, int bottom)
	{
		marginLeft = left;
		marginTop = top;
		marginRight = right;
		marginBottom = bottom;
	}

	public static void Show()
	{
		visible = true;
	}

	public static void Hide()
	{
		visible = false;
	}

	public static bool IsVisible()
	{
		return visible;
	}

	// Hook for the page (or a test): posts a message such as ("/shop", ("pid", "1")) for PollMessage to hand out.
	public static void PostMessage(string path, params (string, string)[] args)
	{
		WebMediatorMessage message = new WebMediatorMessage();
		message.path = path;
		foreach ((string, string) arg in args)
		{
			message.args[arg.Item1] = arg.Item2;
		}
		lock (messages)
		{
			messages.Enqueue(message);
		}
	}

	// The next posted message, oldest first, or null when none is waiting.
	public static WebMediatorMessage PollMessage()
	{
		lock (messages)
		{
			return messages.Count > 0 ? messages.Dequeue() : null;
		}
	}
}
