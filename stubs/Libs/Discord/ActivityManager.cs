// Stand-in for the Discord GameSDK's ActivityManager and activity structs: every call answers that Discord is
// not running.
namespace Discord
{
	public struct PartySize
	{
		public int CurrentSize;
		public int MaxSize;
	}

	public struct ActivityParty
	{
		public string Id;
		public PartySize Size;
	}

	public struct ActivitySecrets
	{
		public string Match;
		public string Join;
	}

	public struct Activity
	{
		public string State;
		public string Details;
		public ActivityParty Party;
		public ActivitySecrets Secrets;
	}

	public class ActivityManager
	{
		public delegate void UpdateActivityHandler(Result result);

		public delegate void ActivityJoinHandler(string secret);

		public event ActivityJoinHandler OnActivityJoin;

		internal ActivityManager()
		{
		}

		public void RegisterSteam(uint steamId)
		{
			throw new ResultException(Result.NotRunning);
		}

		public void UpdateActivity(Activity activity, UpdateActivityHandler callback)
		{
			callback(Result.NotRunning);
		}
	}
}
