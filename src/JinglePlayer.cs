/*
 * Plays, once per race, the selected jingle of the car that finishes first, pausing music around
 * it, and persists the local player's choice. Update polls each frame in race mode. Once any car
 * has finished, it finds the first-place car and resolves its jingle from the local selection or
 * the matching network user. It then starts the play_jingle coroutine through PlayJingle. Ids are
 * validated against a dictionary built in Start from the serialized list, and the selection is
 * saved and restored through a memcard savable registered in Awake.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.GameState;

public struct JinglePacket
{
    public string id;
    public string name;

    public JinglePacket(string _id, string _name)
    {
        id = _id;
        name = _name;
    }
}

public class JinglePlayer : DORNEMEX.Types.MonoPersistentSingleton<JinglePlayer>
{
    //------------- Subclasses -------------
    [Serializable]
    public class JingleData
    {
        public AudioClip clip;
        public string id;
        public string displayName;
    }

    //------------- Instance vars -------------
    [SerializeField]
    private List<JingleData> m_jingle_data;
    private const float MAX_VOLUME = 0.6f;
    /// <summary>
    /// Start fills this with NO_JINGLE mapped to null plus every configured id, so ids must be
    /// unique and differ from "NONE", since Dictionary.Add throws on a duplicate key.
    /// </summary>
    private Dictionary<string, AudioClip> m_jingle_dictionary; //id, clip
    private bool m_jingle_is_playing;
    private AudioSource m_as;
    /// <summary>
    /// Stops the jingle from replaying every frame; it is cleared only while no car has finished,
    /// which rearms it for the next race.
    /// </summary>
    private bool m_has_played_jingle_for_current_race = false;
    private const string NO_JINGLE = "NONE";
    private const int MEMCARD_VERSION = 0;
    private string m_player_jingle = NO_JINGLE;       //The local player's selected jingle.

    //------------- Statics -------------
    public static string GetSelectedPlayerJingle()
    {
        return Instance.m_player_jingle;
    }

    /// <summary>
    /// Null, empty or unknown ids, such as a saved id whose clip is no longer listed, are stored as
    /// NO_JINGLE.
    /// </summary>
    public static void SetSelectedPlayerJingle(string id)
    {
        if (!Instance.is_valid_jingle(id))
        {
            id = NO_JINGLE;
        }
        Instance.m_player_jingle = id;
    }

    public static List<JinglePacket> GetAllJingles()
    {
        List<JinglePacket> ret = new List<JinglePacket>();

        Instance.m_jingle_data.ForEach(delegate(JingleData j)
        {
            ret.Add(new JinglePacket(j.id, j.displayName));
        });
        // NO_JINGLE comes first, its id also used as display name, followed by the configured
        // jingles in list order.
        ret.Insert(0, new JinglePacket(NO_JINGLE, NO_JINGLE));

        return ret;
    }

    /// <summary>
    /// NO_JINGLE only stops the audio source. Any other id cancels all coroutines on this object,
    /// including a jingle in progress, and starts a new one. The id must be a dictionary key,
    /// because play_jingle indexes the dictionary directly.
    /// </summary>
    public static void PlayJingle(string name)
    {
        if (name == NO_JINGLE)
        {
            if (IsPlayingJingle())
            {
                Instance.m_as.Stop();
            }
            return;
        }

        Instance.StopAllCoroutines();
        Instance.StartCoroutine(Instance.play_jingle(name));
    }

    public static bool IsPlayingJingle()
    {
        return Instance.m_jingle_is_playing;
    }

    //------------- Unity overrides -------------
    void Start()
    {
        // The AudioSource must sit on the same GameObject as this component.
        m_as = GetComponent<AudioSource>();
        m_jingle_dictionary = new Dictionary<string, AudioClip>();
        m_jingle_dictionary.Add(NO_JINGLE, null);
        for (int i = 0; i < m_jingle_data.Count; i += 1)
        {
            AudioClip clip = m_jingle_data[i].clip;
            string name = m_jingle_data[i].id;
            m_jingle_dictionary.Add(name, clip);
        }
    }

    void Update()
    {
        if (DORNEMEXGameMaster.TryGlobal() == null)
            return;

        if (PhysType.RaceMode.RM_RACE != PhysDLL.GetRaceMode())
            return;

        DORNEMEXProviderManager provider_manager = DORNEMEXProviderManager.GetGlobal();

        if (provider_manager == null)
            return;

        CRecordProvider record_provider = provider_manager.GetRecordProvider();
        if (record_provider == null)
            return;

        //We reset this bool when all cars enter Run State (after finish).                
        if (!record_provider.IsAnyCarFinished()) 
        { 
            m_has_played_jingle_for_current_race = false;
            return;
        }

        //The player has finished, but the race is still going.  Everyone else
        //is still finishing. We want to play the jingle of the first player to 
        //finish, so check the records provider.

        if (m_has_played_jingle_for_current_race)
            return; 

        CarList cars = CarList.GetGlobal();
        if (cars == null)
            return;

        int first_place_car_idx = get_first_place_car(cars, record_provider);
        string jingle_id = get_jingle_for_car(cars, first_place_car_idx);

        PlayJingle(jingle_id);

        // Set even when the winner has no jingle, so the race is not checked again.
        m_has_played_jingle_for_current_race = true;
    }
    //------------- Instance methods -------------
    private string get_jingle_for_car(CarList cars, int idx)
    {
        // Local cars use the local selection, human network cars use their user's jingle, and
        // every other car, such as AI, gets NO_JINGLE.
        if (is_local_player(idx))
        {
            return m_player_jingle;
        }

        NetCarEntry entry = cars[idx] as NetCarEntry;
        if (entry != null && entry.is_human)
        {
            return get_net_player_jingle(entry);
        }

        return NO_JINGLE;
    }

    /// <summary>
    /// Finds the user whose mpIdx equals the entry's mp_idx. A missing model, connection or user
    /// list, or an id absent from the local dictionary, yields NO_JINGLE.
    /// </summary>
    private string get_net_player_jingle(NetCarEntry e)
    {
        INetGameModel nm = GSProxy.gameState.GetNetGameModel();
        if (nm == null)
        {
            return NO_JINGLE;
        }

        INetGameConnection ngc = nm.Connection();
        if (ngc == null)
        {
            return NO_JINGLE;
        }

        IList<INetUser> users = ngc.GetUsers();
        if (users == null)
        {
            return NO_JINGLE;
        }
        for (int i = 0; i < users.Count; i++)
        {
            INetUser user = users[i];
            if (user.mpIdx == e.mp_idx)
            {
                string user_jingle = user.jingleId;
                if (!is_valid_jingle(user_jingle))
                {
                    return NO_JINGLE;
                }
                return user_jingle;
            }
        }

        return NO_JINGLE;
    }

    private int get_first_place_car(CarList cars, CRecordProvider rp)
    {
        PhysType.LCarPacket car_packet = new PhysType.LCarPacket();

        for (int i = 0; i < cars.Count(); i += 1)
        {
            //We don't want to play the Pace Car's jingle, so let's skip over
            //if the car is a pacecar
            if (is_pace_car(i, cars))
                continue;

            //we don't want to play jingles for cars that haven't finished
            if (!rp.IsCarFinished(i))
                continue;

            // One packet is reused for each car. The scan runs in index order and returns the
            // first finished non-pace car whose place is 1, or -1 if none is found.
            PhysDLL.LMPhysicsGetCarPacket(car_packet, i);
            if (car_packet.place == 1)
            {
                return i;
            }
        }

        return -1;
    }

    private bool is_local_player(int car_idx)
    {
        return DORNEMEXGameMaster.GetGlobal().IsPlayerCar(car_idx);
    }

    private bool is_pace_car(int idx, CarList cars)
    {
        PaceCarEntry e = cars[idx] as PaceCarEntry;
        return (e != null);
    }

    private bool is_valid_jingle(string id)
    {
        if (String.IsNullOrEmpty(id))
            return false;

        return m_jingle_dictionary.ContainsKey(id);
    }

    private IEnumerator play_jingle(string id)
    {
        if (id == NO_JINGLE)
        {
            yield break;
        }

        m_jingle_is_playing = true;

        // Volume is reset to MAX_VOLUME before every jingle.
        m_as.volume = MAX_VOLUME;
        AudioClip c = m_jingle_dictionary[id]; 

        if (MusicPlayer.IsPlaying())
        {
            // The coroutine waits frame by frame until MusicPlayer stops reporting playing, so the
            // clip starts only after the pause has taken effect.
            MusicPlayer.PauseMusic(1.0f);
            while (MusicPlayer.IsPlaying())//wait for the pause to fully take effect
                yield return null;
        }

        if (m_as.isPlaying)
        {
            m_as.Stop();
        }

        m_as.PlayOneShot(c);

        // Polled each frame until the one-shot clip ends; then the flag clears, and music resumes
        // only if it is still paused.
        while (m_as.isPlaying)
        {
            yield return null;
        }

        m_jingle_is_playing = false;

        if (MusicPlayer.IsPaused())
        {
            MusicPlayer.UnPauseMusic(1.0f);
        }
    }

    //------------- Savedata and memcard -------------
    protected override void Awake()
    {
        // DO NOT TOUCH!
        base.Awake();

        // The save object is created after base.Awake and registered under "JingleSave", so the
        // memcard system can reset, save and load the selection through it.
        m_save_data = new JingleSave();
        DORNEMEX.Utility.MemCard.MemCardSystem.RegisterSavable("JingleSave", 0, 2, m_save_data);
    }

    /// <summary>
    /// Bridges the memcard system to the static selection accessors, storing only the selected
    /// jingle id.
    /// </summary>
    private class JingleSave : DORNEMEX.Utility.MemCard.IMemCardSavable
    {
        [Serializable]
        private class JingleMemcardBlock
        {
            public string name;

            public JingleMemcardBlock(string name)
            {
                this.name = name;
            }
        }

        public void ResetSaveData()
        {
            // Set selected jingle back to NONE
            SetSelectedPlayerJingle(NO_JINGLE);
        }

        public System.Object GetSaveData()
        {
            return new JingleMemcardBlock(GetSelectedPlayerJingle());
        }

        /// <summary>
        /// Data of any other type is rejected with false. A loaded id passes through
        /// SetSelectedPlayerJingle, so unknown ids become NO_JINGLE.
        /// </summary>
        public bool NotifyLoad(System.Object data)
        {
            JingleMemcardBlock jmb = data as JingleMemcardBlock;
            if (jmb != null)
            {
                string jingle = jmb.name;
                SetSelectedPlayerJingle(jingle);
                return true;
            }
            return false;
        }
    }

    private JingleSave m_save_data;
}
