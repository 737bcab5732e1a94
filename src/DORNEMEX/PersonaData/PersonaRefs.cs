/*
 * Editor-created asset that holds a serialized driver victory info reference and exposes it to
 * callers only through its interface.
 */
using UnityEngine;


namespace DORNEMEX.PersonaData
{
    [CreateAssetMenu(fileName = "New Persona Refs.asset", menuName = "DORNEMEX/Persona Refs")]
	public class PersonaRefs : ScriptableObject
	{
        // Victory Refs
        [SerializeField]
        private DriverVictoryInfo _driverVictoryInfo = null;
        public IDriverVictoryInfo driverVictoryInfo { get { return _driverVictoryInfo; }}        
	}
}
