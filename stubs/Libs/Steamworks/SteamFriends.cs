// Stand-in for Steamworks.NET's SteamFriends: Steam is not running here, so it throws as Steamworks.NET does
// when the API is not initialised.
using System;

namespace Steamworks
{
	public static class SteamFriends
	{
		public static string GetPersonaName()
		{
			throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}
}
