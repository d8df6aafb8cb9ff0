// Stands in for the Unity player and the player's touches: starts the game and drives it, for the console and the tests.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Player
{
	public static class Session
	{
		/// Frames run after each command, so that its effects settle.
		public static int FramesBetween = 3;

		/// Points the client setting at the server, then loads the first scene.
		public static void Start(string serverUrl)
		{
			if (!string.IsNullOrEmpty(serverUrl))
			{
				Environment.SetEnvironmentVariable("GAME_SERVER_URL", serverUrl);
			}
			Engine.SceneLoader = SceneTable.Build;
			Application.LoadLevel("LoginScene");
			Frames();
		}

		public static void Frames()
		{
			for (int i = 0; i < FramesBetween; i++)
			{
				Engine.Frame();
			}
		}

		/// The active object of that name, or whose path ends with it ("A/B"); with hidden, an inactive one too.
		public static GameObject Find(string name, bool hidden = false)
		{
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				if (go != null && (hidden || go.activeInHierarchy) && (go.name == name || (name.Contains("/") && ("/" + PathOf(go)).EndsWith("/" + name))))
				{
					return go;
				}
			}
			return null;
		}

		/// A shown web page covers the scene: a link of that name on it is touched first.
		public static bool Click(string name)
		{
			bool link = WebMediator.Click(name);
			foreach (WebViewObject view in UnityEngine.Object.FindObjectsOfType<WebViewObject>())
			{
				link = link || view.Click(name);
			}
			if (link)
			{
				Frames();
				return true;
			}
			GameObject go = Find(name);
			if (go == null)
			{
				return false;
			}
			UICamera.Click(go);
			Engine.Touch(go.transform.position);
			Frames();
			return true;
		}

		/// A press on NAME, a lift (40 pixels up, as a finger pulls a card out of its row), a move that carries it as far
		/// as TARGET lies from it (a place whose mark is hidden counts), and the release. The screen shows the game's
		/// 480x800 layout, as the game's own drags take it.
		public static bool Drag(string name, string target)
		{
			GameObject go = Find(name);
			GameObject to = Find(target) ?? Find(target, true);
			if (go == null || to == null)
			{
				return false;
			}
			Vector3 move = to.transform.position - go.transform.position;
			UICamera.Press(go, true);
			Engine.Touch(go.transform.position);
			foreach (Vector2 delta in new[] { new Vector2(0f, 40f), new Vector2(move.x * Screen.width / 480f, move.y * Screen.height / 800f) })
			{
				UICamera.Drag(go, delta);
				Frames();
			}
			UICamera.Press(go, false);
			Frames();
			return true;
		}

		/// A finger put down on NAME and held there (pressed), or lifted from it, as NGUI sends OnPress.
		public static bool Press(string name, bool pressed)
		{
			GameObject go = Find(name);
			if (go == null)
			{
				return false;
			}
			UICamera.Press(go, pressed);
			Frames();
			return true;
		}

		public static bool Send(string name, string method, string arg = null)
		{
			GameObject go = Find(name);
			if (go == null)
			{
				return false;
			}
			if (arg == null)
			{
				go.SendMessage(method);
			}
			else
			{
				go.SendMessage(method, arg);
			}
			Frames();
			return true;
		}

		/// Types into a UIInput, or picks an entry of a UIPopupList as a touch on it does.
		public static bool Input(string name, string text)
		{
			GameObject go = Find(name);
			UIPopupList list = go == null ? null : Array.Find(go.GetComponents<UIPopupList>(), l => l.items.Contains(text));
			UIInput input = go == null || list != null ? null : go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
			if (list != null)
			{
				list.selection = text;
			}
			else if (input == null)
			{
				return false;
			}
			else
			{
				input.text = text;
			}
			Frames();
			return true;
		}

		/// A press of a device key by its KeyCode name, e.g. Escape (Back) or Menu.
		public static bool Key(string name)
		{
			KeyCode key;
			if (!Enum.TryParse(name, out key))
			{
				return false;
			}
			Engine.PressKey(key);
			Frames();
			return true;
		}

		public static void Wait(float seconds)
		{
			Engine.Run(seconds);
		}

		/// The texts of the active labels.
		public static List<string> LabelTexts()
		{
			var texts = new List<string>();
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				if (go == null || !go.activeInHierarchy)
				{
					continue;
				}
				UILabel label = go.GetComponent<UILabel>();
				if (label != null && label.enabled && !string.IsNullOrEmpty(label.text))
				{
					texts.Add(label.text);
				}
			}
			return texts;
		}

		/// The active objects as an indented tree, then the active labels' texts.
		public static string Show()
		{
			var text = new StringBuilder();
			text.AppendLine("scene " + Application.loadedLevelName);
			if (WebMediator.IsVisible())
			{
				ShowPage(WebMediator.Page, text);
			}
			foreach (WebViewObject view in UnityEngine.Object.FindObjectsOfType<WebViewObject>())
			{
				if (view.visibility)
				{
					ShowPage(view.page, text);
				}
			}
			foreach (GameObject go in new List<GameObject>(Engine.Objects))
			{
				if (go != null && go.transform.parent == null && go.activeInHierarchy)
				{
					ShowTree(go.transform, 0, text);
				}
			}
			text.AppendLine("labels:");
			foreach (string label in LabelTexts())
			{
				text.AppendLine("  " + label.Replace("\n", "\\n"));
			}
			return text.ToString();
		}

		static void ShowPage(WebPage page, StringBuilder text)
		{
			text.AppendLine("web page " + page.Url + " (links: click NAME)");
			foreach (string line in page.Lines)
			{
				text.AppendLine("  | " + line);
			}
		}

		static void ShowTree(Transform t, int depth, StringBuilder text)
		{
			text.Append(' ', depth * 2).AppendLine(t.gameObject.name);
			for (int i = 0; i < t.childCount; i++)
			{
				Transform child = t.GetChild(i);
				if (child.gameObject.activeSelf)
				{
					ShowTree(child, depth + 1, text);
				}
			}
		}

		static string PathOf(GameObject go)
		{
			string path = go.name;
			for (Transform t = go.transform.parent; t != null; t = t.parent)
			{
				path = t.gameObject.name + "/" + path;
			}
			return path;
		}
	}
}
