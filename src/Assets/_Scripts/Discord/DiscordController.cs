/*
 * Publishes the player's game status as Discord rich presence and moves the player into a
 * networked room when a Discord join request arrives. Start creates the client and sends an empty
 * activity. The callback for that activity sets the static Success flag. LateUpdate pumps Discord
 * callbacks every frame and, once Success is set, rebuilds state, party size and join secret from
 * LevelMaster and PhotonNetwork. It calls SetState only when one of these differs from the last
 * sent values. JoinGame splits a "Region,Room" secret and steps Photon through leave, disconnect,
 * regional connect and join. Two coroutines post messages to Discord webhooks.
 */
using Discord;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class DiscordController : MonoBehaviour
{
    private const long DiscordClientId = 0;
    private const uint SteamAppId = 0;

    /// <summary>
    /// The plain fields hold this frame's computed values and the Current* fields hold the last
    /// ones sent; comparing the two keeps SetState from running every frame.
    /// </summary>
    private string State = string.Empty;
    private string Details = string.Empty;
    private string JoinSecret = string.Empty;
    private string CurrentState = string.Empty;
    private string CurrentDetails = string.Empty;
    private string CurrentJoinSecret = string.Empty;

    public Discord.Discord discord;

    public static bool Success = false;

    private int Size;

    private int CurrentSize;

    public static bool UnlockLuna = true;

    //// Start is called before the first frame update
    private void Start()
    {
        // NoRequireDiscord lets the client be created without requiring the Discord app to be
        // running.
        discord = new Discord.Discord(DiscordClientId, (ulong)Discord.CreateFlags.NoRequireDiscord);
        print(discord);
        ActivityManager poo = discord.GetActivityManager();
        Activity activity = new Activity {
            State = string.Empty,
            Details = string.Empty,
        };

        poo.RegisterSteam(SteamAppId);
        // Success is set only inside this callback, which runs from RunCallbacks, so LateUpdate
        // publishes nothing until the first update has come back Ok.
        poo.UpdateActivity(activity, (res) =>
        {
            print(res);
            if (res == Discord.Result.Ok)
            {
                print("Discord: Everything is fine!");

                Success = true;
            }
            else
            {
                print("Discord: Failed!");
            }
        });
        discord.RunCallbacks();

        UserManager poop = discord.GetUserManager();
        // The join secret received here is the "Region,Room" string built in LateUpdate; joining
        // runs as a coroutine because each network step must be waited on.
        poo.OnActivityJoin += (secret) =>
        {
            print("OnJoin {0}" + secret);

            StartCoroutine(JoinGame(secret));
        };
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        // Skips all work until Start has created the client.
        if (discord == null)
        {
            return;
        }

        discord.RunCallbacks();

        if (Success)
        {
            // LevelIndex -1 maps to the menu, 0 to the hub and any positive value to a zone, e.g.
            // 3 gives "Zone 3 - " plus ZoneName; Details is never changed from empty.
            if (LevelMaster.LevelIndex == -1)
            {
                State = "Main Menu";

                if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
                {
                    State = "Online Lobby";
                }
            }

            if (LevelMaster.LevelIndex == 0)
            {
                State = "Hub Area";
            }

            if (LevelMaster.LevelIndex > 0)
            {
                State = "Zone " + LevelMaster.LevelIndex.ToString() + " - " + LevelMaster.ZoneName;
            }

            // Size stays 0 outside a joined room, and SetState then sends neither a party nor
            // secrets.
            Size = 0;
            if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
            {
                Size = PhotonNetwork.room.playerCount;

                JoinSecret = string.Empty;
                // A join secret is built only in the menu or hub; inside a zone it stays empty, so
                // no Secrets are sent.
                if (LevelMaster.LevelIndex <= 0)
                {
                    string Region = string.Empty;

                    if (PhotonNetwork.CloudRegion == CloudRegionCode.eu)
                    {
                        Region = "EU";
                    }

                    if (PhotonNetwork.CloudRegion == CloudRegionCode.us)
                    {
                        Region = "US";
                    }

                    if (PhotonNetwork.CloudRegion == CloudRegionCode.jp)
                    {
                        Region = "JP";
                    }

                    // For example the EU region and room "abc" give "EU,abc", which JoinGame
                    // splits back on the comma.
                    JoinSecret = Region + "," + PhotonNetwork.room.Name;
                }
            }

            if (State != CurrentState || Details != CurrentDetails || Size != CurrentSize || JoinSecret != CurrentJoinSecret)
            {
                SetState();
            }
        }
    }

    private void SetState()
    {
        print("Set Discord Rich Presence: " + State + " " + Details + " " + Size.ToString() + " " + JoinSecret);
        CurrentState = State;
        CurrentDetails = Details;
        CurrentSize = Size;
        CurrentJoinSecret = JoinSecret;

        ActivityManager poo = discord.GetActivityManager();

        Activity activity = new Activity
        {
            State = State,
            Details = Details,
        };

        if (Size > 0)
        {
            // The party id is the room name, and the maximum size is fixed at 4.
            activity.Party = new ActivityParty();

            activity.Party.Id = PhotonNetwork.room.Name;
            activity.Party.Size = new PartySize();

            activity.Party.Size.CurrentSize = Size;
            activity.Party.Size.MaxSize = 4;
        }

        // Secrets are attached only when there is both a join secret and a party; the match secret
        // is the room name prefixed with "Game".
        if (JoinSecret != string.Empty && Size > 0)
        {
            activity.Secrets = new ActivitySecrets();

            activity.Secrets.Match = "Game" + PhotonNetwork.room.Name;
            activity.Secrets.Join = JoinSecret;
        }

        poo.UpdateActivity(activity, (res) =>
        {
            if (res == Discord.Result.Ok)
            {
                print("Set Discord Rich Presence: Success");
            }
            else
            {
                print("Set Discord Rich Presence: Failed!");
            }
        });
    }

    private IEnumerator JoinGame(string UserRichPresence)
    {
        // Waits at least one frame, then for as long as Twitch.IsActive stays true.
        yield return new WaitForEndOfFrame();

        while (Twitch.IsActive)
        {
            yield return new WaitForEndOfFrame();
        }

        // The join goes ahead only if the DLC check reports online play available; otherwise the
        // request ends without any message.
        SteamManager.CheckDLC();
        if (SteamManager.OnlineDLCAvailable)
        {
            print("Discord: Join Game");

            if (UserRichPresence != string.Empty)
            {
                // Element 1 is read as well, so the secret must contain a comma.
                string Region = UserRichPresence.Split(new char[] { ","[0] })[0];
                string Game = UserRichPresence.Split(new char[] { ","[0] })[1];
                // A current room is left first, waiting for the master-server state; the full
                // disconnect that follows leaves the client at PeerCreated or Disconnected, the
                // state ConnectToRegion starts from.
                if (PhotonNetwork.connectionStateDetailed == ClientState.Joined)
                {
                    PhotonNetwork.LeaveRoom(false);
                    while (PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }

                PhotonNetwork.Disconnect();
                while (PhotonNetwork.connectionStateDetailed != ClientState.PeerCreated
                    && PhotonNetwork.connectionStateDetailed != ClientState.Disconnected)
                {
                    yield return new WaitForEndOfFrame();
                }

                if (Region == "EU")
                {
                    PhotonNetwork.ConnectToRegion(CloudRegionCode.eu, MainNetwork.GameVersion);
                }

                if (Region == "US")
                {
                    PhotonNetwork.ConnectToRegion(CloudRegionCode.us, MainNetwork.GameVersion);
                }

                if (Region == "JP")
                {
                    PhotonNetwork.ConnectToRegion(CloudRegionCode.jp, MainNetwork.GameVersion);
                }

                // JoinRoom is issued only after the regional master-server connection is up.
                while (PhotonNetwork.connectionStateDetailed != ClientState.ConnectedToMaster)
                {
                    yield return new WaitForEndOfFrame();
                }

                PhotonNetwork.JoinRoom(Game);

                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Posts a "wants to play" message with the user's Discord mention, the region and the room
    /// name; it reads PhotonNetwork.room, so it needs a joined room.
    /// </summary>
    public IEnumerator WantsToPlayMsg()
    {
        User currentUser = discord.GetUserManager().GetCurrentUser();
        WWWForm form = new WWWForm();
        form.AddField("username", "Co-Op Bot - " + currentUser.Username);
        form.AddField("type", 1);

        string Region = string.Empty;

        if (PhotonNetwork.CloudRegion == CloudRegionCode.eu)
        {
            Region = "EU";
        }

        if (PhotonNetwork.CloudRegion == CloudRegionCode.us)
        {
            Region = "US";
        }

        if (PhotonNetwork.CloudRegion == CloudRegionCode.jp)
        {
            Region = "JP";
        }

        string message = string.Empty;
        message += "<@" + currentUser.Id.ToString() + "> **wants to play!**";
        message += "\nRegion: **" + Region + "**";
        message += "\nGameID: **" + PhotonNetwork.room.Name + "**";
        message += "\n```'Ask to Join' on " + currentUser.Username + "'s Discord Profile or";
        message += "\n'Join Lobby by GameID' in Rogue Glitch!```";

        form.AddField("content", message);

        using (UnityWebRequest www = UnityWebRequest.Post("https://discordapp.com/api/webhooks/COOP_WEBHOOK_ID/COOP_WEBHOOK_TOKEN", form))
        {
            yield return www.Send();

            if (www.isError)
            {
                print(www.error);
            }
            else
            {
                print("Form upload complete!");

                // After a successful post BroadcastDiscordInvite is 2 for six seconds, then -1.
                MainMenu.BroadcastDiscordInvite = 2;

                yield return new WaitForSeconds(6);

                MainMenu.BroadcastDiscordInvite = -1;
            }
        }
    }

    /// <summary>
    /// Posts the Steam persona name and the Twitch channel link to a second webhook; failures are
    /// only printed.
    /// </summary>
    public IEnumerator TwitchModMsg(string ChannelName)
    {
        WWWForm form = new WWWForm();
        form.AddField("username", "TwitchMod Bot");
        form.AddField("type", 1);

        string message = string.Empty;
        message += Steamworks.SteamFriends.GetPersonaName() + " is playing the TwitchMod right now!";
        message += "\nhttps://www.twitch.tv/" + ChannelName;

        form.AddField("content", message);

        using (UnityWebRequest www = UnityWebRequest.Post("https://discordapp.com/api/webhooks/TWITCHMOD_WEBHOOK_ID/TWITCHMOD_WEBHOOK_TOKEN", form))
        {
            yield return www.Send();

            if (www.isError)
            {
                print(www.error);
            }
            else
            {
                print("Form upload complete!");
            }
        }
    }
}
