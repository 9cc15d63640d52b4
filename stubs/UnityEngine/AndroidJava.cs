// Stand-in for Unity's Java bridge (AndroidJavaObject, AndroidJavaClass): the objects only
// remember the calls made on them, and starting an activity prints what it was asked to start
// (the share intent that Screenshot builds).
using System.Collections.Generic;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		protected string className;
		List<string> calls = new List<string>();

		public AndroidJavaObject(string className, params object[] args)
		{
			this.className = className;
		}

		/// <summary>
		/// Records the call; builder-style calls answer the object itself.
		/// </summary>
		public T Call<T>(string methodName, params object[] args)
		{
			record(methodName, args);
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T) (object) this;
			}
			return default(T);
		}

		public void Call(string methodName, params object[] args)
		{
			if (methodName == "startActivity")
			{
				System.Console.WriteLine("[Android] startActivity " + string.Join(", ", args));
				return;
			}
			record(methodName, args);
		}

		/// <summary>
		/// A string field answers the constant's value (Intent's ACTION_ and EXTRA_ constants as
		/// Android names them); an object field answers an object of that name.
		/// </summary>
		public T GetStatic<T>(string fieldName)
		{
			if (typeof(T) == typeof(string))
			{
				string value = className + "." + fieldName;
				if (className == "android.content.Intent" && fieldName.StartsWith("ACTION_"))
				{
					value = "android.intent.action." + fieldName.Substring("ACTION_".Length);
				}
				else if (className == "android.content.Intent" && fieldName.StartsWith("EXTRA_"))
				{
					value = "android.intent.extra." + fieldName.Substring("EXTRA_".Length);
				}
				return (T) (object) value;
			}
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				return (T) (object) new AndroidJavaObject(fieldName);
			}
			return default(T);
		}

		/// <summary>
		/// A static call that answers an object gives a new object of this class that remembers
		/// the call, for example Uri.parse(path).
		/// </summary>
		public T CallStatic<T>(string methodName, params object[] args)
		{
			if (typeof(T) == typeof(AndroidJavaObject))
			{
				AndroidJavaObject result = new AndroidJavaObject(className);
				result.record(methodName, args);
				return (T) (object) result;
			}
			return default(T);
		}

		void record(string methodName, object[] args)
		{
			calls.Add(methodName + "(" + string.Join(", ", args) + ")");
		}

		public override string ToString()
		{
			return calls.Count == 0 ? className : className + "{" + string.Join(", ", calls) + "}";
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
