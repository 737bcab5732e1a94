/*
 * Holds a career persona list and a master persona list for each of three leagues, six lists in
 * all.
 */
namespace DORNEMEX.GameState
{
    public struct CareeerGameDataProviderParams
    {
        public CareerPersonaList cupPersonaList;
        public CareerPersonaList xfinityPersonaList;
        public CareerPersonaList truckPersonaList;
        public CareerPersonaList cupMasterPersonaList;
        public CareerPersonaList xfinityMasterPersonaList;
        public CareerPersonaList truckMasterPersonaList;
    }
}
