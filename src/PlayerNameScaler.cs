/*
 * Measures text width with a hidden, scene-persistent Unity Text object and turns that width into
 * a scale factor for fitting text into a UI field of known pixel width. The constructor measures
 * player 0's name once at font size 32 and caches the width. The player-name methods reuse that
 * cached width, while the general methods measure the given string again on each call. Each factor
 * is the field width divided by the text width, passed through DORNEMEXMath.Min with 1.0.
 */
using UnityEngine;
using DORNEMEX.Types;
using UnityEngine.UI;
using DORNEMEX.GameState;

public class PlayerNameScaler : Singleton<PlayerNameScaler>
{
    public PlayerNameScaler()
    {
        GameObject temp_text_go = new GameObject( "playerNameScalerText" );
        DontDestroyOnLoad( temp_text_go );

        //primary reason we do this is because the defaults are terrible for non-mono applications i.e. tools
        temp_text_go.SetActive( false );
        m_player_name_text = temp_text_go.AddComponent<Text>();
        m_player_name_text.font = DORNEMEXFontProvider.Instance.regularSmallFont;
        m_player_name_text.fontSize = BASE_FONT_SIZE;
        // The cached name width is written only in this constructor.
        m_player_name_pixel_width = calc_string_pixel_size( GSProxy.GetPlayerName( 0 ), BASE_FONT_SIZE ); 
    }
    
    private Text                            m_player_name_text;
    private const int                       BASE_FONT_SIZE = 32;

    //computed based on profile name
    private float                           m_player_name_pixel_width = c_placeholder_pixel_width;
    /// <summary>
    /// Placeholder width; calc_player_name_scale_factor treats any width of zero or below as
    /// unmeasured and uses a ratio of 1.
    /// </summary>
    private const float                     c_placeholder_pixel_width = -1.0f;

    //_____________________________________________________________________
    private static float                    calc_string_pixel_size( string player_name, int font_size )
    {        
        // Every measurement overwrites the shared Text's size and content, so the string from the
        // last call stays in the object; preferredWidth is the width Unity's layout wants for that
        // text.
        Instance.m_player_name_text.fontSize = font_size;
        Instance.m_player_name_text.text = player_name;
        return Instance.m_player_name_text.preferredWidth;
    }
    
    //_____________________________________________________________________
    private static float                    calc_player_name_scale_factor( float player_name_pixel_width, float ui_text_pixel_width )
    {
        // Example: a 200-pixel name in a 150-pixel field gives a ratio of 0.75, while a 100-pixel
        // name gives 1.5 before the Min with 1.0.
        float scale_ratio = ( player_name_pixel_width > 0.0f ) ? ui_text_pixel_width / player_name_pixel_width : 1.0f;
        return DORNEMEXMath.Min( scale_ratio, 1.0f );
    }

    //_____________________________________________________________________
    private static float                    get_player_name_scale_factor( float ui_text_pixel_width )
    {
        return calc_player_name_scale_factor( Instance.m_player_name_pixel_width, ui_text_pixel_width );
    }

    //_____________________________________________________________________
    public static float                     GetPlayerNameScaleFactor( float ui_text_pixel_width )
    {
        return get_player_name_scale_factor( ui_text_pixel_width );
    }
    
    //_____________________________________________________________________
    public static float                    CalcStringScaleFactor( int initial_font_size, string text_to_scale, float ui_text_pixel_width )
    {
        return calc_player_name_scale_factor( calc_string_pixel_size( text_to_scale, initial_font_size ), ui_text_pixel_width );
    }

    //_____________________________________________________________________
    public static int                      CalcStringFontSize( int initial_font_size, string text_to_scale, float ui_text_pixel_width )
    {
        float scale_factor = calc_player_name_scale_factor( calc_string_pixel_size( text_to_scale, initial_font_size ), ui_text_pixel_width );
        // The cast truncates: a factor of 0.7 on size 32 gives 22.4, which is returned as 22.
        return (int)( (float)( initial_font_size ) * scale_factor );
    }

    //_____________________________________________________________________
    public static int                       CalcFontSize( int initial_font_size, float ui_text_pixel_width )
    {
        return (int)( (float)( initial_font_size ) * get_player_name_scale_factor( ui_text_pixel_width ) );
    }

    //_____________________________________________________________________
    public static bool                       IsInstantiated()
    {
        return isInstantiated;
    }

    //_____________________________________________________________________
    public static void                       MaybeCreatePlayerNameScaler()
    {
        // Constructs the singleton only when IsInstantiated reports false.
        if( !IsInstantiated() ) new PlayerNameScaler();
    }

    //_____________________________________________________________________
#region singleton_support
    protected override void DestroyImpl()
    {
        // The hidden Text object was marked DontDestroyOnLoad, so it is destroyed explicitly here
        // before the base singleton cleanup.
        Destroy( m_player_name_text.gameObject );
        base.DestroyImpl();
    }
#endregion singleton_support
}
