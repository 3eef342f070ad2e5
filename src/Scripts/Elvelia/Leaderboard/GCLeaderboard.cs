using UnityEngine;
#if UNITY_IOS || UNITY_ANDROID
using UnityEngine.SocialPlatforms;
#endif


public class GCLeaderboard : iLeaderboard {
	
	
	int last_value_to_report;
	
	protected override void Start() {
		base.Start();
		
		last_value_to_report=PlayerPrefs.GetInt("LBID:"+RefrenceName,0);
	}
	
	
	
	public override void ReportElement(long val)
	{
#if UNITY_IOS || UNITY_ANDROID
		
		Social.ReportScore (val, RefrenceName, delegate(bool result) {
			if (result)
			{
				last_value_to_report=-(int)val;
				PlayerPrefs.SetInt("LBID:"+RefrenceName,last_value_to_report);
			}
			else
			{
				last_value_to_report=(int)val;
				PlayerPrefs.SetInt("LBID:"+RefrenceName,last_value_to_report);
			}
		});
#endif
	}
	
	public override long GetBestElement()
	{
		return Mathf.Abs(last_value_to_report);
	}
	
	public override bool isLastElementReported()
	{
		return last_value_to_report <= 0;
	}
}
