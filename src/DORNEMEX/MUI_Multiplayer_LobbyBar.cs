/*
 * One row of a multiplayer lobby list. SetLobbyData copies a LobbyData record into arrays of UI
 * widgets, writing the same value to every widget in each array, and ClearLobbyData fills them
 * with "---" placeholders; duel rows leave lap status and player count untouched in both. The
 * selection flag set by OnSelect and OnDeselect becomes a Highlighted or Normal animator state in
 * Update, only when it changes. SetSelectable, first called from Element_Awake with the serialized
 * flag, controls both raycast hits and the row's visibility through its CanvasGroup.
 */
using System.Text;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

using DORNEMEX.GameState;

namespace DORNEMEX
{
	namespace UI
	{
		namespace Elements
		{
			public class MUI_Multiplayer_LobbyBar : AButtonElement, IListElement
			{
				/// <summary>
				/// Plain data holder filled by the caller; in duel rows status and the player
				/// counts are not shown.
				/// </summary>
				public class LobbyData
				{
					public INetLobby			lobbyInfo;
					
					public string 				masterName;
					public Sprite 				icon;
                    public bool                 masterIsVerified;
					public string				status;
					public int					levelRequired;
					public int                  curPlayers;
					public int                  maxPlayers;
					/// <summary>
					/// Must not be null when passed to SetLobbyData, which reads its setName
					/// directly.
					/// </summary>
					public IEventSet			trackCategory;
					/// <summary>
					/// May be null, in which case SetLobbyData shows "---" as the track name.
					/// </summary>
					public TrackId				track;
					public string				length;
					public string				wear;
					public bool					simOnly;
                    public bool                 customAllowed;
				}

				/// <summary>
				/// Current selection from OnSelect/OnDeselect; was_selected holds the value Update
				/// last applied to the Animator.
				/// </summary>
				private bool is_selected;
				private bool was_selected;

                /// <summary>
                /// Duel rows skip lap status and player count in both SetLobbyData and
                /// ClearLobbyData.
                /// </summary>
                [SerializeField] private bool m_is_duel;
                private Animator m_anim;
                private UnityEngine.UI.Image m_image_raycast_object;
                private CanvasGroup m_canvas_group;

                /// <summary>
                /// Each array can hold several widgets for the same datum; the set_ helpers below
                /// write to all of them.
                /// </summary>
                [SerializeField] private UnityEngine.UI.Image[]      host_avatar;
                [SerializeField] private UnityEngine.UI.Image[]      level_required;
                [SerializeField] private DORNEMEXVerifiedAccountText[]       host_name;
                [SerializeField] private UnityEngine.UI.Text[]       lap_status;
                [SerializeField] private UnityEngine.UI.Text[]       player_count;
                [SerializeField] private UnityEngine.UI.Text[]       track_category;
                [SerializeField] private UnityEngine.UI.Text[]       track_name;
                [SerializeField] private UnityEngine.UI.Text[]       length;
                [SerializeField] private UnityEngine.UI.Text[]       wear;
                [SerializeField] private GameObject[]    sim_only;
                [SerializeField] private GameObject[]    customs_allowed;

                [SerializeField] private Sprite blank_bar_icon;

                /// <summary>
                /// True from SetLobbyData until ClearLobbyData.
                /// </summary>
                private bool            is_valid_lobby = false;
				/// <summary>
				/// Not reset by ClearLobbyData, so GetLobbyInfo still returns the last lobby after
				/// clearing; IsValidLobby tells whether it is current.
				/// </summary>
				private INetLobby		lobby_info;
                [SerializeField] private bool m_is_selectable = true;

                private void set_host_avatar(Sprite s)
                {

                    for (int i = 0; i < host_avatar.Length; ++i)
                    {
                        host_avatar[i].sprite = s;
                    }
                }

                private void set_host_name(string s, bool is_verified_player)
                {
                    for (int i = 0; i < host_name.Length; ++i)
                    {
                        host_name[i].SetText(s, is_verified_player, true);
                    }
                }

                private void set_lap_status(string s)
                {
                    for (int i = 0; i < lap_status.Length; ++i)
                    {
                        lap_status[i].text = s;
                    }
                }

                private void set_player_count(string s)
                {
                    for (int i = 0; i < player_count.Length; ++i)
                    {
                        player_count[i].text = s;
                    }
                }

                private void set_track_name(string s)
                {
                    for (int i = 0; i < track_name.Length; ++i)
                    {
                        track_name[i].text = s;
                    }
                }

                private void set_track_category(string s)
                {
                    for (int i = 0; i < track_category.Length; ++i)
                    {
                        track_category[i].text = s;
                    }
                }

                private void set_length(string s)
                {
                    for (int i = 0; i < length.Length; ++i)
                    {
                        length[i].text = s;
                    }
                }

                private void set_wear_factor(string s)
                {
                    for (int i = 0; i < wear.Length; ++i)
                    {
                        wear[i].text = s;
                    }
                }

                private void set_license(Sprite s)
                {
                    INetGameModel netGameModel = GSProxy.gameState.GetNetGameModel();
                    // With no sprite or no net game model, the icons are hidden by making them
                    // fully transparent rather than deactivating them; ClearLobbyData passes null
                    // to reach this branch.
                    if (s == null || netGameModel == null)
                    {
                        foreach (UnityEngine.UI.Image i in level_required)
                        {
                            i.color = Color.clear;
                        }
                    }
                    else
                    {
                        foreach (UnityEngine.UI.Image i in level_required)
                        {
                            // Color is set back to white because an earlier call may have made it
                            // transparent.
                            i.color = Color.white;
                            i.sprite = s;
                        }
                    }
                }

                void set_sim_only(bool b)
                {
                    foreach (GameObject g in sim_only)
                    {
                        g.SetActive(b);
                    }
                }

                void set_customs_allowed(bool b)
                {
                    foreach (GameObject g in customs_allowed)
                    {
                        g.SetActive(b);
                    }
                }

                protected override void Element_Awake()
		        {
                    m_anim = GetComponent<Animator>();
                    m_image_raycast_object = GetComponent<UnityEngine.UI.Image>();
                    m_canvas_group = GetComponent<CanvasGroup>();

                    // Applies the serialized flag at startup. The components fetched above are
                    // needed first, since SetSelectable uses the Image and, through ShowButton,
                    // the CanvasGroup.
                    this.SetSelectable(m_is_selectable);
                }

	            protected override void Element_Start()
	            {
		
	            }

                //use this to turn off the background button shades, so that the objects overlap, but you don't see the button boxes.
                //so this one turns them invisible
                public void ShowButton(bool show)
                {
                    // Only alpha changes here; raycasting is switched separately in SetSelectable.
                    if (show)
                    {
                        m_canvas_group.alpha = 1;
                    }
                    else
                    {
                        m_canvas_group.alpha = 0;
                    }
                }

                public void SetLobbyData(LobbyData d)
                {
                    is_valid_lobby = true;
                    lobby_info = d.lobbyInfo;

                    set_host_avatar(d.icon);
                    set_host_name(d.masterName,d.masterIsVerified);
                    set_track_category(d.trackCategory.setName);
                    set_length(d.length);
                    set_wear_factor(d.wear);
                    // The license sprite is looked up from levelRequired, and a null result hides
                    // the license icons.
                    set_license(GSProxy.license.GetSprite(d.levelRequired));

                    StringBuilder s_builder = new StringBuilder(256);
                    // Example: curPlayers 3 and maxPlayers 8 give "3/8".
                    s_builder.AppendFormat("{0}/{1}", d.curPlayers, d.maxPlayers);

                    if (!m_is_duel)
                    {
                        set_lap_status(d.status);
                        set_player_count(s_builder.ToString());
                    }

                    if (d.track != null)
                    {
                        // The track name is looked up by ID in the game data's track list.
                        ITrackInfo t = GSProxy.gameState.GetGameDataProvider().trackList.GetById(d.track);
                        set_track_name(t.trackName);
                    }
                    else
                    {
                        set_track_name("---");
                    }

                    set_sim_only(d.simOnly);
                    set_customs_allowed(d.customAllowed);
                }

                public void SetId(string buttonId)
                {
                    // Stores the string ID as this button's value.
                    SetElementValueExplicitly(buttonId);
                }

                public void ClearLobbyData()
                {
                    is_valid_lobby = false;

                    set_host_avatar(blank_bar_icon);
                    set_host_name("---", false);
                    set_track_category ("---");
                    set_track_name("---");
                    set_wear_factor("---");
                    set_length("---");
                    set_license(null);
                    if (!m_is_duel)
                    {
                        set_lap_status("---");
                        set_player_count("---");
                    }
                    set_sim_only(false);
                    set_customs_allowed(false);
                }

                public bool IsValidLobby()
                {
                    return is_valid_lobby;
                }

				public INetLobby GetLobbyInfo()
				{
					return lobby_info;
				}
                
		        private void Update()
		        {
                    // Plays only when is_selected has changed since the last applied value. Both
                    // flags start false, so nothing is played until the first OnSelect.
                    if(was_selected != is_selected)
                    {
                        if (m_anim != null)
                        {
                            m_anim.Play(is_selected ? "Highlighted" : "Normal");
                        }
                        was_selected = is_selected;
                    }
		        }
		
		        public void OnSelect()
                {
                    is_selected = true;
				}

		        public void OnDeselect()
                {
                    is_selected = false;
		        }

                public bool IsSelected()
                {
                    return is_selected;
                }

                /// <summary>
                /// Needs Element_Awake to have fetched the Image and CanvasGroup. A non-selectable
                /// row neither receives raycasts nor shows, because ShowButton sets its alpha to 0.
                /// </summary>
                public void SetSelectable (bool is_selectable)
                {
                    m_is_selectable = is_selectable;
                    m_image_raycast_object.raycastTarget = m_is_selectable;
                    ShowButton(is_selectable);
                }

                #region IListElement implementation

                bool IListElement.IsSelectable()
                {
                    return m_is_selectable;
                }
                #endregion
            }
        }
    }
}
