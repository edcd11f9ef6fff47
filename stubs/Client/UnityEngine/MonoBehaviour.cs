// Stand-in for UnityEngine.MonoBehaviour: script component with messages, Invoke and coroutines (run by Runtime.Frame).
using System.Collections;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, isOn;

		public static void print(object message) { Debug.Log(message); }

		public void Invoke(string methodName, float time) { Runtime.AddInvoke(this, methodName, time); }
		public void CancelInvoke(string methodName) { Runtime.CancelInvokes(this, methodName); }
		public bool IsInvoking(string methodName) { return Runtime.IsInvoking(this, methodName); }

		public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Runtime.FindMethod(GetType(), methodName, value != null ? 1 : 0) ?? Runtime.FindMethod(GetType(), methodName, 1);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			var routine = (IEnumerator)Runtime.Call(m, this, m.GetParameters().Length == 1 ? new[] { value } : null);
			return routine == null ? null : Runtime.StartCoroutine(this, routine, methodName);
		}
		public void StopCoroutine(string methodName) { Runtime.StopCoroutines(this, c => c.methodName == methodName); }
		public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutines(this, c => c == routine); }
		public void StopAllCoroutines() { Runtime.StopCoroutines(this, c => true); }
	}
}
