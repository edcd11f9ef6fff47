// Stand-in for UnityEngine.AndroidJavaObject/AndroidJavaClass: no Java VM here; calls are logged and answer default values.
namespace UnityEngine
{
	public class AndroidJavaObject
	{
		readonly string path;

		public AndroidJavaObject(string className, params object[] args) { path = className; }

		public T GetStatic<T>(string fieldName)
		{
			Debug.Log("AndroidJava " + path + "." + fieldName);
			return Answer<T>(path + "." + fieldName);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			Debug.Log("AndroidJava " + path + "." + methodName + "(" + string.Join(", ", args ?? new object[0]) + ")");
			return Answer<T>(path + "." + methodName + "()");
		}

		static T Answer<T>(string path)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(path) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
