// Stand-in of the phone's Android calls (AndroidJavaObject, AndroidJavaClass) and vibration: each call prints one `device: ...` line.
using System;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		// What the object stands for in the printed lines: a class name, a static field, or a call's result.
		internal string label;

		internal AndroidJavaObject()
		{
		}

		public AndroidJavaObject(string className, params object[] args)
		{
			label = "new " + className + Arguments(args);
			Print(label);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			string field = label + "." + fieldName;
			if (typeof(FieldType) == typeof(string))
				return (FieldType)(object)field;
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(FieldType)))
				return (FieldType)(object)new AndroidJavaObject { label = field };
			return default(FieldType);
		}

		public void Call(string methodName, params object[] args)
		{
			Print(label + "." + methodName + Arguments(args));
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(label + "." + methodName + Arguments(args), methodName);
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return Result<ReturnType>(label + "." + methodName + Arguments(args), methodName);
		}

		void IDisposable.Dispose()
		{
		}

		// Prints the call; an object type returns a new object standing for the result, others their default.
		ReturnType Result<ReturnType>(string call, string methodName)
		{
			Print(call);
			if (typeof(AndroidJavaObject).IsAssignableFrom(typeof(ReturnType)))
				return (ReturnType)(object)new AndroidJavaObject { label = label + "." + methodName + "(...)" };
			return default(ReturnType);
		}

		static string Arguments(object[] args)
		{
			StringBuilder s = new StringBuilder("(");
			for (int i = 0; args != null && i < args.Length; i++)
			{
				if (i > 0)
					s.Append(", ");
				object a = args[i];
				if (a is string text)
					s.Append('"').Append(text.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\"", "\\\"")).Append('"');
				else if (a is AndroidJavaObject o)
					s.Append(o.label);
				else
					s.Append(Convert.ToString(a, CultureInfo.InvariantCulture) ?? "null");
			}
			return s.Append(')').ToString();
		}

		internal static void Print(string line)
		{
			Console.WriteLine("device: " + line);
		}
	}

	public sealed class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			label = className;
		}
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			AndroidJavaObject.Print("vibrate");
		}
	}
}
