// Stand-in for the Discord GameSDK's Discord class: no Discord client runs here, so making one throws
// ResultException(Result.NotRunning), as the GameSDK does; the caller's field then stays null.
using System;

namespace Discord
{
	public enum CreateFlags
	{
		Default = 0,
		NoRequireDiscord = 1,
	}

	public enum Result
	{
		Ok = 0,
		NotRunning = 27,
	}

	public class ResultException : Exception
	{
		public readonly Result Result;

		public ResultException(Result result) : base(result.ToString())
		{
			Result = result;
		}
	}

	public class Discord
	{
		private ActivityManager activityManager;
		private UserManager userManager;

		public Discord(long clientId, ulong flags)
		{
			throw new ResultException(Result.NotRunning);
		}

		public void RunCallbacks()
		{
			throw new ResultException(Result.NotRunning);
		}

		public ActivityManager GetActivityManager()
		{
			if (activityManager == null)
			{
				activityManager = new ActivityManager();
			}
			return activityManager;
		}

		public UserManager GetUserManager()
		{
			if (userManager == null)
			{
				userManager = new UserManager();
			}
			return userManager;
		}
	}
}
