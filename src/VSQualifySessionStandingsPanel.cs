/*
 * Shows a live five-row qualifying standings window around a viewport's focus car, plus an outside
 * row when that car sits past the advancing cutoff with a time set. Each Update reads the running
 * place list from the physics library and pairs every car with its best lap from the record
 * provider. It then clamps the window so it stays within the advancing places and restyles each
 * row by whether it holds a player car with a time. Awake caches the Text components by child
 * name, and the viewport index comes from SetViewportIndex.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class VSQualifySessionStandingsPanel : MonoBehaviour, IVisualRequiringViewport
{
    // setting fields
    class Row
    {
        public Text pos;
        public Text driver;
        public Text adv;
        public Text time;
    }
    
    // cache fields

    Row[] m_rows;
    /// <summary>
    /// Base name font size read from the first row; it is the starting size for player-name scaling
    /// and is restored on other rows.
    /// </summary>
    int m_initial_name_font_size;
    
    Row m_outside_row;
    GameObject m_outside_field;

    const string ROW_NAME="Row";
    const string DEFAULT_STR="---";


    int m_viewport_idx;
    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx=viewport_idx;
    }
    
    Row[] make_rows()
    {
        // The row objects are the children named Row1 to Row5.
        var result=new Row[5];
        for(int i=0;i<result.Length;i++)
        {
            result[i]=make_row(ROW_NAME+(i+1));
        }
        return result;
    }
    Row make_row(string row_name)
    {
        var result=new Row();
        var t=VSUtil.FindChildComponent<Transform>(gameObject, row_name);
        result.pos=VSUtil.FindChildComponent<Text>(t.gameObject, "PlaceText");
        result.driver=VSUtil.FindChildComponent<Text>(t.gameObject, "NameText");
        result.adv=VSUtil.FindChildComponent<Text>(t.gameObject, "AdvText");
        result.time=VSUtil.FindChildComponent<Text>(t.gameObject, "ValText");
        return result;
    }
    void update_font_and_color(Row row, bool is_highlighted)
    {
		var fp = DORNEMEXFontProvider.Instance;

        row.pos.font = is_highlighted ? fp.mononumberSmallFont : fp.mononumberLightSmallFont;
        row.driver.font = is_highlighted ? fp.regularSmallFont : fp.lightSmallFont;
        row.adv.font = is_highlighted ? fp.regularSmallFont :  fp.lightSmallFont;
        row.time.font = is_highlighted ? fp.mononumberSmallFont : fp.mononumberLightSmallFont;

        row.pos.color = is_highlighted ? fp.regularWhiteColor : fp.lightGreyColor;
        row.driver.color = is_highlighted ? fp.regularWhiteColor : fp.lightGreyColor;
        row.adv.color = is_highlighted ? fp.regularWhiteColor : fp.lightGreyColor;
        row.time.color = is_highlighted ? fp.regularWhiteColor : fp.lightGreyColor;
    }

	void Awake()
    {
        m_rows=make_rows();
        m_initial_name_font_size=m_rows[0].driver.fontSize;
        
        // The outside row is the child named just "Row", without a number.
        m_outside_row=make_row(ROW_NAME);
        m_outside_field=VSUtil.FindChildComponent<Transform>(gameObject, "OutsideField").gameObject;
    }
    void OnEnable()
    {
        m_outside_field.SetActive(false);
    }

    class qual_result
    {
        public int car;
        public float time;
        public int place;
    }

	// Update is called once per frame
	void Update ()
    {
        PhysType.LPlaceList places;
        PhysDLL.LMPhysicsGetPlaceList(out places);
        int[] e=places.car_by_place;
        var qresult=new qual_result[places.cnt];
        for(int i=0;i<qresult.Length;i++)
        {
            qresult[i]=new qual_result();
            qresult[i].car=e[i];
            qresult[i].place=i+1;
            qresult[i].time=DORNEMEXProviderManager.GetGlobal().GetRecordProvider().GetBestLapTimeByCar(e[i]);
            // Best times above 999.99 are treated as no time and stored as -1.
            if(qresult[i].time>999.99f)
                qresult[i].time=-1f;
        }
        PhysType.QualifyStatus qstatus;
        PhysDLL.QMGetQualifyStatus(out qstatus);
        int focus_car=DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);
        int place_of_focus_car=Array.FindIndex(places.car_by_place, (int r)=>{return r==focus_car;});
        // Centres the focus car, starting 2 places above it with 5 rows. For example, with the
        // focus car at index 7 and a cutoff of 8, begin is 5, then min(5, 8-5=3) gives 3, so the
        // rows show places 4 to 8. A -1 from FindIndex is clamped to 0.
        int window_begin=place_of_focus_car-m_rows.Length/2;
        int window_end_max=qstatus.place_required_to_advance>0 ? qstatus.place_required_to_advance : places.cnt;
        int window_begin_max=window_end_max-m_rows.Length;
        window_begin=DORNEMEXMath.iMin(window_begin, window_begin_max);
        window_begin=DORNEMEXMath.iMax(window_begin, 0);
        var cl=CarList.GetGlobal();
        for(int i=0;i<m_rows.Length;i++)
        {
            var rec=(window_begin+i)<qresult.Length ? qresult[window_begin+i] : null;
            var row=m_rows[i];
            if(rec!=null)
            {
                bool is_player=DORNEMEXGameMaster.GetGlobal().IsPlayerCar(rec.car);
                row.pos.text=string.Format("{0}.", rec.place);
                // A car with no best lap of at least 1 shows dashes for the name and counts as
                // having no time for the highlight and advance texts.
                row.driver.text=(rec.time>=1.0f ? cl[rec.car].driver_name : DEFAULT_STR);
                row.time.text= VSUtil.FormatLapTime(rec.time);
                // "Adv." is shown for any car with a time, whatever its place, except in the last
                // round.
                row.adv.text=(rec.time>=1.0f && qstatus.current_round<(qstatus.round_cnt-1)) ? "Adv." : DEFAULT_STR;
                row.driver.fontSize= is_player ? PlayerNameScaler.CalcFontSize(m_initial_name_font_size, row.driver.rectTransform.rect.width) : m_initial_name_font_size;
                bool is_highlighted = is_player && rec.time >= 1.0f;
                update_font_and_color(row, is_highlighted);
                    
            }
        }
        int advance_cnt=qstatus.place_required_to_advance;
        // The outside row needs a cutoff, the focus car at or past the cutoff index (so its place
        // is beyond the cutoff), and a positive time, which excludes the -1 no-time marker.
        if(advance_cnt>0 && place_of_focus_car>=advance_cnt && qresult[place_of_focus_car].time>0.0f)
        {
            var focus_qr=qresult[place_of_focus_car];
            m_outside_row.pos.text=string.Format("{0}.", focus_qr.place);
            m_outside_row.driver.text=(cl[focus_qr.car].driver_name);
            // Shows the gap to the cutoff time; for example 62.5 against 61.2 passes 1.3 to
            // FormatBehindTime.
            m_outside_row.time.text=(focus_qr.time>=1.0f && qstatus.time_required_to_advance>=1.0f)
                ? VSUtil.FormatBehindTime(focus_qr.time-qstatus.time_required_to_advance, DEFAULT_STR) : DEFAULT_STR;
            m_outside_row.driver.fontSize=PlayerNameScaler.CalcFontSize(m_initial_name_font_size, m_outside_row.driver.rectTransform.rect.width);
            update_font_and_color(m_outside_row, true);
            m_outside_field.SetActive(true);
        }
        else
        {
            m_outside_field.SetActive(false);
        }
	}
}
