/*
 * Four damage values by area, passed by ref to IRecordProvider.SetDamageReport.
 */
namespace NHostData
{
    public struct DamageReport 
    {
        public float damage_aero;
        public float damage_radiator;
        public float damage_chassis;
        public float damage_engine;
    }
}
