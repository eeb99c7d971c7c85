// Stand-in for UnityEngine.Networking's UnityWebRequest (no network here): a request completes at once with the
// error "no network".
using System;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			return new UnityWebRequest();
		}

		public string error { get; private set; }

		public bool isError
		{
			get { return error != null; }
		}

		public AsyncOperation Send()
		{
			error = "no network";
			AsyncOperation op = new AsyncOperation();
			op.Complete();
			return op;
		}

		public void Dispose()
		{
		}
	}
}
