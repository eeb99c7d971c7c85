// Stand-in for Steamworks.NET's SteamApps and AppId_t: Steam is not running here, so it throws as Steamworks.NET
// does when the API is not initialised.
using System;

namespace Steamworks
{
	public static class SteamApps
	{
		public static bool BIsDlcInstalled(AppId_t appID)
		{
			throw new InvalidOperationException("Steamworks is not initialized.");
		}
	}

	public struct AppId_t
	{
		public static readonly AppId_t Invalid = new AppId_t(0x0);

		public uint m_AppId;

		public AppId_t(uint value)
		{
			m_AppId = value;
		}
	}
}
