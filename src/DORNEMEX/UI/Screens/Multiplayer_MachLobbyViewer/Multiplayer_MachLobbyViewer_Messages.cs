/*
 * Plain data structs that carry values between the multiplayer lobby screen and its handler:
 * countdown text with its font, the event settings, a display name with a verified flag, and the
 * user list with optional chat activity. Each one only stores what its constructor is given.
 */
using UnityEngine;
using System.Collections.Generic;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.UI.Elements.MachElements;
using static CryptoDLL;
using DORNEMEX.GameState;

namespace DORNEMEX.UI.Screens.Multiplayer_MachLobbyViewer
{
    public struct CountdownDisplayInfo
    {
        public string countdownText;
        public Font  countdownFont;

        public CountdownDisplayInfo(
            string      text,
            Font font )
        {
            this.countdownText = text;
            this.countdownFont = font;
        }
    }

    public struct EventSettingsDisplayInfo
    {
        public EventId                              eventId;
        public TrackSettingsConfig.RaceLengthType   raceLength;
        public TrackSettingsConfig.WearFactorType   wearFactor;

        public EventSettingsDisplayInfo(
                EventId                             event_id,
                TrackSettingsConfig.RaceLengthType  race_length,
                TrackSettingsConfig.WearFactorType  wear_factor)
        {
            eventId = event_id;
            raceLength = race_length;
            wearFactor = wear_factor;
        }
    }

    public struct VerifiedNameInfo
    {
        public string name;
        public bool isVerified;

        public VerifiedNameInfo(string _name, bool is_verified)
        {
            name = _name;
            isVerified = is_verified;
        }
    }

    /// <summary>
    /// Pairs the current user list with chat activity. Callers that have no chat activity can omit
    /// the second argument, which leaves chatActivity null, so readers must check it before use.
    /// </summary>
    public struct UserUpdateData
    {
        public IList<INetUser> userList;
        public ChatActivity chatActivity;

        public UserUpdateData(IList<INetUser> user_list, ChatActivity chat_activity = null)
        {
            userList = user_list;
            chatActivity = chat_activity;
        }
    }
}
