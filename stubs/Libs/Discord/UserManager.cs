// Stand-in for the Discord GameSDK's UserManager and User: Discord is not running, so there is no current user.
namespace Discord
{
	public struct User
	{
		public long Id;
		public string Username;
	}

	public class UserManager
	{
		internal UserManager()
		{
		}

		public User GetCurrentUser()
		{
			throw new ResultException(Result.NotRunning);
		}
	}
}
