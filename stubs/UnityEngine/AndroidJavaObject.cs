// Stand-in for the Unity engine's AndroidJavaObject (not the real engine): calls go to the public static methods of the C# stand-in class whose full name is the Java class name.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
		readonly Type m_Type;

		public AndroidJavaObject(string className, params object[] args)
		{
			if (!s_Types.TryGetValue(className, out m_Type))
			{
				foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
					if ((m_Type = asm.GetType(className)) != null) break;
				s_Types[className] = m_Type ?? throw new Exception("AndroidJavaObject: class not found: " + className);
			}
		}

		public void CallStatic(string methodName, params object[] args) => Invoke(methodName, args);
		public T CallStatic<T>(string methodName, params object[] args) => Convert<T>(Invoke(methodName, args));

		object Invoke(string methodName, object[] args)
		{
			foreach (var m in m_Type.GetMethods(BindingFlags.Public | BindingFlags.Static))
			{
				var ps = m.GetParameters();
				// Takes the first public static method with this name and argument count, while
				// Unity resolves a Java method through JNI by its signature.
				if (m.Name != methodName || ps.Length != args.Length) continue;
				var conv = new object[args.Length];
				for (int i = 0; i < args.Length; i++)
					conv[i] = args[i] == null ? null : System.Convert.ChangeType(args[i], ps[i].ParameterType);
				return m.Invoke(null, conv);
			}
			throw new Exception("AndroidJavaObject: no method " + m_Type.FullName + "." + methodName + " with " + args.Length + " arguments");
		}

		static T Convert<T>(object result) => result == null ? default : (T)System.Convert.ChangeType(result, typeof(T));
	}
}
