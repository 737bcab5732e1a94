/// <summary>
/// Typography delegate.
/// Supplies fonts based on type and size
/// </summary>

using DORNEMEX.Types;
using UnityEngine;

/// <summary>
/// Keeps the menu look in Inspector-set fields and hands it out through static read-only
/// properties. Each property reads its field from Instance every time it is called, so a value
/// changed on the instance shows at the next read. Many properties share one field, so editing a
/// field in the Inspector changes every screen that reads it; to change one screen alone, add a
/// field and point only that property at it.
/// </summary>
public class MachStyleSupplier : MonoPersistentSingleton<MachStyleSupplier> {
    //Typography
    [SerializeField] private Font m_primary_regular_font;           //Default text used throughout the menus typically
    /// <summary>
    /// Read only by verticalLeagueSelectedSubFont, so swapping this asset changes the league sub
    /// line only while that entry is selected.
    /// </summary>
    [SerializeField] private Font m_primary_regular_small_font;     //Same as Regular, but set to a small font for use in chevron text
    [SerializeField] private Font m_primary_regular_large_font;     //Same as Regular, but set to a large font for use in headlines
    /// <summary>
    /// Read by multiplayerCountdownWordsFont.
    /// </summary>
    [SerializeField] private Font m_primary_light_font;             //Primary font for lower level menus
    /// <summary>
    /// Read by both verticalLeagueSubFont and verticalLeagueDisabledSubFont, so normal and disabled
    /// sub lines always share this asset.
    /// </summary>
    [SerializeField] private Font m_primary_light_small_font;       //Same as light, but set to a small font for use in chevron text
    [SerializeField] private Font m_primary_light_large_font;       //Same as light, but set to a large font for use in headlines
    //These mono forms are for use in the multiplayer countdown and timers.
    [SerializeField] private Font m_primary_mono_regular_font;
    [SerializeField] private Font m_primary_mono_regular_small_font;
    [SerializeField] private Font m_primary_mono_regular_large_font;
    /// <summary>
    /// Read by multiplayerCountdownTimeFont.
    /// </summary>
    [SerializeField] private Font m_primary_mono_light_font;
    [SerializeField] private Font m_primary_mono_light_small_font;
    [SerializeField] private Font m_primary_mono_light_large_font;



    /// <summary>
    /// This trio backs the verticalLeague sub text colors, one field per state, while the league
    /// main text reads the temp color trio.
    /// </summary>
    [SerializeField] private Color m_primary_text_color;
    [SerializeField] private Color m_primary_text_color_disabled;
    [SerializeField] private Color m_primary_text_color_selected;
    [SerializeField] private Color m_secondary_text_color;
    [SerializeField] private Color m_secondary_text_color_disabled;
    [SerializeField] private Color m_secondary_text_color_selected;

    /// <summary>
    /// This trio backs the verticalMenu button backgrounds, while the font, color and scale of that
    /// menu come from the temp group, so the two are tuned in separate Inspector fields.
    /// </summary>
    [SerializeField] private Sprite m_primary_button_bg;
    [SerializeField] private Sprite m_primary_button_bg_disabled;
    [SerializeField] private Sprite m_primary_button_bg_selected;

    /// <summary>
    /// This trio backs the verticalLeague image backgrounds, one per state.
    /// </summary>
    [SerializeField] private Sprite m_secondary_button_bg;
    [SerializeField] private Sprite m_secondary_button_bg_disabled;
    [SerializeField] private Sprite m_secondary_button_bg_selected;

    [SerializeField] private Sprite m_tile_button_bg;
    [SerializeField] private Sprite m_tile_button_bg_disabled;
    [SerializeField] private Sprite m_tile_button_bg_selected;
    [SerializeField] private Sprite m_tile_button_title_bg;
    [SerializeField] private Sprite m_tile_button_title_bg_disabled;
    [SerializeField] private Sprite m_tile_button_title_bg_selected;

    [SerializeField] private Sprite m_tile_button_chase_bg;
    [SerializeField] private Sprite m_tile_button_chase_bg_disabled;
    [SerializeField] private Sprite m_tile_button_chase_bg_selected;
    [SerializeField] private Sprite m_tile_button_title_chase_bg;
    [SerializeField] private Sprite m_tile_button_title_chase_bg_disabled;
    [SerializeField] private Sprite m_tile_button_title_chase_bg_selected;

    /// <summary>
    /// Read by multiplayerLobbyButtonFontSize, while the schedule buttons read
    /// m_temp_tile_button_title_font_size, so the two sizes are set apart.
    /// </summary>
    [SerializeField] private int m_tile_button_title_font_size;
    [SerializeField] private int m_tile_button_title_font_size_selected;

    /// <summary>
    /// Read by multiplayerLobbyButtonTagFontColorNormal and by rivalLevel0Color, so changing it
    /// recolors both.
    /// </summary>
    [SerializeField] private Color m_tile_button_title_font_normal_color;
    [SerializeField] private Color m_tile_button_title_font_selected_color;
    [SerializeField] private Color m_tile_button_title_font_chase_color;
    [SerializeField] private Color m_tile_button_title_font_chase_selected_color;

    [SerializeField] private Sprite m_list_category_bg;
    [SerializeField] private Sprite m_list_selected_bg;
    [SerializeField] private Sprite m_list_unselected_bg;
    /// <summary>
    /// Read by multiplayerLobbyButtonTagFontColorSelected.
    /// </summary>
    [SerializeField] private Color m_list_selected_text_color;
    [SerializeField] private Color m_list_unselected_text_color;
    [SerializeField] private Color m_list_disabled_text_color;
    [SerializeField] private int m_list_selected_text_size;
    [SerializeField] private int m_list_unselected_text_size;
    [SerializeField] private Vector3 m_primary_text_scale;
    [SerializeField] private Vector3 m_primary_disabled_text_scale;
    [SerializeField] private Vector3 m_primary_selected_text_scale;


    /// <summary>
    /// Backs many properties at once: vertical league, horizontal menu, list category and schedule
    /// buttons, plus the selected lobby and entry-list fonts.
    /// </summary>
    [SerializeField] private Font m_temp_primary_regular_font;
    /// <summary>
    /// Backs the list wrapper, list switch and results fonts and the normal lobby and entry-list
    /// fonts.
    /// </summary>
    [SerializeField] private Font m_temp_primary_light_font;
    /// <summary>
    /// Returned by all three verticalMenu font properties.
    /// </summary>
    [SerializeField] private Font m_temp_primary_regular_italic_font;
    [SerializeField] private Font m_temp_primary_light_italic_font;
    /// <summary>
    /// This trio is shared by the vertical menu, the vertical league main text and the horizontal
    /// menu, one field per state.
    /// </summary>
    [SerializeField] private Color m_temp_primary_text_color;
    [SerializeField] private Color m_temp_primary_text_color_disabled;
    [SerializeField] private Color m_temp_primary_text_color_selected;
    /// <summary>
    /// These three scales are shared by the vertical menu, vertical league and horizontal menu, one
    /// per state.
    /// </summary>
    [SerializeField] private Vector3 m_temp_primary_text_scale;
    [SerializeField] private Vector3 m_temp_primary_disabled_text_scale;
    [SerializeField] private Vector3 m_temp_primary_selected_text_scale;
    /// <summary>
    /// This trio is shared by the league main background and the news, DLC and controller mapping
    /// buttons.
    /// </summary>
    [SerializeField] private Sprite m_temp_primary_button_bg;
    [SerializeField] private Sprite m_temp_primary_button_bg_disabled;
    [SerializeField] private Sprite m_temp_primary_button_bg_selected;
    /// <summary>
    /// Read by verticalListCategoryButtonBg.
    /// </summary>
    [SerializeField] private Sprite m_temp_list_category_bg;
    /// <summary>
    /// The selected and unselected list backgrounds serve both the list wrapper and the results
    /// list.
    /// </summary>
    [SerializeField] private Sprite m_temp_list_selected_bg;
    [SerializeField] private Sprite m_temp_list_unselected_bg;
    /// <summary>
    /// The three list text colors are shared by the list wrapper, list switch, news, DLC, results,
    /// lobby, entry list and controller mapping properties.
    /// </summary>
    [SerializeField] private Color m_temp_list_selected_text_color;
    [SerializeField] private Color m_temp_list_unselected_text_color;
    /// <summary>
    /// Besides disabled list text, this color is also returned as the normal lobby tag background.
    /// </summary>
    [SerializeField] private Color m_temp_list_disabled_text_color;
    /// <summary>
    /// Serves the selected size of the wrapper, switch and results lists and the category text
    /// size.
    /// </summary>
    [SerializeField] private int m_temp_list_selected_text_size;
    /// <summary>
    /// Serves both the unselected and the disabled size, so disabled list text never differs in
    /// size from unselected text.
    /// </summary>
    [SerializeField] private int m_temp_list_unselected_text_size;
    /// <summary>
    /// The tile background trios back the schedule list buttons, with separate trios for title
    /// strips and for chase buttons.
    /// </summary>
    [SerializeField] private Sprite m_temp_tile_button_bg;
    [SerializeField] private Sprite m_temp_tile_button_bg_disabled;
    [SerializeField] private Sprite m_temp_tile_button_bg_selected;
    [SerializeField] private Sprite m_temp_tile_button_title_bg;
    [SerializeField] private Sprite m_temp_tile_button_title_bg_disabled;
    [SerializeField] private Sprite m_temp_tile_button_title_bg_selected;
    [SerializeField] private Sprite m_temp_tile_button_chase_bg;
    [SerializeField] private Sprite m_temp_tile_button_chase_bg_disabled;
    [SerializeField] private Sprite m_temp_tile_button_chase_bg_selected;
    [SerializeField] private Sprite m_temp_tile_button_title_chase_bg;
    [SerializeField] private Sprite m_temp_tile_button_title_chase_bg_disabled;
    [SerializeField] private Sprite m_temp_tile_button_title_chase_bg_selected;
    /// <summary>
    /// Normal and selected title sizes for schedule list buttons.
    /// </summary>
    [SerializeField] private int m_temp_tile_button_title_font_size;
    [SerializeField] private int m_temp_tile_button_title_font_size_selected;
    /// <summary>
    /// These four colors feed the schedule buttons, and the normal and chase pair swap roles on
    /// chase buttons.
    /// </summary>
    [SerializeField] private Color m_temp_tile_button_title_font_normal_color;
    [SerializeField] private Color m_temp_tile_button_title_font_selected_color;
    [SerializeField] private Color m_temp_tile_button_title_font_chase_color;
    [SerializeField] private Color m_temp_tile_button_title_font_chase_selected_color;




    /// <summary>
    /// Backs teamRankingEmpty, teamRankingFilled and teamRankingPlayerFilled.
    /// </summary>
    [SerializeField] private Sprite m_rank_empty;
    [SerializeField] private Sprite m_rank_filled;
    [SerializeField] private Sprite m_rank_filled_alt;

    /// <summary>
    /// Length and order are set in the Inspector and handed out unchanged by paintKitPalette.
    /// </summary>
    [SerializeField] private Color[] m_paint_kit_palette;

    /// <summary>
    /// Each rival level from 1 to 3 has its own tile and color field pair.
    /// </summary>
    [SerializeField] private Sprite m_rival_color_tile;
    [SerializeField] private Color m_rival_color;

    [SerializeField] private Sprite m_rival_color_tile_2;
    [SerializeField] private Color m_rival_color_2;

    [SerializeField] private Sprite m_rival_color_tile_3;
    [SerializeField] private Color m_rival_color_3;
    //-----------------

    public static Font verticalMenuFont { get { return Instance.m_temp_primary_regular_italic_font;} }
    /// <summary>
    /// All three states return the same italic font, so the font never changes between states;
    /// giving one state its own font needs a new field.
    /// </summary>
    public static Font verticalMenuDisabledFont{ get { return Instance.m_temp_primary_regular_italic_font;} }
    public static Font verticalMenuSelectedFont{ get { return Instance.m_temp_primary_regular_italic_font;} }

    //these may not be necessary, but included for completeness
    public static Color verticalMenuTextColor { get { return Instance.m_temp_primary_text_color;} }
    /// <summary>
    /// Disabled and selected colors come from separate fields, so unlike the font they can differ.
    /// </summary>
    public static Color verticalMenuDisabledTextColor { get { return Instance.m_temp_primary_text_color_disabled;} }
    public static Color verticalMenuSelectedTextColor { get { return Instance.m_temp_primary_text_color_selected;} }

    /// <summary>
    /// Normal, disabled and selected read three separate sprites from the m_primary_button_bg trio.
    /// </summary>
    public static Sprite verticalMenuButtonBg { get { return Instance.m_primary_button_bg;} }
    public static Sprite verticalMenuDisabledButtonBg { get { return Instance.m_primary_button_bg_disabled;} }
    public static Sprite verticalMenuSelectedButtonBg { get { return Instance.m_primary_button_bg_selected;} }

    /// <summary>
    /// These are the same three vectors the vertical league and horizontal menu scales return.
    /// </summary>
    public static Vector3 verticalMenuTextScale { get { return Instance.m_temp_primary_text_scale;} }
    public static Vector3 verticalMenuDisabledTextScale { get { return Instance.m_temp_primary_disabled_text_scale;} }
    public static Vector3 verticalMenuSelectedTextScale { get { return Instance.m_temp_primary_selected_text_scale;} }

    /// <summary>
    /// Identical values to the verticalMenu scales, since both read the same temp fields.
    /// </summary>
    public static Vector3 verticalLeagueTextScale { get { return Instance.m_temp_primary_text_scale;} }
    public static Vector3 verticalLeagueDisabledTextScale { get { return Instance.m_temp_primary_disabled_text_scale;} }
    public static Vector3 verticalLeagueSelectedTextScale { get { return Instance.m_temp_primary_selected_text_scale;} }

    /// <summary>
    /// One regular font for all three states of the league main text.
    /// </summary>
    public static Font verticalLeagueFont { get { return Instance.m_temp_primary_regular_font;} }
    public static Font verticalLeagueDisabledFont{ get { return Instance.m_temp_primary_regular_font;} }
    public static Font verticalLeagueSelectedFont{ get { return Instance.m_temp_primary_regular_font;} }

    /// <summary>
    /// Normal and disabled sub text use the light small font, and the selected sub text on the line
    /// below switches to the regular small font, so only selection changes the weight.
    /// </summary>
    public static Font verticalLeagueSubFont{ get { return Instance.m_primary_light_small_font;} }
    public static Font verticalLeagueDisabledSubFont{ get { return Instance.m_primary_light_small_font;} }
    /// <summary>
    /// Reads the regular small font, unlike the two sub font properties above.
    /// </summary>
    public static Font verticalLeagueSelectedSubFont{ get { return Instance.m_primary_regular_small_font;} }

    //these may not be necessary, but included for completeness
    public static Color verticalLeagueTextColor { get { return Instance.m_temp_primary_text_color;} }
    /// <summary>
    /// Main league text follows the temp color trio while the sub text below follows the non-temp
    /// primary trio.
    /// </summary>
    public static Color verticalLeagueDisabledTextColor { get { return Instance.m_temp_primary_text_color_disabled;} }
    public static Color verticalLeagueSelectedTextColor { get { return Instance.m_temp_primary_text_color_selected;} }
    /// <summary>
    /// Sub text colors come from the m_primary_text_color trio.
    /// </summary>
    public static Color verticalLeagueSubTextColor { get { return Instance.m_primary_text_color;} }
    public static Color verticalLeagueDisabledSubTextColor { get { return Instance.m_primary_text_color_disabled;} }
    public static Color verticalLeagueSelectedSubTextColor { get { return Instance.m_primary_text_color_selected;} }


    /// <summary>
    /// Same sprites as the news, DLC and controller mapping button backgrounds.
    /// </summary>
    public static Sprite verticalLeagueMainBg { get { return Instance.m_temp_primary_button_bg; } }
    public static Sprite verticalLeagueDisabledMainBg { get { return Instance.m_temp_primary_button_bg_disabled; } }
    public static Sprite verticalLeagueSelectedMainBg { get { return Instance.m_temp_primary_button_bg_selected; } }

    /// <summary>
    /// The image backgrounds read the secondary button trio.
    /// </summary>
    public static Sprite verticalLeagueImageBg { get { return Instance.m_secondary_button_bg; } }
    public static Sprite verticalLeagueDisabledImageBg { get { return Instance.m_secondary_button_bg_disabled; } }
    public static Sprite verticalLeagueSelectedImageBg { get { return Instance.m_secondary_button_bg_selected; } }






    /// <summary>
    /// All three states return the same regular font.
    /// </summary>
    public static Font horizontalMenuFont { get { return Instance.m_temp_primary_regular_font;} }
    public static Font horizontalMenuDisabledFont{ get { return Instance.m_temp_primary_regular_font;} }
    public static Font horizontalMenuSelectedFont{ get { return Instance.m_temp_primary_regular_font;} }

    //these may not be necessary, but included for completeness
    public static Color horizontalMenuTextColor { get { return Instance.m_temp_primary_text_color;} }
    /// <summary>
    /// Same colors as the vertical menu and vertical league main text.
    /// </summary>
    public static Color horizontalMenuDisabledTextColor { get { return Instance.m_temp_primary_text_color_disabled;} }
    public static Color horizontalMenuSelectedTextColor { get { return Instance.m_temp_primary_text_color_selected;} }

    /// <summary>
    /// Returns null for every state and reads no field, so callers get no sprite here.
    /// </summary>
    public static Sprite horizontalMenuButtonBg { get { return null; } }
    public static Sprite horizontalMenuDisabledButtonBg { get { return null; } }
    public static Sprite horizontalMenuSelectedButtonBg { get { return null; } }

    /// <summary>
    /// Same scales as the vertical menu.
    /// </summary>
    public static Vector3 horizontalMenuTextScale { get { return Instance.m_temp_primary_text_scale;} }
    public static Vector3 horizontalMenuDisabledTextScale { get { return Instance.m_temp_primary_disabled_text_scale;} }
    public static Vector3 horizontalMenuSelectedTextScale { get { return Instance.m_temp_primary_selected_text_scale;} }






    /// <summary>
    /// One font for every state; only size, color and background vary.
    /// </summary>
    public static Font verticalListWrapperFont{ get { return Instance.m_temp_primary_light_font;} }
    /// <summary>
    /// Selected entries use the selected list size.
    /// </summary>
    public static int verticalListWrapperSelectedTextSize { get { return Instance.m_temp_list_selected_text_size; } }


    /// <summary>
    /// Selected and unselected entries swap between two sprites; there is no disabled sprite here.
    /// </summary>
    public static Sprite verticalListWrapperSelectedBg { get { return Instance.m_temp_list_selected_bg; } }
    public static Sprite verticalListWrapperUnselectedBg { get { return Instance.m_temp_list_unselected_bg; } }

    /// <summary>
    /// One color per state from the temp list colors.
    /// </summary>
    public static Color verticalListWrapperSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }
    public static Color verticalListWrapperUnselectedTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalListWrapperDisabledTextColor { get { return Instance.m_temp_list_disabled_text_color; } }
    /// <summary>
    /// Both disabled and unselected sizes read m_temp_list_unselected_text_size, so they always
    /// match.
    /// </summary>
    public static int verticalListWrapperDisabledTextSize { get { return Instance.m_temp_list_unselected_text_size; } }
    public static int verticalListWrapperUnselectedTextSize { get { return Instance.m_temp_list_unselected_text_size; } }




    /// <summary>
    /// Switch lists return the same font, sizes and colors as the list wrapper but expose no
    /// backgrounds.
    /// </summary>
    public static Font verticalListSwitchFont{ get { return Instance.m_temp_primary_light_font;} }
    /// <summary>
    /// Selected size equals the wrapper selected size.
    /// </summary>
    public static int verticalListSwitchSelectedTextSize { get { return Instance.m_temp_list_selected_text_size; } }
    public static Color verticalListSwitchSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }
    public static Color verticalListSwitchUnselectedTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalListSwitchDisabledTextColor { get { return Instance.m_temp_list_disabled_text_color; } }
    /// <summary>
    /// Unselected size equals the wrapper unselected size.
    /// </summary>
    public static int verticalListSwitchUnselectedTextSize { get { return Instance.m_temp_list_unselected_text_size; } }

    /// <summary>
    /// Category rows use the regular font, the category sprite and the selected list size.
    /// </summary>
    public static Font verticalListCategoryButtonFont { get { return Instance.m_temp_primary_regular_font; }}
    public static Sprite verticalListCategoryButtonBg { get { return Instance.m_temp_list_category_bg; } }
    /// <summary>
    /// Category text takes the selected size.
    /// </summary>
    public static int verticalListCategoryTextSize { get { return Instance.m_temp_list_selected_text_size; } }







    /// <summary>
    /// News buttons share their three sprites with the league main background, DLC and controller
    /// mapping buttons.
    /// </summary>
    public static Sprite verticalNewsMenuButtonBg { get { return Instance.m_temp_primary_button_bg; } }
    public static Sprite verticalNewsMenuDisabledButtonBg { get { return Instance.m_temp_primary_button_bg_disabled; } }
    public static Sprite verticalNewsMenuSelectedButtonBg { get { return Instance.m_temp_primary_button_bg_selected; } }

    /// <summary>
    /// Text colors come from the temp list color trio.
    /// </summary>
    public static Color verticalNewsMenuSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }
    public static Color verticalNewsMenuUnselectedTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalNewsMenuDisabledTextColor { get { return Instance.m_temp_list_disabled_text_color; } }




    /// <summary>
    /// Returns the same sprites as the news buttons.
    /// </summary>
    public static Sprite verticalDLCMenuButtonBg { get { return Instance.m_temp_primary_button_bg; } }
    public static Sprite verticalDLCMenuDisabledButtonBg { get { return Instance.m_temp_primary_button_bg_disabled; } }
    public static Sprite verticalDLCMenuSelectedButtonBg { get { return Instance.m_temp_primary_button_bg_selected; } }

    /// <summary>
    /// Returns the same colors as the news buttons.
    /// </summary>
    public static Color verticalDLCMenuSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }
    public static Color verticalDLCMenuUnselectedTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalDLCMenuDisabledTextColor { get { return Instance.m_temp_list_disabled_text_color; } }





    /// <summary>
    /// Results lists use the same light font as the wrapper.
    /// </summary>
    public static Font verticalListResultsFont{ get { return Instance.m_temp_primary_light_font;} }
    /// <summary>
    /// The default results size is the unselected list size.
    /// </summary>
    public static int verticalListResultsTextSize { get { return Instance.m_temp_list_unselected_text_size; } }
    /// <summary>
    /// The selected results size is the selected list size.
    /// </summary>
    public static int verticalListResultsSelectedTextSize { get { return Instance.m_temp_list_selected_text_size; } }

    /// <summary>
    /// Normal text uses the unselected list color.
    /// </summary>
    public static Color verticalListResultsTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalListResultsSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }

    /// <summary>
    /// Results backgrounds reuse the list wrapper sprites.
    /// </summary>
    public static Sprite verticalListResultsBg { get { return Instance.m_temp_list_unselected_bg; } }
    public static Sprite verticalListResutlsSelectedBg { get { return Instance.m_temp_list_selected_bg; } }





    /// <summary>
    /// The order is normal, selected, disabled here, while the title properties below list disabled
    /// before selected; each reads its matching field.
    /// </summary>
    public static Sprite scheduleListButtonNormalBg { get { return Instance.m_temp_tile_button_bg; } }
    public static Sprite scheduleListButtonSelectedBg { get { return Instance.m_temp_tile_button_bg_selected; } }
    public static Sprite scheduleListButtonDisabledBg { get { return Instance.m_temp_tile_button_bg_disabled; } }
    /// <summary>
    /// Title strip sprites for the three states.
    /// </summary>
    public static Sprite scheduleListButtonTitleNormalBg { get { return Instance.m_temp_tile_button_title_bg; } }
    public static Sprite scheduleListButtonTitleDisabledBg { get { return Instance.m_temp_tile_button_title_bg_disabled; } }
    public static Sprite scheduleListButtonTitleSelectedBg { get { return Instance.m_temp_tile_button_title_bg_selected; } }

    /// <summary>
    /// Schedule buttons use the regular font.
    /// </summary>
    public static Font scheduleListButtonFont { get { return Instance.m_temp_primary_regular_font; }}
    /// <summary>
    /// Normal title size.
    /// </summary>
    public static int scheduleListButtonTextSize { get { return Instance.m_temp_tile_button_title_font_size; } }
    /// <summary>
    /// The normal button draws its main text in the normal color and its secondary text in the
    /// chase color.
    /// </summary>
    public static Color scheduleListButtonTextColor { get { return Instance.m_temp_tile_button_title_font_normal_color; }}
    public static Color scheduleListButtonSecondaryTextColor { get { return Instance.m_temp_tile_button_title_font_chase_color; }}

    /// <summary>
    /// The chase pair swaps the normal pair: with a white normal color and a red chase color, a
    /// normal button shows a white title and red secondary text, and a chase button shows a red
    /// title and white secondary text.
    /// </summary>
    public static Color scheduleListButtonChaseTextColor { get { return Instance.m_temp_tile_button_title_font_chase_color; }}
    public static Color scheduleListButtonChaseSecondaryTextColor { get { return Instance.m_temp_tile_button_title_font_normal_color; }}

    /// <summary>
    /// A selected button changes to the selected size.
    /// </summary>
    public static int scheduleListButtonSelectedTextSize { get { return Instance.m_temp_tile_button_title_font_size_selected; } }
    public static Color scheduleListButtonSelectedTextColor{ get { return Instance.m_temp_tile_button_title_font_selected_color; }}
    /// <summary>
    /// Selected chase buttons use their own selected color.
    /// </summary>
    public static Color scheduleListButtonChaseSelectedTextColor{ get { return Instance.m_temp_tile_button_title_font_chase_selected_color; }}

    /// <summary>
    /// Chase background trio, one sprite per state.
    /// </summary>
    public static Sprite scheduleListButtonChaseBg { get { return Instance.m_temp_tile_button_chase_bg; } }
    public static Sprite scheduleListButtonChaseSelectedBg { get { return Instance.m_temp_tile_button_chase_bg_selected; } }
    public static Sprite scheduleListButtonChaseDisabledBg { get { return Instance.m_temp_tile_button_chase_bg_disabled; } }
    /// <summary>
    /// Chase title strip trio, one sprite per state.
    /// </summary>
    public static Sprite scheduleListButtonChaseTitleBg { get { return Instance.m_temp_tile_button_title_chase_bg; } }
    public static Sprite scheduleListButtonChaseSelectedTitleBg { get { return Instance.m_temp_tile_button_title_chase_bg_selected; } }
    public static Sprite scheduleListButtonChaseDisabledTitleBg { get { return Instance.m_temp_tile_button_title_chase_bg_disabled; } }









    /// <summary>
    /// Returns the serialized array itself, not a copy, so writing an element changes it for every
    /// caller and the instance. Its length comes from the Inspector and can be zero, so callers
    /// check bounds before indexing.
    /// </summary>
    public static Color[] paintKitPalette
    {
        get {
            return Instance.m_paint_kit_palette;
        }
    }


    //Multiplayer lobby 

    public static Font multiplayerLobbyButtonFontNormal { get { return Instance.m_temp_primary_light_font; } }
    /// <summary>
    /// The selected lobby button uses the regular font while the normal one uses the light font, so
    /// selection thickens the text.
    /// </summary>
    public static Font multiplayerLobbyButtonFontSelected { get { return Instance.m_temp_primary_regular_font; } }

    /// <summary>
    /// Unselected and selected list colors.
    /// </summary>
    public static Color multiplayerLobbyButtonTextColorNormal { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color multiplayerLobbyButtonTextColorSelected { get { return Instance.m_temp_list_selected_text_color; } }

    /// <summary>
    /// Reads the non-temp tile title size, so changing m_temp_tile_button_title_font_size leaves
    /// lobby buttons as they are.
    /// </summary>
    public static int multiplayerLobbyButtonFontSize { get { return Instance.m_tile_button_title_font_size; } }

    /// <summary>
    /// The tag backgrounds reuse list text colors: the disabled color when normal, the selected
    /// color when selected.
    /// </summary>
    public static Color multiplayerLobbyButtonTagBackgroundNormal { get { return Instance.m_temp_list_disabled_text_color; } }
    public static Color multiplayerLobbyButtonTagBackgroundSelected { get { return Instance.m_temp_list_selected_text_color; } }

    /// <summary>
    /// Tag text colors come from non-temp fields, unlike the rest of the lobby button.
    /// </summary>
    public static Color multiplayerLobbyButtonTagFontColorNormal { get { return Instance.m_tile_button_title_font_normal_color; } }
    public static Color multiplayerLobbyButtonTagFontColorSelected { get { return Instance.m_list_selected_text_color; } }


    /// <summary>
    /// A mono font keeps each digit the same width, so the time text keeps its width as the numbers
    /// change.
    /// </summary>
    public static Font multiplayerCountdownTimeFont { get { return Instance.m_primary_mono_light_font; } } //these are just current defaults to get started.
    /// <summary>
    /// The words beside the countdown use the proportional light font.
    /// </summary>
    public static Font multiplayerCountdownWordsFont { get { return Instance.m_primary_light_font; } }

    /// <summary>
    /// Entry list fonts match the lobby buttons: light when normal, regular when selected.
    /// </summary>
    public static Font multiplayerEntryListDriverFontNormal { get { return Instance.m_temp_primary_light_font; } }
    public static Font multiplayerEntryListDriverFontSelected { get { return Instance.m_temp_primary_regular_font; } }
    /// <summary>
    /// Entry list colors match the lobby button colors.
    /// </summary>
    public static Color multiplayerEntryListDriverTextColorNormal { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color multiplayerEntryListDriverColorSelected { get { return Instance.m_temp_list_selected_text_color; } }




#region Team Rankings

    /// <summary>
    /// Empty and filled rank sprites.
    /// </summary>
    public static Sprite teamRankingEmpty { get { return Instance.m_rank_empty; } }
    public static Sprite teamRankingFilled { get { return Instance.m_rank_filled; } }
    /// <summary>
    /// Returns the alternate filled sprite for the player's own ranking.
    /// </summary>
    public static Sprite teamRankingPlayerFilled { get { return Instance.m_rank_filled_alt; } }

    /// <summary>
    /// Level 0 has only a color, taken from the tile title normal color, and no tile sprite.
    /// </summary>
    public static Color rivalLevel0Color { get { return Instance.m_tile_button_title_font_normal_color; } }
    /// <summary>
    /// Levels 1 to 3 each pair a tile with a color.
    /// </summary>
    public static Sprite rivalLevel1Tile { get { return Instance.m_rival_color_tile; } }
    public static Color rivalLevel1Color { get { return Instance.m_rival_color; } }
    public static Sprite rivalLevel2Tile { get { return Instance.m_rival_color_tile_2; } }
    public static Color rivalLevel2Color { get { return Instance.m_rival_color_2; } }
    public static Sprite rivalLevel3Tile { get { return Instance.m_rival_color_tile_3; } }
    public static Color rivalLevel3Color { get { return Instance.m_rival_color_3; } }


#endregion


//==============================================================================================================================
//Mach 2
//==============================================================================================================================

    public static Sprite verticalControllerMappingButtonBg { get { return Instance.m_temp_primary_button_bg; } }
    /// <summary>
    /// Controller mapping buttons return the same sprites as the news and DLC buttons.
    /// </summary>
    public static Sprite verticalControllerMappingDisabledButtonBg { get { return Instance.m_temp_primary_button_bg_disabled; } }
    public static Sprite verticalControllerMappingSelectedButtonBg { get { return Instance.m_temp_primary_button_bg_selected; } }

    /// <summary>
    /// Text colors come from the temp list color trio, as on the news and DLC buttons.
    /// </summary>
    public static Color verticalControllerMappingSelectedTextColor { get { return Instance.m_temp_list_selected_text_color; } }
    public static Color verticalControllerMappingUnselectedTextColor { get { return Instance.m_temp_list_unselected_text_color; } }
    public static Color verticalControllerMappingDisabledTextColor { get { return Instance.m_temp_list_disabled_text_color; } }

}
