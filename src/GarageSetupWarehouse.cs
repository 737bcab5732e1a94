/*
 * Stores garage setups keyed by track, league, player index and slot, in a list searched linearly,
 * and saves or restores that list as its IGameStateSaveable data.
 */
using System;
using System.Collections.Generic;

public class GarageSetupWarehouse : IGameStateSaveable
{
    public enum Slot
    {
        Race,
        Qualify,
        Invalid
    }

    /// <summary>
    /// Key; equality is by IsEqual, not by reference, and find_setup relies on it.
    /// </summary>
    public class Key
    {
        public TrackId id;
        public DORNEMEX.LeagueType league;
        public int player_idx;
        public Slot slot;

        public Key(TrackId id, DORNEMEX.LeagueType league, int player_idx, Slot slot)
        {
            this.id = id;
            this.league = league;
            this.player_idx = player_idx;
            this.slot = slot;
        }

        public bool IsEqual(Key k)
        {
            // All four fields must match; id is compared with ==.
            return k.league == league && k.player_idx == player_idx && k.slot == slot && k.id == id;
        }
    }

    public class Value
    {
        public NHostData.GarageSetup setup;

        public Value(NHostData.GarageSetup s)
        {
            setup = s;
        }
    }

    // public for serialization
    [Serializable]
    public class KeyValuePair
    {
        public Key key;
        public Value value;

        public KeyValuePair(Key k, Value v)
        {
            key = k;
            value = v;
        }
    }

    [Serializable]
    private class GarageSetupWarehouseSaveable
    {
        public List<KeyValuePair> setups;
    }

    private List<KeyValuePair> m_setups;
    private string m_prefix;

    public GarageSetupWarehouse(string prefix)
    {
        m_prefix = prefix;
        m_setups = new List<KeyValuePair>();
    }

    /// <summary>
    /// Linear search returning the first pair whose key equals k, or null.
    /// </summary>
    private KeyValuePair find_setup(Key k)
    {
        for (int i = 0; i < m_setups.Count; i++)
        {
            if (m_setups[i].key.IsEqual(k))
            {
                return m_setups[i];
            }
        }
        return null;
    }

    private KeyValuePair add_setup(Key key, Value v)
    {
        KeyValuePair new_pair = new KeyValuePair(key, v);
        m_setups.Add(new_pair);
        return new_pair;
    }

    /// <summary>
    /// Any slot other than Race is named "Qualify", e.g. prefix "Car" with Race gives "Car Race".
    /// </summary>
    public string GetSetupName(Slot s)
    {
        return string.Format("{0} {1}", m_prefix, s == Slot.Race ? ("Race") : ("Qualify"));
    }

    /// <summary>
    /// When no entry exists, default_data is stored under key and returned, so a lookup also adds
    /// an entry.
    /// </summary>
    public Value GetSetup(Value default_data, Key key)
    {
        KeyValuePair setup = find_setup(key);
        if (setup == null)
        {
            setup = add_setup(key, default_data);
        }
        return setup.value;
    }

    /// <summary>
    /// Adds the pair when missing, then assigns v, replacing any earlier value for an equal key.
    /// </summary>
    public void SetSetup(Key key, Value v)
    {
        KeyValuePair setup = find_setup(key);
        if (setup == null)
        {
            setup = add_setup(key, v);
        }
        setup.value = v;
    }

    /// <summary>
    /// The saveable holds the same list object as m_setups, not a copy.
    /// </summary>
    public object GetSaveData()
    {
        GarageSetupWarehouseSaveable saveable = new GarageSetupWarehouseSaveable();
        saveable.setups = m_setups;
        return saveable;
    }

    /// <summary>
    /// Fails only when data is not a GarageSetupWarehouseSaveable; otherwise its list replaces
    /// m_setups.
    /// </summary>
    public bool NotifyLoad(object data)
    {
        GarageSetupWarehouseSaveable saveable = data as GarageSetupWarehouseSaveable;
        if (saveable == null)
        {
            return false;
        }

        m_setups = saveable.setups;
        return true;
    }
}
