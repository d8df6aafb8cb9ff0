/*
 * Enumerates web view actions, opening or closing a board or web page.
 */
using System.Runtime.CompilerServices;

public enum e_WebViewOption
{
	None = 0,
	OpenBoard = 1,
	OpenWeb = 2,
	CloseWeb = 3,
	CloseBoard = 4,
}
