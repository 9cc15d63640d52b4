// Replacement for I2 Localization's ScriptLocalization: looks terms up in the English texts of
// src/Localization.json, which the build embeds in the game's assembly. A missing term gives the
// term itself.
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace I2.Loc
{
	public static class ScriptLocalization
	{
		const string RESOURCE_SUFFIX = "Localization.json";

		static Dictionary<string, string> terms;

		public static string Get(string term)
		{
			if (terms == null)
			{
				terms = load();
			}

			string text;
			if (term != null && terms.TryGetValue(term, out text))
			{
				return text;
			}
			return term;
		}

		static Dictionary<string, string> load()
		{
			Assembly assembly = typeof(ScriptLocalization).Assembly;
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (name.EndsWith(RESOURCE_SUFFIX))
				{
					using (Stream stream = assembly.GetManifestResourceStream(name))
					{
						return JsonSerializer.Deserialize<Dictionary<string, string>>(stream);
					}
				}
			}
			return new Dictionary<string, string>();
		}
	}
}
