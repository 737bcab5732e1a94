/*
 * Fills setup and upgrades for a given car number through out parameters.
 */
namespace NHostData
{
    public interface ICarDataProvider
    {
        void GetSetupByCarNumber( out GarageSetup setup, int car_number );
        void GetUpgradesByCarNumber( out CarUpgrades up, int car_number );
    }
}
