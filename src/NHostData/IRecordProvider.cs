/*
 * Receives per-car lap and race-end records and damage reports by ref, and returns a record lap
 * time per player; Reset starts over.
 */
namespace NHostData
{
    public interface IRecordProvider
    {
        void Reset();
        void NewLap( int car , int lap , float time , int pos );
        void RaceOver( int car , int laps_down , int laps_led , float racetime , int current_place );
        void SetDamageReport( ref DamageReport src_DamageReport , int player_id );
        float GetRecordLapTime( int player_id );
    }
}
