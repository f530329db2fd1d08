/*
 * A serializable pair of strings, KeyName and KeyID, both set by the constructor.
 */
namespace ZalveTec.Databases {
	[System.Serializable]
	public class DatabaseKey {
		public string KeyName;
		[ReadOnly]
		public string KeyID;

		public DatabaseKey(string keyName, string keyID) {
			KeyName = keyName;
			KeyID = keyID;
		}
	}
}
