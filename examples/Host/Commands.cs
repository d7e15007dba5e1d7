// Reads the Host's commands: wait, tap, drag, pinch, key, pause, resume, send, show, quit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

class Commands
{
	// Returns false when the run should end.
	public bool Run(string line)
	{
		line = StripComment(line).Trim();
		if (line.Length == 0) return true;
		Console.WriteLine("> " + line);
		try { return Execute(Split(line)); }
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
		{
			Console.WriteLine("? bad command: " + e.Message);
			return true;
		}
	}

	bool Execute(List<string> words)
	{
		string verb = words[0].ToLowerInvariant();
		var rest = words.Skip(1).ToList();
		switch (verb)
		{
			case "wait":
				Program.Frames(Mathf.RoundToInt(ParseFloat(rest[0]) / Program.FrameTime));
				break;
			case "tap":
				var tapped = Find(string.Join(" ", rest));
				if (tapped != null && !UICamera.Visible(tapped)) Console.WriteLine("? not visible: " + PathOf(tapped));
				else if (tapped != null)
				{
					Covered(tapped);
					UICamera.Tap(tapped);
					Program.Frames(1);
				}
				break;
			case "drag":
				var dragged = Find(string.Join(" ", rest.Take(rest.Count - 1)));
				if (dragged != null)
				{
					Covered(dragged);
					UICamera.Drag(dragged, ParseFloat(rest[rest.Count - 1]));
					Program.Frames(1);
				}
				break;
			case "pinch":
				TouchGesture.Pinch(ParseFloat(rest[0]));
				Program.Frames(1);
				break;
			case "key":
				EngineHost.SetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), rest[0], true));
				Program.Frames(1);
				break;
			case "pause":
				EngineHost.ApplicationPause(true);
				Program.Paused = true;
				break;
			case "resume":
				Program.Paused = false;
				EngineHost.ApplicationPause(false);
				Program.Frames(1);
				break;
			case "send":
				Send(rest);
				break;
			case "show":
				ScreenText.Show();
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("? unknown command " + verb);
				break;
		}
		return true;
	}

	// The touch goes to whatever lies over the object, as on the phone; say so.
	static void Covered(GameObject go)
	{
		var hit = UICamera.Hit(go);
		if (hit != go) Console.WriteLine("? " + PathOf(go) + " is covered by " + PathOf(hit));
	}

	static string StripComment(string line)
	{
		for (int i = 0; i < line.Length; i++)
		{
			if (line[i] == '#' && (i == 0 || char.IsWhiteSpace(line[i - 1]))) return line.Substring(0, i);
		}
		return line;
	}

	// Words split at blanks; "double quotes" keep a name with blanks together.
	static List<string> Split(string line)
	{
		var words = new List<string>();
		int i = 0;
		while (i < line.Length)
		{
			if (char.IsWhiteSpace(line[i])) { i++; continue; }
			if (line[i] == '"')
			{
				int end = line.IndexOf('"', i + 1);
				if (end < 0) end = line.Length;
				words.Add(line.Substring(i + 1, end - i - 1));
				i = end + 1;
			}
			else
			{
				int end = i;
				while (end < line.Length && !char.IsWhiteSpace(line[end])) end++;
				words.Add(line.Substring(i, end - i));
				i = end;
			}
		}
		return words;
	}

	static float ParseFloat(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	public static string PathOf(GameObject go)
	{
		var names = new List<string>();
		for (var t = go.transform; t != null; t = t.parent) names.Insert(0, t.name);
		return string.Join("/", names);
	}

	static GameObject Match(string name, bool inactive = false)
	{
		GameObject found = null;
		foreach (var go in EngineHost.SceneObjects)
		{
			if (go.activeInHierarchy == inactive) continue;
			var path = PathOf(go);
			if (go.name != name && path != name && !path.EndsWith("/" + name)) continue;
			// Of inactive matches, one under an active root (the current orientation's UI) comes first.
			var root = go.transform;
			while (root.parent != null) root = root.parent;
			if (!inactive || root.gameObject.activeSelf) return go;
			found = found ?? go;
		}
		return found;
	}

	static GameObject Find(string name)
	{
		var go = Match(name);
		if (go == null) Console.WriteLine("? no active object " + name);
		return go;
	}

	// send NAME METHOD [ARG]: SendMessage when a component has such a message (no result); otherwise a
	// public method of a component called by reflection, its result printed. Active objects are
	// looked up first, then inactive ones.
	static void Send(List<string> words)
	{
		GameObject go = null;
		int split = 1;
		for (; split < words.Count; split++)
		{
			var name = string.Join(" ", words.Take(split));
			go = Match(name) ?? Match(name, true);
			if (go != null) break;
		}
		if (go == null || split >= words.Count) { Console.WriteLine("? no object for send"); return; }
		string method = words[split];
		string argText = split + 1 < words.Count ? string.Join(" ", words.Skip(split + 1)) : null;
		object arg = argText == null ? null : ParseArg(argText);

		// An inactive object takes no messages; its components' public methods can still be called.
		const BindingFlags any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		foreach (var c in go.activeInHierarchy ? go.GetComponents<Component>() : new Component[0])
		{
			for (var t = c.GetType(); t != null && t != typeof(Component); t = t.BaseType)
			{
				foreach (var m in t.GetMethods(any))
				{
					if (m.Name != method || (m.ReturnType != typeof(void) && m.ReturnType != typeof(System.Collections.IEnumerator))) continue;
					var ps = m.GetParameters();
					if ((arg == null && ps.Length == 0) || (arg != null && ps.Length == 1 && ps[0].ParameterType.IsInstanceOfType(arg)))
					{
						if (arg == null) go.SendMessage(method); else go.SendMessage(method, arg);
						return;
					}
				}
			}
		}
		// One value per word ("quotes" keep blanks), or else the whole text as one value.
		var tries = argText == null ? new[] { new string[0] } : new[] { words.Skip(split + 1).ToArray(), new[] { argText } };
		foreach (var args in tries)
		{
			foreach (var c in go.GetComponents<Component>())
			{
				foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
				{
					if (m.Name != method) continue;
					var values = Fill(m.GetParameters(), args);
					if (values == null) continue;
					try
					{
						var result = m.Invoke(c, values);
						if (m.ReturnType != typeof(void)) Console.WriteLine("= " + Format(result));
					}
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					return;
				}
			}
		}
		// A public property or field by that name: read it, or set a property to the value given.
		var property = go.GetComponents<Component>().SelectMany(c => c.GetType().GetProperties().Where(p => p.Name == method)).FirstOrDefault();
		if (property != null && !method.StartsWith("get_") && !method.StartsWith("set_"))
		{
			Send(words.Take(split).Append((argText == null ? "get_" : "set_") + method).Concat(words.Skip(split + 1)).ToList());
			return;
		}
		var field = go.GetComponents<Component>().Select(c => (c, f: c.GetType().GetField(method))).FirstOrDefault(p => p.f != null);
		if (field.f != null && argText == null) { Console.WriteLine("= " + Format(field.f.GetValue(field.c))); return; }
		Console.WriteLine("? " + go.name + " has no method " + method);
	}

	static object ParseArg(string s)
	{
		if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
		if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
		if (bool.TryParse(s, out bool b)) return b;
		return s;
	}

	// Arguments for a reflected call: the given words converted to the parameter types (a colour as
	// r,g,b[,a], a GameObject by name), defaults (a callback that prints when called) for the rest.
	static object[] Fill(ParameterInfo[] ps, string[] args)
	{
		if (args.Length > ps.Length) return null;
		var values = new object[ps.Length];
		for (int i = 0; i < ps.Length; i++)
		{
			var type = ps[i].ParameterType;
			if (i < args.Length)
			{
				try
				{
					if (type == typeof(string)) values[i] = args[i];
					else if (type == typeof(GameObject)) values[i] = Match(args[i]) ?? Match(args[i], true) ?? throw new ArgumentException(args[i]);
					else if (type == typeof(Color))
					{
						var c = args[i].Split(',').Select(ParseFloat).ToArray();
						values[i] = new Color(c[0], c[1], c[2], c.Length > 3 ? c[3] : 1f);
					}
					else if (type.IsEnum) values[i] = Enum.Parse(type, args[i], true);
					else values[i] = Convert.ChangeType(args[i], type, CultureInfo.InvariantCulture);
				}
				catch (Exception) { return null; }
			}
			else if (ps[i].HasDefaultValue && !typeof(Delegate).IsAssignableFrom(type)) values[i] = ps[i].DefaultValue;
			else if (typeof(Delegate).IsAssignableFrom(type)) values[i] = Callback(type, ps[0].Member.Name);
			else return null;
		}
		return values;
	}

	// A callback of any delegate type that prints when it is called (with its arguments, if any).
	static Delegate Callback(Type type, string method)
	{
		var parameters = type.GetMethod("Invoke").GetParameters().Select(p => System.Linq.Expressions.Expression.Parameter(p.ParameterType)).ToArray();
		var args = System.Linq.Expressions.Expression.NewArrayInit(typeof(object), parameters.Select(p => System.Linq.Expressions.Expression.Convert(p, typeof(object))));
		var print = typeof(Commands).GetMethod(nameof(CalledBack), BindingFlags.Static | BindingFlags.NonPublic);
		var body = System.Linq.Expressions.Expression.Call(print, System.Linq.Expressions.Expression.Constant(method), args);
		return System.Linq.Expressions.Expression.Lambda(type, body, parameters).Compile();
	}

	static void CalledBack(string method, object[] args)
	{
		Console.WriteLine("[Host] " + method + " called back" + (args.Length > 0 ? " " + string.Join(" ", args) : ""));
	}

	static string Format(object value)
	{
		if (value == null) return "null";
		if (value is float f) return f.ToString("0.###", CultureInfo.InvariantCulture);
		if (value is System.Collections.IEnumerable e && !(value is string) && !(value is UnityEngine.Object))
			return "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]";
		return value.ToString();
	}
}
