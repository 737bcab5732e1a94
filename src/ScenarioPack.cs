/*
 * Runtime scenario pack built from a configuration. LoadPackScenarios reads each configured
 * .scenario JSON file, builds a persistent scenario component from it, and records which path
 * index each successful load came from. Packs outside the Standard set start fully unlocked, while
 * Standard scenarios unlock from the player's completed challenges. Interface scenario indexes are
 * positions among the loaded scenarios, so they differ from path indexes once a file is skipped;
 * GetScenarioIdx converts a path index into a scenario index.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;
using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.Debug;
using Newtonsoft.Json;

/// <summary>
/// Pairs a loaded scenario with its unlock flag.
/// </summary>
class ScenarioDefinition
{
    public bool unlocked;
    public DORNEMEXScenario scenario;
}

public class ScenarioPack : IScenarioPack
{
    private ScenarioPackConfiguration m_cfg;
    private List<ScenarioDefinition> m_scenarios;
    // The scenario_paths index of each loaded scenario.
    private List<int> m_path_indexes = new List<int>();
    
    public ScenarioPack( ScenarioPackConfiguration config )
    {
        m_scenarios = new List<ScenarioDefinition>();
        m_cfg = config;
    }

    public IEnumerator LoadPackScenarios()
    {
        m_scenarios.Clear();
        m_path_indexes.Clear();

        // Files are read synchronously, and the coroutine yields a frame after each read and again
        // after creating the object.
        for( int i = 0; i < m_cfg.scenario_paths.Count; ++i )
        {           
            string file_name = m_cfg.scenario_paths[i] + ".scenario";
			
			string path = m_cfg.asset_bundle_path;
			path = System.IO.Path.Combine( path, file_name );
			// The path is built under the bundle path, and its forward slashes are replaced on
			// platforms the Util check flags.
			if( Util.ThisPlatformDoesNotLikeForwardSlashesInPathsForFileLib() )
			{
				path = path.Replace('/', '\\');
			}

            DORNEMEXScenario.SerializedData ss =  JsonConvert.DeserializeObject<DORNEMEXScenario.SerializedData>( System.IO.File.ReadAllText( path ) );
            yield return null;

            // A file whose JSON deserializes to null is skipped and adds no path index entry.
            if( ss == null )
            {
                continue;
            }

			GameObject g = new GameObject( "qbaz", typeof( DORNEMEXScenario ) );
			MonoPersister.MakePersistent( g );
            yield return null;
			
            ISerializableScenarioObject o = g.GetComponent<DORNEMEXScenario>();
            // When Set rejects the data, the scenario is skipped and gets no definition or path
            // index.
            if( !o.Set( ss ) )
            {
                continue;
            }

            DORNEMEXScenario scenario = g.GetComponent<DORNEMEXScenario>();
            
            ScenarioDefinition def = new ScenarioDefinition();
            def.scenario = scenario;
            // Only packs in the Standard set start locked.
            def.unlocked = m_cfg.set != ScenarioSet.Standard;
            m_scenarios.Add( def );
            // Keeps m_path_indexes parallel to m_scenarios, so entry k is the scenario_paths index
            // of scenario k. For example, if path 1 fails, loaded index 1 holds path 2.
            m_path_indexes.Add( i );
        }

		// Each completed challenge unlocks the scenario at its unlockIdx, mapped from scenario_paths
		// to the scenarios loaded above.
		if(scenarioSet == ScenarioSet.Standard)
		{
			List<int> unlocked_challenges = GSProxy.playerState.GetUnlockedChallenges();
			for( int i=0; i<unlocked_challenges.Count; i++ )
			{
				IChallengeUnlockInfo unlock = GSProxy.gameState.GetGameDataProvider().challengeUnlockList[unlocked_challenges[i]];
				// An unlockIdx that points at a path which did not load gives -1 and is ignored.
				int loaded_idx = m_path_indexes.IndexOf( unlock.unlockIdx );
				if( loaded_idx >= 0 )
				{
					m_scenarios[loaded_idx].unlocked = true;
				}
			}
		}
        yield return Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Clears both parallel lists together so their indexes stay aligned.
    /// </summary>
    public IEnumerator UnloadPackScenarios()
    {
        m_scenarios.Clear();
        m_path_indexes.Clear();
        yield return Resources.UnloadUnusedAssets();
    }

    public int displayOrder{ get{ return m_cfg.display_order; } }
    public Sprite packIcon{ get{ return m_cfg.icon; } }
    public string packName{ get{ return m_cfg.pack_name; } }
    public ScenarioSet scenarioSet{ get{ return m_cfg.set; } }
    public bool isSponsored{ get{ return m_cfg.is_sponsored; } }
    public ScenarioPackId id{ get{ return m_cfg.id; } }
    int IScenarioPack.GetNumberOfScenarios() { return m_scenarios.Count; }
    DORNEMEXScenario IScenarioPack.GetScenario( int idx ) { return m_scenarios[idx].scenario; }
    void IScenarioPack.UnlockScenario( int idx ) { m_scenarios[idx].unlocked = true; }
    /// <summary>
    /// Returns -1 when that path index produced no loaded scenario.
    /// </summary>
    int IScenarioPack.GetScenarioIdx( int path_idx ) { return m_path_indexes.IndexOf( path_idx ); }
    bool IScenarioPack.IsScenarioUnlocked( int idx ) { return m_scenarios[idx].unlocked; }
}

[Serializable]
public class ScenarioPackId : BaseIdType<string, ScenarioPackId>
{
    public ScenarioPackId(){}
}
