// Stands in for what a web view shows: the page text fetched from the local server stand-in, and the page's links,
// each a line "[Name] /path?key=value" whose message the page posts when the link is touched.
using System;
using System.Collections.Generic;
using System.Net.Http;

public class WebPage
{
	public string Url = string.Empty;
	public List<string> Lines = new List<string>();
	// Link name to the message it posts ("/close", "/shop?pid=1").
	public Dictionary<string, string> Links = new Dictionary<string, string>();

	static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

	// Only pages of the local server stand-in are fetched; any other address shows as an empty page.
	public static WebPage Load(string url)
	{
		WebPage page = new WebPage();
		page.Url = url ?? string.Empty;
		Uri uri;
		if (!Uri.TryCreate(page.Url, UriKind.Absolute, out uri) || uri.Scheme != "http" || !uri.IsLoopback)
		{
			return page;
		}
		string text;
		try
		{
			text = client.GetStringAsync(uri).Result;
		}
		catch (Exception)
		{
			return page;
		}
		foreach (string line in text.Split('\n'))
		{
			int close = line.IndexOf("] ");
			if (line.StartsWith("[") && close > 1)
			{
				page.Links[line.Substring(1, close - 1)] = line.Substring(close + 2).Trim();
			}
			page.Lines.Add(line.TrimEnd('\r'));
		}
		return page;
	}

	// Splits a link's message into its path and its arguments.
	public static string Split(string message, Dictionary<string, string> args)
	{
		int q = message.IndexOf('?');
		if (q < 0)
		{
			return message;
		}
		foreach (string pair in message.Substring(q + 1).Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			args[Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
		}
		return message.Substring(0, q);
	}
}
