// Stand-in for UnityEngine's WWWForm: the fields of a form to post, kept in order.
using System.Collections.Generic;

namespace UnityEngine
{
	public class WWWForm
	{
		private List<KeyValuePair<string, string>> _Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value)
		{
			_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
		}

		public void AddField(string fieldName, int i)
		{
			AddField(fieldName, i.ToString());
		}
	}
}
