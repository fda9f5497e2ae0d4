// Stand-in for Unity's UnityEngine.WWW and WWWForm (a real HTTP request on a worker thread) and for
// AndroidJavaClass/AndroidJavaObject (the Android activity: exitGame ends the player, ad events are logged).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using EngineHost;

namespace UnityEngine
{
	public sealed class WWWForm
	{
		internal readonly StringBuilder body = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (body.Length > 0)
				body.Append('&');
			body.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
		}

		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
	}

	public sealed class WWW : IDisposable
	{
		volatile bool done;
		string m_text, m_error;

		public WWW(string url, WWWForm form)
		{
			byte[] data = form != null ? Encoding.UTF8.GetBytes(form.body.ToString()) : null;
			Thread t = new Thread(() => Fetch(url, data));
			t.IsBackground = true;
			t.Start();
		}

		void Fetch(string url, byte[] data)
		{
			try
			{
				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
				req.Timeout = 20000;
				if (data != null)
				{
					req.Method = "POST";
					req.ContentType = "application/x-www-form-urlencoded";
					req.ContentLength = data.Length;
					using (Stream s = req.GetRequestStream())
						s.Write(data, 0, data.Length);
				}
				using (HttpWebResponse res = (HttpWebResponse)req.GetResponse())
				using (StreamReader r = new StreamReader(res.GetResponseStream(), Encoding.UTF8))
					m_text = r.ReadToEnd();
			}
			catch (WebException e)
			{
				HttpWebResponse res = e.Response as HttpWebResponse;
				m_error = res != null ? (int)res.StatusCode + " " + res.StatusDescription : e.Message;
			}
			catch (Exception e)
			{
				m_error = e.Message;
			}
			done = true;
		}

		public bool isDone { get { return done; } }
		public string error { get { return done ? m_error : null; } }
		public string text { get { return done ? m_text ?? "" : ""; } }
		public void Dispose() { }
	}

	public class AndroidJavaObject : IDisposable
	{
		internal readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public void Call(string methodName, params object[] args)
		{
			Debug.Log("activity: " + methodName);
			if (methodName == "exitGame")
				Player.Quit = true;
		}

		public void CallStatic(string methodName, params object[] args)
		{
			Debug.Log(("ads: " + methodName + " " + string.Join(" ", Array.ConvertAll(args, a => a + ""))).TrimEnd());
		}

		public T GetStatic<T>(string fieldName) where T : AndroidJavaObject
		{
			// Gives a new object whose class name is the requested field name; Unity reads the
			// value of that Java static field instead.
			return (T)new AndroidJavaObject(fieldName);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
