/*
 * Runs the game headlessly from a script. Main sets the engine up with the data folder, optionally
 * forces the platform, builds the first scene and steps one frame, then reads standard input a
 * line at a time until it ends or a quit command arrives. Run dispatches each line on its first
 * word: input commands advance frames through EngineHost, inspection commands print objects,
 * controls and components, and reflection commands get, set or call members named as Type.member.
 * Find, TypeOf and Member resolve names, Parse turns argument text into the needed type, and Show
 * prints results. A failing command prints a line starting with "!" and the loop goes on.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Lanvovio.Mobile;
using Lanvovio.Mobile.UI;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Starts the game as a player would: sets the engine up, builds the first scene and runs
	/// frames, reading one command a line from standard input (shared/DESIGN.md, "The host").
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			Scenes.Setup(Path.Combine(AppContext.BaseDirectory, "data"));
			// The first argument names a RuntimePlatform, matched without regard to case, and is
			// set before BuildFirstScene runs.
			if (args.Length > 0) Application.platform = (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), args[0], true);
			Scenes.BuildFirstScene();
			EngineHost.Step();
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				// Blank lines and lines starting with # are skipped, so a script can hold
				// comments.
				if (line.Trim().Length == 0 || line.StartsWith("#")) continue;
				try
				{
					if (!Run(line.Trim())) break;
				}
				catch (Exception e)
				{
					// Reflective member calls wrap a thrown exception in
					// TargetInvocationException, so the inner exception's message is the one
					// printed.
					Console.WriteLine("! " + (e is TargetInvocationException ? e.InnerException : e).Message);
				}
			}
			// Preferences are saved whether the loop ended by quit or by the end of input.
			PlayerPrefs.Save();
		}

		public static bool Run(string line)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			// rest is everything after the command word, with inner spaces kept, so "click Start
			// Button" gives "Start Button".
			string rest = line.Substring(w[0].Length).Trim();
			switch (w[0])
			{
				case "step": EngineHost.Step(int.Parse(w[1])); break;
				case "wait": EngineHost.Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
				case "tap": Tap(new Vector2(Num(w[1]), Num(w[2]))); break;
				case "click": Click(rest); break;
				case "type": EngineHost.Type(rest); EngineHost.Step(); break;
				case "key": EngineHost.Key(KeyOf(w[1])); EngineHost.Step(2); break;
				case "hold":
					// Keys held together (LeftAlt+UpArrow) go down one a frame and up, last first, after the time.
					KeyCode[] keys = w[1].Split('+').Select(KeyOf).ToArray();
					foreach (KeyCode k in keys) EngineHost.KeyState(k, true);
					EngineHost.Wait(Num(w[2]));
					foreach (KeyCode k in keys.Reverse()) EngineHost.KeyState(k, false);
					EngineHost.Step(keys.Length);
					break;
				case "drag":
					// The drag is split into one move per frame over the given seconds, so 0.5 s
					// at a FrameTime of 1/60 gives 30 moves. Anything shorter than a frame still
					// gets one move, and two extra frames follow.
					int moves = Math.Max(1, (int)(Num(w[5]) / EngineHost.FrameTime));
					EngineHost.Drag(new Vector2(Num(w[1]), Num(w[2])), new Vector2(Num(w[3]), Num(w[4])), moves);
					EngineHost.Step(moves + 2);
					break;
				case "ui": PrintUI(); break;
				case "objects":
					foreach (var go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>())
						Console.WriteLine(go.name + (go.activeInHierarchy ? "" : " (inactive)"));
					break;
				case "find":
					foreach (var c in Find(rest).GetComponents<UnityEngine.Component>()) Console.WriteLine(c.GetType().FullName);
					break;
				case "new":
					var created = new GameObject(w[1]);
					foreach (var t in w.Skip(2)) created.AddComponent(TypeOf(t));
					break;
				case "set": Member(w[1], w[2], out object target, out MemberInfo m); SetValue(target, m, string.Join(" ", w.Skip(3))); break;
				// get reads the field or property through reflection and prints it with Show, so a
				// null value prints as null.
				case "get": Member(w[1], w[2], out target, out m); Console.WriteLine(Show(m is FieldInfo f ? f.GetValue(target) : ((PropertyInfo)m).GetValue(target))); break;
				case "call": Call(w); break;
				case "send":
					// Within a frame, as the engine sends messages (a Destroy then waits for the frame's end).
					GameObject receiver = Find(w[1]);
					// The message argument is the words after the method name joined by spaces, or
					// null if there are none.
					EngineHost.QueueFrame(() => receiver.SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null));
					EngineHost.Step();
					break;
				case "scene": Application.LoadLevel(rest); EngineHost.Step(); break;
				case "prefs": PlayerPrefs.Save(); Console.WriteLine(File.ReadAllText(PlayerPrefs.FilePath)); break;
				case "quit": return false;
				default: Console.WriteLine("! unknown command: " + w[0]); break;
			}
			return true;
		}

		static float Num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

		static KeyCode KeyOf(string name) { return (KeyCode)Enum.Parse(typeof(KeyCode), name, true); }

		static void Tap(Vector2 point)
		{
			EngineHost.Tap(point);
			EngineHost.Step(2);
		}

		/// <summary>The centre of a visible UI control, by its name in the layout.</summary>
		static void Click(string name)
		{
			var control = UIContext.Instance.GetComponent<Control>(name);
			if (control == null || !IsShown(control)) throw new ArgumentException("no visible control " + name);
			// Taps the position plus half the size, so a control at (100, 40) of size (80, 20) is
			// tapped at (140, 50).
			Tap(control.GlobalPosition + control.Size / 2);
		}

		static bool IsShown(Control c)
		{
			// A control counts as shown only if it and every Control above it are Visible. The
			// walk stops at the first parent that is not a Control.
			return c.Visible && (!(c.Parent is Control) || IsShown((Control)c.Parent));
		}

		static void PrintUI()
		{
			// Each shown control prints its name, type, position and size with at most one
			// decimal, plus its quoted text for a TextControl whose text is not null.
			foreach (var c in UIContext.Instance.OfType<Control>().Where(IsShown))
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1} ({2:0.#}, {3:0.#}, {4:0.#}, {5:0.#}){6}", c.Name, c.GetType().Name,
					c.GlobalPosition.x, c.GlobalPosition.y, c.Size.x, c.Size.y, c is TextControl t && t.Text != null ? " \"" + t.Text + "\"" : ""));
			foreach (var d in EngineHost.Drawn) Console.WriteLine("drawn " + d);
		}

		static GameObject Find(string name)
		{
			// If several objects share the name, the first one FindObjectsOfType returns is used.
			var go = UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().FirstOrDefault(g => g.name == name);
			if (go == null) throw new ArgumentException("no object " + name);
			return go;
		}

		static Type TypeOf(string name)
		{
			// Matches the full or short name across every loaded assembly, and the first match is
			// taken when short names clash.
			var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
				.FirstOrDefault(t => t.FullName == name || t.Name == name);
			if (type == null) throw new ArgumentException("no type " + name);
			return type;
		}

		/// <summary>OBJ and Type.member: the component (or the object) and its field or property.</summary>
		static void Member(string obj, string typeMember, out object target, out MemberInfo member)
		{
			// The last dot splits the text, so "Host.Program.x" gives type Host.Program and member
			// x. Text with no dot makes Substring throw, and Main prints that error.
			int dot = typeMember.LastIndexOf('.');
			Type type = TypeOf(typeMember.Substring(0, dot));
			string name = typeMember.Substring(dot + 1);
			GameObject go = Find(obj);
			// Naming GameObject as the type targets the object itself; any other type targets its
			// first component of that type.
			target = type == typeof(GameObject) ? go : (object)go.GetComponent(type);
			if (target == null) throw new ArgumentException(obj + " has no " + type.Name);
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
			// A field is tried before a property, and static, non-public and inherited static
			// members are included.
			member = (MemberInfo)type.GetField(name, all) ?? type.GetProperty(name, all);
			if (member == null) throw new ArgumentException(type.Name + " has no " + name);
		}

		static void SetValue(object target, MemberInfo m, string text)
		{
			var f = m as FieldInfo;
			var p = m as PropertyInfo;
			object value = Parse(text, f != null ? f.FieldType : p.PropertyType);
			if (f != null) f.SetValue(target, value);
			else p.SetValue(target, value);
		}

		static void Call(string[] w)
		{
			int dot = w[2].LastIndexOf('.');
			Type type = TypeOf(w[2].Substring(0, dot));
			object target = Find(w[1]).GetComponent(type);
			// The first instance method with that name and as many parameters as remaining words
			// is taken, in GetMethods order.
			var method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(x => x.Name == w[2].Substring(dot + 1) && x.GetParameters().Length == w.Length - 3);
			// Each word after the method name becomes one argument, parsed to that parameter's
			// type, so an argument cannot contain spaces.
			var values = method.GetParameters().Select((p, i) => Parse(w[3 + i], p.ParameterType)).ToArray();
			Console.WriteLine(Show(method.Invoke(target, values)));
		}

		/// <summary>Numbers, true/false, enum names, "x,y,z", @OBJ, res:PATH.</summary>
		static object Parse(string text, Type type)
		{
			if (text.StartsWith("@"))
			{
				GameObject go = Find(text.Substring(1));
				return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
			}
			if (text.StartsWith("res:")) return Resources.Load(text.Substring(4), type);
			if (type.IsEnum) return Enum.Parse(type, text, true);
			if (type == typeof(Vector3) || type == typeof(Vector2))
			{
				// "1,2,3" gives Vector3(1, 2, 3), and for a Vector2 any third number is ignored.
				float[] v = text.Split(',').Select(Num).ToArray();
				return type == typeof(Vector3) ? new Vector3(v[0], v[1], v[2]) : (object)new Vector2(v[0], v[1]);
			}
			// Only surrounding quotes are removed, since the words have already been split at
			// spaces.
			if (type == typeof(string)) return text.Trim('"');
			// Everything else is converted with the invariant culture, so "1.5" reads as 1.5 in
			// any locale.
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}

		static string Show(object value)
		{
			return value == null ? "null" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}
	}
}
