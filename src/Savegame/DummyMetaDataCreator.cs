/*
 * Produces JSON metadata that holds only the local time as a fourteen-digit string running from
 * year to second, so the values sort chronologically.
 */
using System;
using UnityEngine;


namespace ZalveTec.Savegame {
	public class DummyMetaDataCreator : AMetaDataCreator {
		public override string CreateMetaData() {
			DummyData metaData = new DummyData {timestamp = DateTime.Now.ToString("yyyyMMddHHmmss")};
			return JsonUtility.ToJson(metaData);
		}

		private class DummyData {
			public string timestamp;
		}
	}
}
