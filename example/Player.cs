// The host's (engine's) part: the player loop - frames, touches, keys, pause and alert answers - driven by commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Prime31;
using UnityEngine;

namespace Example
{
	public class Player
	{
		/// <summary>
		/// The usage text shown for an empty or unknown command; Program also prints it once at
		/// start-up.
		/// </summary>
		public const string Commands = "commands: tap PATH | drag PATH DX DY | key escape | wait SECONDS | pause | resume | alert BUTTON | show | quit";

		// what building the scene and its first frames printed
		public string Startup { get; private set; }
		// `quit` was given, or the game called Application.Quit
		public bool Quit { get { return quit || Host.Quit; } }
		/// <summary>
		/// Set only by the `quit` command. The Quit property also reports a quit that the game
		/// asked the host for.
		/// </summary>
		bool quit;

		/// <summary>
		/// Everything printed during start-up lands in Startup instead of on the console. The steps
		/// run in this order: host reset, static plug-in state cleared, data path made absolute,
		/// scene built, five frames stepped. A relative dataDir such as "game-data" is resolved
		/// against the current directory.
		/// </summary>
		public Player(string dataDir, PortalNames portal)
		{
			Startup = Capture(() => {
				Host.Reset();
				ForgetPluginHandlers();
				Host.PersistentDataPath = Path.GetFullPath(dataDir);
				SceneBuilder.Build(portal);
				Host.Step(5);
			});
		}

		// as at a fresh start of the app: the plug-in stand-ins' static events forget the handlers of an earlier scene
		// (UIManager adds its handlers in Start and never removes them), no alert is left open, nobody is logged in to Twitter and no interstitial is loaded
		static void ForgetPluginHandlers()
		{
			// Every static field of a delegate type, public or not, on each Prime31-namespace type
			// in the assembly holding EtceteraAndroid is set to null. This includes the backing
			// fields of static events, so handlers added by a scene built earlier in the same
			// process are dropped.
			foreach (Type type in typeof(EtceteraAndroid).Assembly.GetTypes())
				if (type.Namespace == "Prime31")
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (typeof(Delegate).IsAssignableFrom(f.FieldType))
							f.SetValue(null, null);
			// Sent after the clearing loop, so a click with no button reaches none of the handlers
			// that were held in the cleared fields.
			EtceteraAndroidManager.alertButtonClicked(null);
			// Both fields are private and are set by name through reflection. TwitterCombo's field
			// is static; AdManager's field belongs to AdManager.Instance, so that instance has to
			// exist by this point.
			typeof(TwitterCombo).GetField("loggedIn", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, false);
			typeof(AdManager).GetField("interstitialReady", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(AdManager.Instance, false);
		}

		// runs one command; returns what it printed (Debug output, opened URLs, alerts, stand-in events, `show`)
		public string Run(string command)
		{
			// Splitting into at most two parts keeps the whole argument, spaces included, in
			// words[1]. An empty line gives words[0] == "", which falls through to the usage text.
			return Capture(() => Execute(command.Trim().Split(new[] { ' ' }, 2)));
		}

		static string Capture(Action action)
		{
			// The console writer is swapped for a StringWriter and restored in the finally block,
			// so an exception from the action still leaves the real console in place.
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			// State is snapshotted before the action runs. A note is appended only when the
			// progress dialog changed state, or when the host quit during this action but had not
			// quit before it.
			bool progress = EtceteraAndroid.ProgressDialogShown, quitBefore = Host.Quit;
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(console);
			}
			if (progress != EtceteraAndroid.ProgressDialogShown)
				output.WriteLine("Progress dialog " + (EtceteraAndroid.ProgressDialogShown ? "shown" : "hidden"));
			if (!quitBefore && Host.Quit)
				output.WriteLine("Application quit");
			return output.ToString();
		}

		void Execute(string[] words)
		{
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0])
			{
				case "tap":
				case "drag":
					string path = arg;
					Vector2 by = Vector2.zero;
					if (words[0] == "drag")
					{
						string[] parts = arg.Split(' ');
						// DX and DY are parsed from the last two words with the invariant culture,
						// so PATH may contain spaces. For example, "drag UI/Top/Top Panel/Left
						// Buttons/BackButton 100 -20" gives that path and a by of (100, -20).
						if (parts.Length < 3 || !float.TryParse(parts[parts.Length - 2], NumberStyles.Float, CultureInfo.InvariantCulture, out by.x)
							|| !float.TryParse(parts[parts.Length - 1], NumberStyles.Float, CultureInfo.InvariantCulture, out by.y))
						{
							Console.WriteLine("usage: drag PATH DX DY");
							return;
						}
						path = string.Join(" ", parts, 0, parts.Length - 2);
					}
					GameObject go = Find(path);
					if (go == null)
					{
						Console.WriteLine("nothing active ends with " + path);
						return;
					}
					// The screen point is taken even when the object cannot be touched now, so the
					// touch lands on its place and reaches whatever covers that spot.
					Vector2 at = ScreenPoint(go);
					if (!Touchable().Contains(go))
						Console.WriteLine("(" + PathOf(go.transform) + " cannot be touched now; touching its place)");
					// A tap runs four frames: two after touch down and two after release. A drag
					// adds one frame per move, nine frames in all.
					Host.TouchDown(at);
					Host.Step(2);
					// A drag moves in five equal steps toward at + by. With by (100, 0), the
					// finger passes x+20, x+40 and so on up to x+100. A tap skips this loop
					// because by stays zero.
					for (int i = 1; by != Vector2.zero && i <= 5; i++)
					{
						Host.TouchMove(at + by * (i / 5f));
						Host.Step();
					}
					Host.TouchUp();
					Host.Step(2);
					break;
				case "key":
					if (arg != "escape")
					{
						Console.WriteLine("usage: key escape");
						return;
					}
					Host.PressKey(KeyCode.Escape);
					Host.Step(2);
					break;
				case "wait":
					float seconds;
					// A value that is not a number, such as "2s", prints the usage line and waits
					// for nothing.
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					{
						Console.WriteLine("usage: wait SECONDS");
						return;
					}
					Host.Wait(seconds, true);
					break;
				case "pause":
					Host.Pause();
					Host.Step();
					break;
				case "resume":
					Host.Resume();
					Host.Step();
					break;
				case "alert":
					// With no alert open, the note is printed, but the click is still sent and a
					// frame still runs.
					if (EtceteraAndroid.PendingAlert == null)
						Console.WriteLine("no alert is open");
					// ARG is passed on as the button text; `alert` with no argument sends an empty
					// string.
					EtceteraAndroidManager.alertButtonClicked(arg);
					Host.Step();
					break;
				case "show":
					Show();
					break;
				case "quit":
					quit = true;
					break;
				default:
					Console.WriteLine(Commands);
					break;
			}
		}

		// ---------------------------------------------------------------- what the screen holds

		static string PathOf(Transform t)
		{
			// Joins names from the root down with slashes, e.g. "UI/Top/Coins" for Coins under Top
			// under UI. Find and Show compare against this form.
			return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
		}

		static Camera CameraOf(GameObject go)
		{
			// Objects on the "secondcam" layer belong to the second camera's touch agent; every
			// other layer maps to the main agent.
			TouchAgent agent = go.layer == LayerMask.NameToLayer("secondcam") ? UIManager.Instance.secondCameraTouchAgent : UIManager.Instance.touchAgent;
			return agent.TouchingCamera;
		}

		static bool OnScreen(GameObject go, Vector3 world)
		{
			Camera cam = CameraOf(go);
			Vector3 v = cam.WorldToViewportPoint(world);
			// True only when both viewport coordinates lie within 0..1 for the camera that handles
			// the object, and that camera is enabled.
			return cam.enabled && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}

		static Vector2 ScreenPoint(GameObject go)
		{
			Collider c = go.GetComponent<Collider>();
			// A collider's bounds centre is preferred. For a left-anchored button built by
			// SceneBuilder.Button, that centre lies half a width to the right of the transform
			// position.
			Vector3 world = c != null ? c.bounds.center : go.transform.position;
			return CameraOf(go).WorldToScreenPoint(world);
		}

		/// <summary>
		/// TouchAgent keeps its registered colliders in a private field named TouchableColliders.
		/// The field is read through reflection and cast to List&lt;Collider&gt; in Touchable.
		/// </summary>
		static readonly FieldInfo Registered = typeof(TouchAgent).GetField("TouchableColliders", BindingFlags.Instance | BindingFlags.NonPublic);

		// the colliders a touch would reach now: registered with an enabled touch agent, culled in, active and on its camera
		static List<GameObject> Touchable()
		{
			var list = new List<GameObject>();
			foreach (TouchAgent agent in new[] { UIManager.Instance.touchAgent, UIManager.Instance.secondCameraTouchAgent })
			{
				if (!agent.enabled)
					continue;
				foreach (Collider c in (List<Collider>)Registered.GetValue(agent))
				{
					GameObject go = c.gameObject;
					// The `c &&` test uses Unity's bool conversion to skip destroyed colliders.
					// The layer test checks the agent's Culling mask; layer 10, for example, needs
					// bit 1 << 10 = 1024 set. list.Contains keeps an object that both agents reach
					// from being listed twice.
					if (c && c.enabled && go.activeInHierarchy && ((int)agent.Culling & (1 << go.layer)) != 0
						&& OnScreen(go, c.bounds.center) && !list.Contains(go))
						list.Add(go);
				}
			}
			return list;
		}

		// the active object whose hierarchy path ends with PATH; one that can be touched now first
		static GameObject Find(string path)
		{
			var found = new List<GameObject>();
			// Matching is by whole path segments: "BackButton" matches ".../Left
			// Buttons/BackButton" but not an object named "XBackButton", since the suffix must
			// follow a slash. Inactive objects never match.
			foreach (GameObject go in Host.AllObjects)
			{
				string p = PathOf(go.transform);
				if (go.activeInHierarchy && (p == path || p.EndsWith("/" + path)))
					found.Add(go);
			}
			// When several objects match, one that can be touched now wins. Next comes any match
			// with a Collider, then the first match in Host.AllObjects order. No match gives null.
			List<GameObject> touchable = Touchable();
			foreach (GameObject go in found)
				if (touchable.Contains(go))
					return go;
			foreach (GameObject go in found)
				if (go.GetComponent<Collider>() != null)
					return go;
			return found.Count > 0 ? found[0] : null;
		}

		static void Show()
		{
			var sb = new StringBuilder("texts:\n");
			foreach (GameObject go in Host.AllObjects)
			{
				TextMesh text = go.GetComponent<TextMesh>();
				Renderer r = go.GetComponent<Renderer>();
				// Skipped are objects with no TextMesh, inactive ones, ones with a disabled
				// renderer, empty texts, names ending in "Shadow" (the offset copies placed beside
				// texts) and texts positioned outside their camera's view.
				if (text == null || !go.activeInHierarchy || (r != null && !r.enabled) || string.IsNullOrEmpty(text.text)
					|| go.name.EndsWith("Shadow") || !OnScreen(go, go.transform.position))
					continue;
				// Carriage returns are dropped and line breaks become " | ", so each text stays on
				// one output line.
				sb.Append("  ").Append(PathOf(go.transform)).Append(": ").Append(text.text.Replace("\r", "").Replace("\n", " | ")).Append('\n');
			}
			sb.Append("touchable:\n");
			foreach (GameObject go in Touchable())
			{
				ColorButton b = go.GetComponent<ColorButton>();
				sb.Append("  ").Append(PathOf(go.transform));
				// A touchable object whose ColorButton reports IsLocked gets a "(locked)" mark.
				if (b != null && b.IsLocked)
					sb.Append(" (locked)");
				sb.Append('\n');
			}
			if (EtceteraAndroid.PendingAlert != null)
				sb.Append("alert: ").Append(EtceteraAndroid.PendingAlert.Title).Append(" - ").Append(EtceteraAndroid.PendingAlert.Message)
					.Append(" [").Append(string.Join("/", EtceteraAndroid.PendingAlert.Buttons)).Append("]\n");
			sb.Append("coins: ").Append(ItemsInfo.Instance.Coins).Append('\n');
			Console.Write(sb.ToString());
		}
	}
}
