// Stand-in for the WebMediator plugin's message: the path a page posted and its arguments.
using System.Collections.Generic;

public class WebMediatorMessage
{
	public string path;
	public Dictionary<string, string> args = new Dictionary<string, string>();
}
