using System.Collections.Generic;

namespace Common.Model {
	/**
	 * The settings a game expects: each key with its type and default value (float or int).
	 */
	public class ModelDescription {
		public readonly int version;

		public readonly Dictionary<string, object> defaults = new Dictionary<string, object>();

		public ModelDescription(int version) {
			this.version = version;
		}

		public void AddDescription(string key, float defaultValue) {
			defaults[key] = defaultValue;
		}

		public void AddDescription(string key, int defaultValue) {
			defaults[key] = defaultValue;
		}
	}
}
