// The host example: plays the Unity player's part. It builds the start scene, starts the game
// server stand-in, runs frames and passes on the player's commands, one a line.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Player
{
	public class Session
	{
		public GameServer.Server Server;
		// Where the host keeps how far it ran the game's clock, so a restart never goes back.
		readonly string m_clockFile;

		/// <summary>The start scene: AppGame with its roots, a main camera and an event system.</summary>
		/// <param name="clockOffset">Added to the server's clock, to start again hours later.</param>
		public Session(string saveFolder, TimeSpan clockOffset = default(TimeSpan))
		{
			Host.Reset();
			Application.persistentDataPath = saveFolder;
			Directory.CreateDirectory(saveFolder);
			string[] address = File.ReadAllText(Path.Combine(Host.ResourcesPath, "ServerAddress.txt")).Trim().Split(':');
			Server = GameServer.Server.Start(int.Parse(address[1]));
			m_clockFile = Path.Combine(saveFolder, "clock.txt");
			TimeSpan ahead = File.Exists(m_clockFile) ? new DateTime(long.Parse(File.ReadAllText(m_clockFile))) - DateTime.Now : TimeSpan.Zero;
			Server.ClockOffset = clockOffset + (ahead > TimeSpan.Zero ? ahead : TimeSpan.Zero);
			// The world scene "Pig01 _new" has no file: the objects the game looks up in it by name.
			Host.SceneObjects.UnionWith(new[] { "room1", "room2", "room3", "room4", "navPlane1", "navPlane2", "navPlane3", "navPlane4", "gbroomContent",
				"_Directional light ", "yuangongshusheweizhi", "xiaofeixiang", "changjing_moxing_renwupai", "OrderCar_TimeLine" });
			// The world scene's camera, at the camera home that MainCameraController names.
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.transform.position = new Vector3(22f, 37f, 26f);
			camera.AddComponent<Camera>();
			GameObject eventSystem = new GameObject("EventSystem");
			eventSystem.AddComponent<EventSystem>();
			UnityEngine.Object.DontDestroyOnLoad(camera);
			UnityEngine.Object.DontDestroyOnLoad(eventSystem);
			GameObject app = new GameObject("AppGame");
			new GameObject("_ObjectRoot").transform.parent = app.transform;
			GameObject ui = new GameObject("GameUIRoot");
			ui.transform.parent = app.transform;
			GameObject uiCamera = new GameObject("UICamera");
			uiCamera.transform.parent = ui.transform;
			uiCamera.AddComponent<Camera>();
			new GameObject("FormRoot").transform.parent = uiCamera.transform;
			app.AddComponent<AppGame>();
			Host.Frame();
		}

		public void Stop()
		{
			// The game's clock now, or a little later: the server's clock plus the frames' time.
			File.WriteAllText(m_clockFile, (DateTime.Now + Server.ClockOffset).AddSeconds(Time.realtimeSinceStartup).Ticks.ToString());
			Server.Stop();
			Host.Reset();
		}

		// Runs one command line and returns what it shows.
		public string Exec(string line)
		{
			// Words, or "quoted words" for names with spaces such as "Button (1)".
			string[] args = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
			if (args.Length == 0)
			{
				return "";
			}
			switch (args[0])
			{
				case "show":
					return Show() + Camera();
				case "tree":
					return Tree(args.Length > 1 ? Find(args[1]) : null);
				case "click":
					return Click(Shown(args[1]), args.Skip(2).ToArray());
				case "hold":
					return Hold(Shown(args[1]), float.Parse(args[2]));
				case "tap":
					Host.Tap(Shown(args[1]));
					Host.Run(3 * Host.Step);
					return "";
				case "touch":
					Touches(args.Skip(1).Select(float.Parse).ToArray());
					return "";
				case "drag":
					Touches(args.Skip(1).Select(float.Parse).ToArray());
					return "";
				case "pinch":
					Pinch(args.Skip(1).Select(float.Parse).ToArray());
					return Camera();
				case "key":
					Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), args[1]));
					Host.Frame();
					return "";
				case "wait":
					Host.Run(float.Parse(args[1]));
					return "";
				default:
					return "commands: show, tree [path], click <path> [method [args]], hold <path> <seconds>, tap <name>, touch x y, drag x1 y1 x2 y2, pinch x1 y1 x2 y2 x1' y1' x2' y2', key <F1>, wait <seconds>, quit\n";
			}
		}

		// An object by name or by the end of its path, active ones first, or an active one whose
		// name starts so; else the missing scene's
		// object at that path (a blank placeholder, as the game itself would find it).
		public GameObject Find(string path)
		{
			GameObject[] all = Host.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject).ToArray();
			GameObject found = all.Where(g => PathOf(g).EndsWith("/" + path) || PathOf(g) == path).OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
			// Names the game makes up as it goes (dung "zhubb" + a time) by their start.
			found = found ?? all.FirstOrDefault(g => g.activeInHierarchy && g.name.StartsWith(path));
			if (found == null && path.Contains("/"))
			{
				string[] parts = path.TrimStart('/').Split('/', 2);
				GameObject root = GameObject.Find(parts[0]);
				Transform t = root == null ? null : parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
				found = t == null ? null : t.gameObject;
			}
			if (found == null)
			{
				throw new ArgumentException("no object " + path);
			}
			return found;
		}

		// A finger reaches only what is shown.
		GameObject Shown(string path)
		{
			GameObject go = Find(path);
			if (!go.activeInHierarchy)
			{
				throw new ArgumentException("not shown: " + path);
			}
			return go;
		}

		static string PathOf(GameObject go)
		{
			return go.transform.parent == null ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;
		}

		string Camera()
		{
			UnityEngine.Camera main = UnityEngine.Camera.main;
			return main == null ? "" : "camera " + main.transform.position + " fov " + main.fieldOfView + "\n";
		}

		// The open forms and the texts on them.
		string Show()
		{
			StringBuilder text = new StringBuilder();
			foreach (ELSANO.Form form in Host.Roots().SelectMany(r => r.GetComponentsInChildren<ELSANO.Form>()))
			{
				text.AppendLine("[" + form.name + "]");
				foreach (Text label in form.GetComponentsInChildren<Text>().Where(t => !string.IsNullOrEmpty(t.text)))
				{
					text.AppendLine("  " + label.name + ": " + label.text);
				}
			}
			return text.ToString();
		}

		string Tree(GameObject root)
		{
			StringBuilder text = new StringBuilder();
			foreach (GameObject go in root != null ? new[] { root } : Host.Roots())
			{
				Tree(go.transform, 0, text);
			}
			return text.ToString();
		}

		void Tree(Transform t, int depth, StringBuilder text)
		{
			text.AppendLine(new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (off)"));
			foreach (Transform child in t)
			{
				Tree(child, depth + 1, text);
			}
		}

		// A button's onClick, or the public method a prefab button would call on a component of
		// the object or its parents (then the button's onClick, if the object is one).
		string Click(GameObject go, string[] args)
		{
			if (args.Length == 0)
			{
				go.GetComponent<Button>().onClick.Invoke();
			}
			else
			{
				foreach (Component c in go.GetComponentsInParent<Component>(true))
				{
					MethodInfo method = c.GetType().GetMethods().FirstOrDefault(m => m.Name == args[0] && m.GetParameters().Length == args.Length - 1);
					if (method != null)
					{
						object[] values = method.GetParameters().Select((p, i) => Convert.ChangeType(args[i + 1], p.ParameterType)).ToArray();
						method.Invoke(c, values);
						break;
					}
				}
				// As in Unity, a button's prefab call runs first, then the listeners the code added.
				Button button = go.GetComponent<Button>();
				if (button != null)
				{
					button.onClick.Invoke();
				}
			}
			Host.Frame();
			return "";
		}

		// Presses on an object's pointer listener, keeps it down, lets go.
		string Hold(GameObject go, float seconds)
		{
			EventTrigger trigger = go.GetComponent<EventTrigger>();
			PointerEventData data = new PointerEventData(EventSystem.current);
			trigger.OnPointerDown(data);
			Host.Run(seconds);
			trigger.OnPointerUp(data);
			Host.Frame();
			return "";
		}

		// One finger (x y), two fingers (x y x2 y2) or a drag (x1 y1 x2 y2 with "drag").
		void Touches(float[] p)
		{
			Input.SetTouches(new Touch { position = new Vector2(p[0], p[1]), phase = TouchPhase.Began });
			Host.Frame();
			if (p.Length >= 4)
			{
				Input.SetTouches(new Touch { position = new Vector2(p[2], p[3]), phase = TouchPhase.Moved });
				Host.Frame();
			}
			Input.SetTouches(new Touch { position = new Vector2(p[p.Length - 2], p[p.Length - 1]), phase = TouchPhase.Ended });
			Host.Frame();
			Input.ClearTouches();
			Host.Frame();
		}

		// Two fingers from (x1 y1, x2 y2) to (x1' y1', x2' y2').
		void Pinch(float[] p)
		{
			Input.SetTouches(new Touch { position = new Vector2(p[0], p[1]), phase = TouchPhase.Began }, new Touch { position = new Vector2(p[2], p[3]), phase = TouchPhase.Began });
			Host.Frame();
			Input.SetTouches(new Touch { position = new Vector2(p[4], p[5]), phase = TouchPhase.Moved }, new Touch { position = new Vector2(p[6], p[7]), phase = TouchPhase.Moved });
			Host.Frame();
			Input.SetTouches(new Touch { position = new Vector2(p[4], p[5]), phase = TouchPhase.Ended }, new Touch { position = new Vector2(p[6], p[7]), phase = TouchPhase.Ended });
			Host.Frame();
			Input.ClearTouches();
			Host.Frame();
		}
	}

	public static class Program
	{
		public static void Main(string[] args)
		{
			Session session = new Session(args.Length > 0 ? args[0] : Path.Combine(Directory.GetCurrentDirectory(), "save"),
				TimeSpan.FromHours(args.Length > 1 ? double.Parse(args[1]) : 0));
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
			{
				try
				{
					Console.Write(session.Exec(line));
				}
				catch (Exception ex)
				{
					Console.WriteLine("! " + (ex.InnerException ?? ex).Message);
				}
			}
			session.Stop();
		}
	}
}
