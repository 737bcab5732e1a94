/*
 * Picks a random loading-screen entry for a track and loads its images from one shared bundle. The
 * static entry point filters the game data's loading info list by track id, chooses one entry
 * uniformly, and runs load_screen on the singleton as a DORNEMEXCoroutine. load_screen loads the
 * bundle and fetches the sponsor sprite. It then tries a league-specific persona screenshot and
 * falls back to the entry's own screenshot name. Finally it unloads the bundle and yields a
 * TrackLoadingScreenResults.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX;
using DORNEMEX.Types;
using DORNEMEX.Utility.AssetBundles;
using DORNEMEX.Utility.Coroutines;

public class TrackLoadingScreenProvider : Singleton<TrackLoadingScreenProvider>
{
    const string BUNDLE_NAME = "loading_screens.rab";
    public static DORNEMEXCoroutine<TrackLoadingScreenResults> LoadRandomLoadingScreenForTrack(TrackId id)
    {
        var list = GameDataManager.Instance.trackLoadingInfoList;
        List<ITrackLoadingInfo> tr_infos = new List<ITrackLoadingInfo>();
        for(int i = 0; i < list.Count; ++i)
        {
            // Every entry's trackInfo must be non-null, since its id is read for each one in the
            // list.
            if(list[i].trackInfo.id == id)
            {
                tr_infos.Add(list[i]);
            }
        }

        // Returns null rather than a coroutine when no entry matches, so callers must check for
        // it.
        if(tr_infos.Count <= 0) { return null; }

        // The int overload excludes its maximum, so the index always falls inside tr_infos.
        var justthebounds = UnityEngine.Random.Range(0, tr_infos.Count);
        return DORNEMEXCoroutine<TrackLoadingScreenResults>.Start(Instance.ToString(), Instance.load_screen(tr_infos[justthebounds]));
    }


    IEnumerator load_screen(ITrackLoadingInfo info)
    {
        //Loads in the sponsor
        yield return AssetBundleManager.LoadBundleAsync(BUNDLE_NAME);
        var req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(BUNDLE_NAME, info.sponsor);
        yield return req;
        Sprite sponsor = req.asset as Sprite;

        //Loads in the screenshot
        var lt = LeagueManager.Instance.GetCurrentLeagueInfo().leagueType;
        // Gives 1, 2 or 3. With a persona asset named P, a 2 requests the sprite "P_2".
        var rand_num = UnityEngine.Random.Range(1, 4);
        string screenshot_name = null;
        // A league outside these three cases leaves screenshot_name null, so only the fallback
        // lookup can supply a screenshot.
        switch(lt)
        {
            case LeagueType.CUP:
                screenshot_name = info.persona_cup.name + "_" + rand_num.ToString(); 
                break;
            case LeagueType.XFINITY:
                screenshot_name = info.persona_xfinity.name + "_" + rand_num.ToString();
                break;
            case LeagueType.TRUCK:
                screenshot_name = info.persona_truck.name + "_" + rand_num.ToString();
                break;
        }

        req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(BUNDLE_NAME, screenshot_name);
        yield return req;
        Sprite screenshot = req.asset as Sprite;

        // A missing persona screenshot falls back to the entry's own screenshot name.
        if(screenshot == null)
        {
            req = AssetBundleManager.GetAssetFromBundleAsync<Sprite>(BUNDLE_NAME, info.screenshot);
            yield return req;
            screenshot = req.asset as Sprite;
        }

        // The bundle is unloaded only after the sponsor and screenshot lookups have finished.
        AssetBundleManager.UnloadBundle(BUNDLE_NAME);

        //Returns the Results
        Persona p = null;
        // Repeats the league switch to choose the persona; other league types leave it null.
        switch(lt)
        {
            case LeagueType.CUP:     p = info.persona_cup;     break;
            case LeagueType.XFINITY: p = info.persona_xfinity; break;
            case LeagueType.TRUCK:   p = info.persona_truck;   break;
        }
        // Yielded last, after every bundle operation, carrying the loaded sprites along with the
        // entry's track and tip data.
        yield return new TrackLoadingScreenResults(p, info.trackInfo, sponsor, screenshot, info.driverProTip, info.proTipNumber);
    }
}

/// <summary>
/// Holds one loading screen's data, set once in the constructor and exposed through read-only
/// getters.
/// </summary>
public class TrackLoadingScreenResults : ITrackLoadingScreenResults
{
    Persona  m_persona;
    ITrackInfo  m_track;
    Sprite m_sponsor;
    Sprite m_screenshot;
    string m_pro_tip;
    int m_pro_tip_number;

    public TrackLoadingScreenResults(Persona p, ITrackInfo t, Sprite spon, Sprite screen, string tip, int number)
    {
        m_persona = p;
        m_track = t;
        m_sponsor = spon;
        m_screenshot = screen;
        m_pro_tip = tip;
        m_pro_tip_number = number;
    }
	// ITrackLoadingScreenResults implementation
	public Persona persona { get { return m_persona; } }
	public ITrackInfo track { get { return m_track; } }	
	public Sprite sponsor { get { return m_sponsor; } }
	public Sprite screenshot { get { return m_screenshot; } }
	public string proTip { get { return m_pro_tip; } }
	public int proTipNumber { get { return m_pro_tip_number; } } 
}
