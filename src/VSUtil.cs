using UnityEngine;
using DORNEMEX.ResultsDisplay;

public class VSUtil
{
    public static T find_child_component<T>(Transform t, string s) where T : Component
    {
        if(t.gameObject.name == s)
        {
            var c = t.GetComponent<T>();
            if(c != null)
            {
                return c;
            }
        }

        for(int i = 0; i < t.childCount; ++i)
        {
            var c = find_child_component<T>(t.GetChild(i), s);
            if(c != null)
            {
                return c;
            }
        }
        return null;
    }

    // interface
    // ---------
    public static T FindChildComponent<T>(GameObject g, string s) where T : Component
    {
        var c = find_child_component<T>(g.transform, s);        
        if(c == null)
        {
            #if DEBUG_VSUtil
            Debug.LogErrorFormat("VSUtil::FindChildComponent({0}, {1}): Failed. Metrics may be wrong.", g.name, s);
            #endif
        }
        return c;
    }

    public static T FindOptionalChildComponent<T>(GameObject g, string s) where T : Component
    {
        return find_child_component<T>(g.transform, s);
    }

    // format utils
    // ------------
    public const string EMPTY_TIME_STRING = "---";
    public const float AHEAD_BEHIND_LAP_THRESHOLD = -0.5f;
    
    public static string FormatAheadBehindTime(bool is_ahead, float f)
    {
        char prefix = is_ahead? '+' : '-';
        if(f > 0.01f && f < 99.0f)
        {
            return string.Format("{0}{1:F1}", prefix, f);
        }
        else if(f < AHEAD_BEHIND_LAP_THRESHOLD)
        {
            return string.Format("{0}{1:F0}L", prefix, -((int)f));
        }

        return string.Empty;
    }

    public static string FormatTimeLimit(float time)
    {
        time        = DORNEMEXMath.Max(0.0f, time);
        int t       = Mathf.CeilToInt(time);

        int time_m  = t / 60;
        int time_s  = t % 60;
        return string.Format("{0}:{1:00}", time_m, time_s);
    }

    public static string FormatLapTime(float time, string empty_string)
    {
        if(time < 1.0f)
        {
            return empty_string;
        }
        else
        {
            int min     = (int)(time / 60.0f);
            float sec   = time % 60.0f;
            if(min >= 1)
            {
                return string.Format("{0}:{1:00.000}", min, sec);
            }
            else
            {
                return string.Format("{0:00.000}", sec);
            }
        }
    }

    public static string FormatLapTime(float time)
    {
        return FormatLapTime(time, "--:--.---");
    }

    public static string FormatBehindTime(float time, string empty_string)
    {
        if(time <= 0.0f)
        {
            return empty_string;
        }
        else
        {
            int min     = (int)(time / 60.0f);
            float sec   = time % 60.0f;
            if(min >= 1)
            {
                return string.Format("+{0}:{1:00.000}", min, sec);
            }
            else
            {
                return string.Format("-{0:0.000}", sec);
            }
        }
    }

    public static string FormatPitTime(float time, string empty_string)
    {
        if(time <= 0.0f)
        {
            return empty_string;
        }
        else
        {
            int min     = (int)(time / 60.0f);
            float sec   = time % 60.0f;
            if(min >= 1)
            {
                return string.Format("{0}:{1:00.0}", min, sec);
            }
            else
            {
                return string.Format("{0:0.0}", sec);
            }
        }
    }

    static string get_ordinal_suffix(int q)
    {
        q %= 100;
        if(q >= 11 && q <= 19)
        {
            return "th";
        }
        else
        {
            int r = q % 10;

            if(r == 1)
            {
                return "st";
            }
            else if(r == 2)
            {
                return "nd";
            }
            else if(r == 3)
            {
                return "rd";
            }
            return "th";
        }
    }

    public static string GetOrdinalSuffix(int q)
    {
        return get_ordinal_suffix(q);
    }

    public static string FormatOrdinal(int q)
    {
        string buf = string.Format("{0}{1}", q, get_ordinal_suffix(q));
        return buf;
    }

    public static bool ShouldUseMonoFontForAheadBehind(float ahead_behind)
    {        
        return ahead_behind >= AHEAD_BEHIND_LAP_THRESHOLD;
    }

    public static int GetLeadmostFocusCar(ContestResult[] l)
    {
        var gm = DORNEMEXGameMaster.GetGlobal();
        for(int i = 0; i < l.Length; ++i)
        {
            if(gm.IsFocusCar(l[i].car))
            {
                return l[i].car;
            }
        }
        return 0;
    }
}
