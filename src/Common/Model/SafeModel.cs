using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Common.Model {
	/**
	 * Current values of the described settings.
	 */
	public class ModelSettings {
		internal readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public float GetFloat(string key) {
			return (float)values[key];
		}

		public int GetInt(string key) {
			return (int)values[key];
		}
	}

	/**
	 * Settings that start from the description's defaults, then the values last downloaded (kept in
	 * PlayerPrefs), and are updated from the server. A failed download or a bad line is logged and
	 * leaves the values as they were.
	 */
	public class SafeModel {
		public enum Mode {
			GET_CONTENT
		}

		public readonly ModelSettings settings = new ModelSettings();

		private string gameName;
		private string homeURL;
		private ModelDescription description;

		// Accepted "key=value" values, kept in PlayerPrefs for the next start.
		private Dictionary<string, string> acceptedValues = new Dictionary<string, string>();

		private string prefsKey {
			get { return "model." + gameName; }
		}

		public SafeModel(string gameName, string homeURL, ModelDescription description, Mode mode) {
			this.gameName = gameName;
			this.homeURL = homeURL;
			this.description = description;

			foreach(var pair in description.defaults) {
				settings.values[pair.Key] = pair.Value;
			}

			Apply(PlayerPrefs.GetString(prefsKey, ""));
		}

		public void StartDownloadFromServer(MonoBehaviour host) {
			host.StartCoroutine(Download());
		}

		private IEnumerator Download() {
			WWW www;
			try {
				www = new WWW(homeURL + gameName);
			} catch(Exception e) {
				Debug.LogWarning("Model download failed: " + e.Message);
				yield break;
			}

			yield return www;

			try {
				if(!string.IsNullOrEmpty(www.error)) {
					Debug.LogWarning("Model download failed: " + www.error);
				} else {
					Apply(www.text);

					var text = new StringBuilder();
					foreach(var pair in acceptedValues) {
						text.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
					}
					PlayerPrefs.SetString(prefsKey, text.ToString());
				}
			} catch(Exception e) {
				Debug.LogWarning("Model download failed: " + e.Message);
			}
		}

		/**
		 * Takes each "key=value" line whose key is described and whose value parses as that key's
		 * type; other lines are logged and skipped.
		 */
		private void Apply(string text) {
			foreach(string rawLine in text.Split('\n')) {
				string line = rawLine.Trim();
				if(line.Length == 0) {
					continue;
				}

				int separator = line.IndexOf('=');
				string key = separator > 0 ? line.Substring(0, separator).Trim() : "";
				string rawValue = line.Substring(separator + 1).Trim();

				object defaultValue, value;
				if(description.defaults.TryGetValue(key, out defaultValue) && TryParse(rawValue, defaultValue, out value)) {
					settings.values[key] = value;
					acceptedValues[key] = rawValue;
				} else {
					Debug.LogWarning("Model line skipped: " + line);
				}
			}
		}

		private static bool TryParse(string text, object defaultValue, out object value) {
			int intValue;
			float floatValue;

			if(defaultValue is int && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue)) {
				value = intValue;
				return true;
			} else if(defaultValue is float && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out floatValue)) {
				value = floatValue;
				return true;
			}

			value = null;
			return false;
		}
	}
}
