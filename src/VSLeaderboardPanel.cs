using DORNEMEX.UI;
using Overlay;
using UnityEngine;
using UnityEngine.UI;




/// <summary>
/// Shows up to five rows of standings around the focus car of one viewport, with the gap to each
/// other car and a stripe for playoff drivers.
/// </summary>
public class VSLeaderboardPanel : MonoBehaviour, IVisualRequiringViewport
{
    Row[] m_row;

    const string NO_DATA_STR = "---";

    class Row
    {
        public Text place;
        public DORNEMEXVerifiedAccountText name;
        public Text val;

        public Image playoffStripe;
    }

    int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx) { m_viewport_idx = viewport_idx; }

    Row[] make_rows()
    {
        // The five rows match the child objects PlaceText1..5, NameText1..5, ValText1..5 and "po
        // stripe 1..5"; a missing child leaves that field unset.
        Row[] rows = new Row[5];

        for(int i=0; i<rows.Length; ++i) {
            rows[i] = new Row();
            rows[i].place = VSUtil.FindChildComponent<Text>(gameObject, "PlaceText"+(i+1));
            rows[i].name = VSUtil.FindChildComponent<DORNEMEXVerifiedAccountText>(gameObject, "NameText"+(i+1));
            rows[i].val = VSUtil.FindChildComponent<Text>(gameObject, "ValText"+(i+1));

            rows[i].playoffStripe = VSUtil.FindChildComponent<Image>(gameObject, "po stripe " + (i + 1));
        }

        return rows;
    }

    void Awake()
    {
        m_row = make_rows() ;
    }

    void Update()
    {

        int focus_car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx); 
        
        CRecordProvider record_provider = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();

        // Once the focus car has finished, the rows keep the last values they were given.
        if(record_provider.IsCarFinished(focus_car)) {
            //we're done. 
            return; 
        }
        PhysType.LAheadBehindList list;
        PhysDLL.LMPhysicsGetAheadBehindList(out list, m_viewport_idx);
        PhysType.LAheadBehindElement[] elem = list.elem;

        bool outer_looking = true;

        CarList carList = CarList.GetGlobal();

        Overlay.ISeasonStandingState seasonStanding = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        // Each element needs its own row, so the list must hold no more than the five rows built
        // in Awake.
        for(int i=0; i<elem.Length; ++i) {

            bool is_focus_car = elem[i].car_idx == focus_car;
            Row r = m_row[i];

            bool displayPlayoffMarker = false;

            // The focus car's own row shows no gap, only its name and place.
            if(is_focus_car) {
                r.val.text = string.Empty;

                IPersona persona = carList[elem[i].car_idx].persona;

                r.name.SetText(persona.driverName, persona.isVerifiedPlayer, /* PRI-4295 force verified check-mark display */ true);

                ParticipantId participantId = carList[elem[i].car_idx].passport.participant_id;

                displayPlayoffMarker = seasonStanding.HasSeasonProgress() && seasonStanding.IsPlayerInChase() && seasonStanding.IsParticipantInPlayoffs(participantId);
            }
            else if(elem[i].car_idx >= 0) {
                // outer_looking stays true for the cars listed before the focus car and turns
                // false after it, so the gap formatting changes once the loop passes the focus
                // car.
                r.val.text = VSUtil.FormatAheadBehindTime(outer_looking, elem[i].time_from_focus_car);

                // PRI-7564 This "FormatAheadBehindTime" function returns different types of strings based on conditions, there's no good way to flip a toggle in the asset that would reliably reflect which type of formatting will apply.  
                // Instead the asset will default to the raw "lightSmallFont" and will use the "mononumberLightSmallFont" here when the corresponding format condition applies
                r.val.font = VSUtil.ShouldUseMonoFontForAheadBehind(elem[i].time_from_focus_car) ? DORNEMEXFontProvider.Instance.mononumberLightSmallFont : DORNEMEXFontProvider.Instance.lightSmallFont;

                IPersona persona = carList[elem[i].car_idx].persona;

                r.name.SetText(persona.driverName, persona.isVerifiedPlayer, /* PRI-4295 force verified check-mark display */ true);

                ParticipantId participantId = carList[elem[i].car_idx].passport.participant_id;

                displayPlayoffMarker = seasonStanding.HasSeasonProgress() && seasonStanding.IsPlayerInChase() && seasonStanding.IsParticipantInPlayoffs(participantId);
            }
            else {
                r.val.text = NO_DATA_STR;
                // Empty slots never show the playoff stripe, because displayPlayoffMarker stays
                // false.
                r.name.SetText(NO_DATA_STR, false, true);
            }

            r.place.text = (elem[i].car_idx>=0) ? (elem[i].place.ToString()+".") : NO_DATA_STR;

            r.playoffStripe.enabled = displayPlayoffMarker;

            //PRI-955 Legacy behavior is to do outer looking until the exit of the loop. 
            if (is_focus_car) {
                // Cleared only after the focus car's row is drawn, so only rows below it are
                // formatted as not outer looking.
                outer_looking = false;
            }
        }
    }

    void SlideOutComplete() { }

}
