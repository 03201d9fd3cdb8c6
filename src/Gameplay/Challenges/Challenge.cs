/*
 * Serializable challenge and hint data, plus helpers that pack a level id and a challenge index
 * into one challenge id as levelId * 100 + index.
 */
using System;
using com.fenvito.blackbox.Gameplay.Hints;
using UnityEngine;

namespace com.fenvito.blackbox.Gameplay.Challenges {
	[Serializable]
	public class ChallengeConfig {
		public int Id;
		public string PurchaseId;
		public string Name = "Challenge";
		public Hint[] Hints = new Hint[4];
	}
	
	[Serializable]
	public class Hint {
		public string Term;
		public HintType Type;
	}
	
    public class ChallengeIdAttribute : PropertyAttribute {}

    public class ChallengeUtils {
    	/// <summary>
    	/// Level 3 with index 7 gives 307. An index of 100 or more would spill into the level part.
    	/// </summary>
    	public static int GenerateChallengeId(int levelId, int challengeIndex) {
    		return levelId * 100 + challengeIndex;
    	}
    	
    	/// <summary>
    	/// Integer division undoes the encoding: 307 / 100 = 3.
    	/// </summary>
    	public static int GetLevelIdByChallengeId(int challengeId) {
    		return challengeId / 100;
    	}
    	
    	public static int GetChallengeIndexById(int challengeId) {
    		// For example, 307 % 100 = 7.
    		return challengeId % 100;
    	}
    }
}
