using System.Collections.Generic;
using Steamworks;
using WebAPI;
using WebAPI.Request;

namespace DORNEMEX.NG {
/// <summary>
/// Signs in to the web service as the Steam user. Steam has no online or round hooks.
/// </summary>
internal class PlatAuth : IPlatformAuth {
  public static IPlatformAuth Create() {
    return new PlatAuth();
  }

  /// <summary>
  /// Without a signed-in Steam user there is no one to sign in, and multiplayer is not allowed.
  /// </summary>
  public IEnumerator<IWWWResult> MakeUserCreateRequest() {
    if (!SteamManager.Initialized) {
      yield return new TransportError("Sign in to Steam to play online.", EIsMultiplayerAllowed.No);
      yield break;
    }
    UserSessionCreateRequest req = new UserSessionCreateRequest();
    req.platform_user_id = SteamUser.GetSteamID().m_SteamID.ToString();
    req.name = SteamFriends.GetPersonaName();
    yield return new SuccessWWWResult(200, req);
  }

  public void Dispose() {
  }

  public IPlatformOnlineHook OnlineHook() { return null; }
  public IPlatformRoundHook RoundHook() { return null; }

  /// <summary>
  /// The account number, the low half of the Steam id; 0 when nobody is signed in.
  /// </summary>
  public int GetChatUserID() {
    return SteamManager.Initialized ? unchecked((int)SteamUser.GetSteamID().m_SteamID) : 0;
  }
}
}
