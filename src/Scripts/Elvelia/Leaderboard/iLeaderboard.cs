/*
 * Base for leaderboard components: subclasses report and read elements, and an empty RefrenceName
 * falls back to the GameObject's name in Start.
 */
using UnityEngine;

public abstract class iLeaderboard : MonoBehaviour {
	public string RefrenceName;
	
	protected virtual void Start() {
		if (string.IsNullOrEmpty(RefrenceName))
			RefrenceName=gameObject.name;
	}
	
	public abstract void ReportElement(long val);
	public abstract long GetBestElement();
	public abstract bool isLastElementReported();
}
