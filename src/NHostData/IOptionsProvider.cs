/*
 * Option lookups by string item for a controller, a player or the game. Each lookup receives a
 * current value and returns a value of the same type.
 */
namespace NHostData
{
    public interface IOptionsProvider
    {
        float GetControllerReal( int controller_idx , string item , float current_value);
        bool GetControllerBool( int controller_idx , string item , bool current_value);
        bool GetPlayerBool( int player_idx , string item , bool current_value);
        bool GetGameBool( string item , bool current_value );
    }

}
