/*
 * Stores one pass test for a scenario and evaluates it on request. The only kind is that player 0
 * finishes at or above a given place. It round-trips its kind and threshold through
 * ISerializableScenarioObject.
 */
using UnityEngine;

public class DORNEMEXScenarioCondition : MonoBehaviour, ISerializableScenarioObject
{
    public enum Condition
    {
        FinishPositionEqualToOrBetterThan
    }
    
    public Condition m_condition;
    public int m_val;

    /// <summary>
    /// Defaults to a top-three finish.
    /// </summary>
    public DORNEMEXScenarioCondition()
    {
        m_condition = Condition.FinishPositionEqualToOrBetterThan;
        m_val = 3;
    }

    public bool IsSatisfied()
    {
        switch ( m_condition )
        {
            case Condition.FinishPositionEqualToOrBetterThan:
                int player_car = DORNEMEXGameMaster.GetGlobal().GetPlayerCar( 0 );
                // Adds 1, treating the returned place as zero-based; a place of 2 gives position
                // 3, which passes against the default threshold of 3.
                int pos = 1 + DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetPlaceByCar( player_car );
                return pos <= m_val;
        }

        // Reached only by a condition value that has no case, which then counts as not met.
        return false;
    }

    object ISerializableScenarioObject.Get()
    {
        return new SerializedData()
        {
            name = name,
            condition = m_condition,
            val = m_val
        };
    }

    bool ISerializableScenarioObject.Set( object o )
    {
        SerializedData data = o as SerializedData;
        if ( data == null )
        { return false; }

        name = data.name;
        m_condition = data.condition;
        m_val = data.val;

        return true;
    }

    public class SerializedData
    {
        public string name;
        public Condition condition;
        public int val;
    }
}
