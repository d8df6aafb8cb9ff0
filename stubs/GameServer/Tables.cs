// Stands in for the game server's reference data: the XML tables under Resources/PacherData/XMLData, as the client reads them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace GameServer
{
	public class Tables
	{
		public readonly string Root;
		private Dictionary<string, List<Dictionary<string, string>>> tables = new Dictionary<string, List<Dictionary<string, string>>>();

		public Tables()
		{
			Root = FindResources();
		}

		// Rows of Resources/PacherData/XMLData/<name>.xml; the root's first child is the version.
		public List<Dictionary<string, string>> Rows(string name)
		{
			List<Dictionary<string, string>> rows;
			if (tables.TryGetValue(name, out rows))
			{
				return rows;
			}
			rows = new List<Dictionary<string, string>>();
			string path = Path.Combine(Root, "PacherData", "XMLData", name + ".xml");
			if (File.Exists(path))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(path);
				XmlNodeList nodes = doc.DocumentElement.ChildNodes;
				for (int i = 1; i < nodes.Count; i++)
				{
					Dictionary<string, string> row = new Dictionary<string, string>();
					foreach (XmlNode child in nodes[i].ChildNodes)
					{
						row[child.Name] = child.InnerText;
					}
					rows.Add(row);
				}
			}
			tables[name] = rows;
			return rows;
		}

		public Dictionary<string, string> Row(string name, string key, int value)
		{
			foreach (Dictionary<string, string> row in Rows(name))
			{
				if (Int(row, key) == value)
				{
					return row;
				}
			}
			return null;
		}

		public static int Int(Dictionary<string, string> row, string key)
		{
			string text;
			int value;
			if (row != null && row.TryGetValue(key, out text) && int.TryParse(text, out value))
			{
				return value;
			}
			return 0;
		}

		// GAME_RESOURCES, else the nearest ancestor of the current or program folder holding Resources beside src.
		private static string FindResources()
		{
			string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
			if (!string.IsNullOrEmpty(env))
			{
				return env;
			}
			foreach (string start in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				DirectoryInfo dir = new DirectoryInfo(start);
				while (dir != null)
				{
					if (Directory.Exists(Path.Combine(dir.FullName, "Resources")) && Directory.Exists(Path.Combine(dir.FullName, "src")))
					{
						return Path.Combine(dir.FullName, "Resources");
					}
					dir = dir.Parent;
				}
			}
			return "Resources";
		}
	}
}
