// Stand-in for the Steamworks.NET sample SteamManager with the game's online-DLC check added: Steam is not running
// here, so SteamAPI.Init fails, Initialized stays false and the DLC counts as not owned (unless a test sets it owned).
using Steamworks;
using UnityEngine;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
	protected static SteamManager s_instance;

	protected bool m_bInitialized;

	public static bool OnlineDLCAvailable;

	// Nothing here owns the online DLC; only a test sets this, to reach what the game keeps behind the check.
	public static bool OnlineDLCOwnedByTest;

	// The online DLC's app id is not in the game's sources.
	public static AppId_t OnlineDLC = AppId_t.Invalid;

	// As in the sample, the first look makes the SteamManager object.
	protected static SteamManager Instance
	{
		get
		{
			if (s_instance == null)
			{
				return new GameObject("SteamManager").AddComponent<SteamManager>();
			}
			return s_instance;
		}
	}

	public static bool Initialized
	{
		get { return Instance.m_bInitialized; }
	}

	public static void CheckDLC()
	{
		OnlineDLCAvailable = OnlineDLCOwnedByTest || Initialized && SteamApps.BIsDlcInstalled(OnlineDLC);
	}

	protected virtual void Awake()
	{
		if (s_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);

		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation for more information.", this);
		}
	}

	protected virtual void OnDestroy()
	{
		if (s_instance != this)
		{
			return;
		}
		s_instance = null;
	}
}
