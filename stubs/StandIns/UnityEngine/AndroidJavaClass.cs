// Stand-in for the Unity 4 engine: calls into Java classes, here dispatched to C# stand-ins whose full
// names are the Java class names (stubs/StandIns/Android/).
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		/// <summary>
		/// Ignores the constructor arguments and creates no Java object, unlike Unity.
		/// </summary>
		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		public string className { get; private set; }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		readonly Type type;

		public AndroidJavaClass(string className) : base(className)
		{
			// Resolves a C# type by this full name, not a Java class.
			type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className)).FirstOrDefault(t => t != null);
			if (type == null)
			{
				throw new Exception("java.lang.ClassNotFoundException: " + className);
			}
		}

		public void CallStatic(string methodName, params object[] args)
		{
			CallStatic<object>(methodName, args);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			MethodInfo method = type.GetMethod(methodName, BindingFlags.Public | BindingFlags.Static);
			return (ReturnType)method.Invoke(null, args);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			return (FieldType)type.GetField(fieldName, BindingFlags.Public | BindingFlags.Static).GetValue(null);
		}
	}
}
