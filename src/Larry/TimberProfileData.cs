/*
 * Serializable record of one profile's display data as TimberView reads it: a list of picture
 * refs, one text ref per field, a location ref and a score.
 */
using System;
using System.Collections.Generic;
using ZalveTec.Databases;
using UnityEngine;

namespace ZalveTec.Larry {
	[Serializable]
	public class TimberProfileData {
		public List<CBDatabaseRef> pictureRefs;
		public CBDatabaseRef realNameRef;
		public CBDatabaseRef userNameRef;
		public CBDatabaseRef jobRef;
		public CBDatabaseRef ageRef;
		public CBDatabaseRef sexualOrientationRef;
		public CBDatabaseRef favouritePositionRef;
		public CBDatabaseRef genderRef;
		public CBDatabaseRef taglineRef;
		public CBDatabaseRef locationRef;
		public int score;
	}
}
