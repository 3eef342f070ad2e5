/*
 * Leaderboard that discards reported values, returns 0 as best and false for reported.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;


public class Customboard : iLeaderboard {
	public override void ReportElement(long val) {
	}
	
	public override long GetBestElement() {
		return 0;
	}
	
	public override bool isLastElementReported() {
		return false;
	}
}
