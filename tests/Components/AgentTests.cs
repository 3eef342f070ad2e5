using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using Xunit;

namespace Tests.Components
{
	public class AgentTests : ComponentTest
	{
		/// <summary>
		/// The anonymous object's property names become the JSON keys (Banner, Event, HandleID,
		/// Data...), so they must match the names the agents read.
		/// </summary>
		static string Json(object o) { return JsonSerializer.Serialize(o); }

		// on an 800x480 Android screen: a 320x50 banner at the bottom centre and a 300x250 box at the top right
		static AdmobAgent Admob()
		{
			Host.SetScreen(800, 480);
			AdmobAgent agent = null;
			// agent is set inside the LoadScene callback and read once LoadScene returns, so the
			// banners are in place before any test uses them.
			Host.LoadScene(() =>
			{
				agent = new GameObject("Admob").AddComponent<AdmobAgent>();
				agent.AdBanners = new[]
				{
					new AdmobBanner("bottom", "id1", AdmobBannerSize.Banner, BannerPositionMagnet.BottomCenter),
					new AdmobBanner("box", "id2", AdmobBannerSize.MediumRectangle, BannerPositionMagnet.TopRight)
				};
			});
			return agent;
		}

		static List<string> Listen(AdmobAgent agent)
		{
			var seen = new List<string>();
			// Only events raised after Listen is called are recorded.
			agent.onAdmobBannerEvent += (banner, e) => seen.Add(banner.Name + " " + e);
			return seen;
		}

		[Fact]
		public void C12_AdmobAgent_PlacesBannersAndRaisesThePluginsJsonEvents()
		{
			var agent = Admob();
			Assert.Same(agent, AdmobAgent.instance);
			// On the 800x480 screen a 320x50 banner at the bottom centre gets x = (800 - 320) / 2
			// = 240 and y = 480 - 50 = 430, so y grows downward from the top edge.
			At(agent.GetBannerPosition("bottom"), 240, 430);
			// The 300 wide box at the top right gets x = 800 - 300 = 500.
			At(agent.GetBannerPosition("box"), 500, 0);
			var seen = Listen(agent);
			agent.SendMessage("Droid_AdmobBannerEvent", Json(new { Banner = "bottom", Event = (int)AdmobBannerEvent.DidReceiveAd, BannerWidth = 320, BannerHeight = 50 }));
			agent.SendMessage("Droid_AdmobBannerEvent", Json(new { Banner = "box", Event = (int)AdmobBannerEvent.WillLeaveApplication }));
			// A banner name the agent does not hold raises no event, so the expected list has only
			// two entries.
			agent.SendMessage("Droid_AdmobBannerEvent", Json(new { Banner = "gone", Event = (int)AdmobBannerEvent.WillPresentScreen }));
			Assert.Equal(new[] { "bottom DidReceiveAd", "box WillLeaveApplication" }, seen);
			// on an iPhone a smart banner with no size of its own takes the iPhone's smart size
			Host.Platform = RuntimePlatform.IPhonePlayer;
			Host.DeviceModel = "iPhone";
			var smart = new AdmobBanner("smart", "id3", AdmobBannerSize.SmartPortrait, BannerPositionMagnet.BottomCenter);
			// The result is 0, 430 on the 800x480 screen: x 0 at the bottom centre means the smart
			// banner spans the full 800 width, and y 430 means it is 50 high.
			smart.CalculatePosition(false);
			At(smart.Position, 0, 430);
		}

		[Fact]
		public void AdmobAgent_MovesBannersAndReportsFailedAdsWithTheirError()
		{
			var agent = Admob();
			agent.SetBannerPosition("bottom", BannerPositionMagnet.TopLeft);
			At(agent.GetBannerPosition("bottom"), 0, 0);
			agent.SetBannerPosition("box", 5, 6);
			At(agent.GetBannerPosition("box"), 5, 6);
			// Setting a banner's position from numbers clears its magnet.
			Assert.Equal(BannerPositionMagnet.None, agent.AdBanners[1].Magnet);
			// An unknown banner name gives (-1, -1).
			At(agent.GetBannerPosition("gone"), -1, -1);
			var seen = Listen(agent);
			agent.SendMessage("Droid_AdmobBannerEvent", Json(new { Banner = "bottom", Event = (int)AdmobBannerEvent.FaildReceiveAd, Error = "no fill" }));
			// A message with neither Event nor Error is reported as FaildReceiveAd, and its error
			// reads "UNKNOWN".
			agent.SendMessage("Droid_AdmobBannerEvent", Json(new { Banner = "box" }));
			Assert.Equal(new[] { "bottom FaildReceiveAd", "box FaildReceiveAd" }, seen);
			Assert.Equal("no fill", agent.AdBanners[0].LastErrorMessage);
			Assert.Equal("UNKNOWN", agent.AdBanners[1].LastErrorMessage);
			// each failed banner is asked for again 20 s later (the plug-in call is empty here)
			Host.Wait(20.1f);
		}

		[Fact]
		public void C13_FacebookAgent_EventsReachTheHandlerOfTheirCallAndReadTheUser()
		{
			var fb = Add<FacebookAgent>("Facebook");
			fb.Permissions = new[] { "email" };
			var calls = new List<string>();
			// The HandleID values in the messages below show the numbering: OpenSession's handler
			// gets handle 0 and GrabUserInfo's gets handle 1, in call order.
			fb.OpenSession((e, data) => calls.Add("open " + (int)e + " " + data));
			fb.GrabUserInfo((e, data) => calls.Add("user " + e));
			string user = Json(new { name = "Sara", location = new { name = "Tehran" }, birthday = "01/02/1990", gender = "female" });
			// Data is itself a JSON string nested inside the message, so the user info is
			// serialized twice.
			fb.SendMessage("Droid_FacebookAgentEvent", Json(new { ID = (int)FacebookAgentEvent.UserInfoGrabbed, HandleID = 1, Data = user }));
			Assert.Equal(new[] { "user UserInfoGrabbed" }, calls);
			Assert.Equal(new[] { "Sara", "Tehran", "01/02/1990", "female" }, new[] { fb.Name, fb.Location, fb.Birthday, fb.Gender });
			// a handler answers once
			fb.SendMessage("Droid_FacebookAgentEvent", Json(new { ID = 5, HandleID = 0, Data = "x" }));
			// This second answer to handle 0 is dropped, so "y" never reaches the handler.
			fb.SendMessage("Droid_FacebookAgentEvent", Json(new { ID = 5, HandleID = 0, Data = "y" }));
			Assert.Equal(new[] { "user UserInfoGrabbed", "open 5 x" }, calls);
		}

		[Fact]
		public void C14_SwarmEventsCarryTheirIdAndStoreEventsTellSuccess()
		{
			var swarm = Add<SwarmAgent>("Swarm");
			Assert.Same(swarm, SwarmAgent.main);
			var seen = new List<string>();
			swarm.OnSwarmEvent += (e, data) => seen.Add(e + ":" + data);
			// The id is an object so that submit events can carry a number or a string.
			void Send(SwarmEvent e, object id) { swarm.SendMessage("Droid_OnlineBoards_Event", Json(new { Event = (int)e, ID = id })); }
			Send(SwarmEvent.SubmitScoreSuccess, 7);
			Send(SwarmEvent.SubmitAchievementSuccess, "ach9");
			Send(SwarmEvent.LoggedIn, 1);
			Send(SwarmEvent.CloudResult, 1);
			// Only the two submit events pass their ID on; LoggedIn and CloudResult arrive with
			// empty data even though their messages carry 1.
			Assert.Equal(new[] { "SubmitScoreSuccess:7", "SubmitAchievementSuccess:ach9", "LoggedIn:", "CloudResult:" }, seen);
			var store = Add<InAppStoreAgent>("Store");
			Assert.True(store.isEventSuccessPurchase(InAppStoreEvent.OnPurchaseSuccess));
			Assert.True(store.isEventSuccessPurchase(InAppStoreEvent.OnPurchaseRestored));
			// Any event value other than the two success ones gives false.
			Assert.False(store.isEventSuccessPurchase((InAppStoreEvent)7));
		}

		[Fact]
		public void C15_GCLeaderboard_ReadsItsUnreportedValueAndReportsThroughSocial()
		{
			// The key is LBID: followed by the board object's name, and it is stored before the
			// board exists.
			PlayerPrefs.SetInt("LBID:best", 42);
			GCLeaderboard board = null;
			Host.LoadScene(() => board = new GameObject("best").AddComponent<GCLeaderboard>());
			// The board's stored value is checked only after a frame has run.
			Host.Step();
			Assert.Equal(42, board.GetBestElement());
			Assert.False(board.isLastElementReported());
			board.ReportElement(100);
			Assert.Equal(100, Host.Scores["best"]);
			Assert.True(board.isLastElementReported());
			board.ReportElement(500);
			Assert.Equal(500, board.GetBestElement());
		}
	}
}
