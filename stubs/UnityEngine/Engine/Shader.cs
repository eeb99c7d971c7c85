// Stand-in for UnityEngine's Shader (no GPU here): a named handle; Find gives the one shader of that name.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, Shader> _Found = new Dictionary<string, Shader>();

		public Shader()
		{
		}

		public static Shader Find(string name)
		{
			Shader s;
			if (!_Found.TryGetValue(name, out s) || s == null)
			{
				s = new Shader();
				s.name = name;
				_Found[name] = s;
			}
			return s;
		}
	}
}
