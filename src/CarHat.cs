/*
 * Draws one floating label over a car on screen, showing the driver's last name, verification
 * mark, ordinal race position and a playoff bar. A caller passes a car index each frame to
 * DoHatForCar. An unchanged index refreshes the label in place. A new index starts a coroutine
 * that fades the old car's label out and the new one in, and calls are ignored until it ends.
 * Opacity lives in cached colors that both the fade and update_hat write, so the last value set
 * also serves as the current opacity. ResetHat stops any fade and hides the label.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using DORNEMEX.Types;
using Overlay;
using RaceCameras;

public class CarHat : MonoBehaviour {
    /// <summary>
    /// Camera depth, scaled by cam_scale in generate_hat_data, at which the label has faded fully
    /// out. At 5 units or nearer it is fully visible.
    /// </summary>
    private const float VISIBLE_DISTANCE_MAX = 50.0f;
    /// <summary>
    /// Seconds for each half of a switch fade, so fading out and back in can take up to twice this.
    /// </summary>
    private const float FADE_DURATION = 0.5f;

    [SerializeField]
    private Image m_hat_image;
    [SerializeField]
    private GameObject m_playoff_bar;
    [SerializeField]
    private Image m_playoff_bar_image;
    [SerializeField]
    private Text m_playoff_text;
    [SerializeField]
    private DORNEMEXVerifiedAccountText m_driver_name_text;
    [SerializeField]
    private Text m_driver_pos_text;

    private RectTransform m_hat_xform;
    /// <summary>
    /// These colors are copied in Start so set_hat_alpha changes only alpha and keeps each
    /// element's authored RGB. m_hat_color.a is also read as the current opacity during fades.
    /// </summary>
    private Color m_hat_color;
    private Color m_driver_name_color;
    private Color m_driver_pos_color;
    private Color m_playoff_color;
    private Color m_playoff_text_color;

    private DORNEMEXPhysXProvider m_px;

    /// <summary>
    /// True while hat_switch_fade runs. DoHatForCar ignores input until it clears, so
    /// m_last_car_idx keeps the car from before the switch.
    /// </summary>
    private bool m_is_doing_switch_fade;
    private IEnumerator switch_fade_coroutine;

    /// <summary>
    /// -1 means no car has been shown yet.
    /// </summary>
    private int m_last_car_idx = -1;

    void Start() {
        m_px = DORNEMEXPhysXProvider.GetGlobal();

        m_hat_xform = GetComponent<RectTransform>();
        m_hat_color = m_hat_image.color;
        m_driver_name_color = m_driver_name_text.color;
        m_driver_pos_color = m_driver_pos_text.color;
        m_playoff_color = m_playoff_bar_image.color;
        m_playoff_text_color = m_playoff_text.color;

        var season = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        // Set once here; nothing else in this class writes this text.
        m_playoff_text.text = season.HasSeasonProgress() ? season.GetCurrentBracketDisplayName() : string.Empty;

        // Starts hidden until DoHatForCar picks a car.
        set_hat_alpha(0.0f);
    }

    public void ResetHat() {
        // The flag is cleared as well as the coroutine stopped. A fade stopped part way never
        // reaches its last line, and without this DoHatForCar would keep returning early.
        if (switch_fade_coroutine != null) {
            StopCoroutine(switch_fade_coroutine);
            switch_fade_coroutine = null;
        }
        m_last_car_idx = -1;
        set_hat_alpha(0.0f);
        m_is_doing_switch_fade = false;
    }

    public void DoHatForCar(int car_idx) {
        // Both are -1 because nothing was ever shown, so the label just stays hidden.
        if (car_idx == -1 && m_last_car_idx == -1) { //stil haven't made a car yet
            hide_hat();
        } else if (m_is_doing_switch_fade) {
            return;
        } else if (car_idx < 0) {
            if (m_last_car_idx != -1) {
                switch_fade_coroutine = hat_switch_fade(m_last_car_idx, -1);
                StartCoroutine(switch_fade_coroutine);
            }
        } else if (car_idx != m_last_car_idx) {
            // Coming from no car, cur and next are the same index, so hat_switch_fade skips the
            // fade-out and only fades the new car in.
            switch_fade_coroutine = hat_switch_fade((m_last_car_idx == -1) ?
                car_idx : m_last_car_idx, car_idx);
            StartCoroutine(switch_fade_coroutine);
        } else {
            update_hat(car_idx);
        }

        // Only calls that were not ignored during a fade are recorded here.
        m_last_car_idx = car_idx;
    }

    private void set_hat_info(string name, int race_pos, bool is_verified_player) {
        m_driver_name_text.SetText(name, is_verified_player, true);
        m_driver_pos_text.text = DORNEMEX.Utility.StringUtil.MakeOrdinalString(race_pos);
    }

    private void set_hat_alpha(float alpha) {
        m_hat_color.a = alpha;
        m_hat_image.color = m_hat_color;

        m_driver_name_color.a = alpha;
        m_driver_name_text.color = m_driver_name_color;

        m_driver_pos_color.a = alpha;
        m_driver_pos_text.color = m_driver_pos_color;

        m_playoff_color.a = alpha;
        m_playoff_bar_image.color = m_playoff_color;

        m_playoff_text_color.a = alpha;
        m_playoff_text.color = m_playoff_text_color;
    }

    private void set_hat_pos(Vector3 pos) {
        m_hat_xform.position = pos;
    }

    private struct HatData {
        public string name;
        public bool is_verified_player;
        public int race_pos;
        public Vector3 screen_pos;
        public float distance_alpha;
        public bool in_playoffs;
    }

    private void set_hat_styles(HatData hd) {
        m_playoff_bar.SetActive(hd.in_playoffs);
    }

    private void hide_hat() {
        set_hat_alpha(0.0f);
    }

    //Get all the positional values needed to make the hat
    //This method is called for each hat every time the camera needs to update the hat location
    private HatData generate_hat_data(Camera cam, int car_idx)
    {
        // Name and verification come from the car's persona. Playoff status needs season progress,
        // the participant in playoffs and IsPlayerInChase all true. Place comes from the car
        // packet.
        HatData hd = new HatData();
        //Data for name of car and number
        PersonaId passport_pid = get_persona_id_for_car_idx(car_idx);
        IPersona car_persona = DORNEMEX.GameState.GSProxy.gameState.GetGameDataProvider().
            personaList.GetById(passport_pid);
        hd.name = car_persona.lastName;
        hd.is_verified_player = car_persona.isVerifiedPlayer;

        ParticipantId passportpid = get_participant_id_for_car_idx(car_idx);
        Overlay.ISeasonStandingState pc = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();
        bool driver_in_playoffs = pc.HasSeasonProgress() &&
            pc.IsParticipantInPlayoffs(passportpid) && pc.IsPlayerInChase();
        hd.in_playoffs = driver_in_playoffs;

        //Scaling within window reso to proper unity camera resos
        float cam_scale = (float)Screen.width / (float)cam.pixelWidth;

        // cam_scale converts camera pixels to full-screen pixels. For example, a 960-wide camera
        // on a 1920-wide screen gives 2, which doubles x, y and z.
        Vector3 car_pos = m_px.GetRigidBody(car_idx).transform.position;
        Vector3 screen_pos = cam.WorldToScreenPoint(car_pos) * cam_scale;

        //Dropoff for when car is too far away
        float distance_alpha = (screen_pos.z < 0.0f) ?
            0.0f :
            Mathf.InverseLerp(VISIBLE_DISTANCE_MAX * cam_scale, 5.0f * cam_scale, screen_pos.z);
        // A point behind the camera (z < 0) gives 0. Otherwise alpha falls linearly from 1 at
        // depth 5 to 0 at depth 50, both times cam_scale. With a scale of 1, a car at depth 27.5
        // gets 0.5.
        hd.distance_alpha = distance_alpha;

        //Increase height of hat for further away cars
        float hat_height = Mathf.Lerp(5.0f, 1.5f, distance_alpha);
        // The lerp places the label 5 units above a faded car and 1.5 above a fully visible one,
        // for example 3.25 at alpha 0.5. The raised point is then projected again.
        car_pos.y += hat_height;
        screen_pos = cam.WorldToScreenPoint(car_pos) * cam_scale;
        hd.screen_pos = screen_pos;

        //Placement number string
        PhysType.LCarPacket packet = m_px.GetCarPacket(car_idx);
        hd.race_pos = packet.place;

        return hd;
    }

    //Set the hat with new data for its car
    private void update_hat(int car_idx) {
        // If camera 0 is missing, nothing happens and the label keeps its last position and alpha.
        Camera cam = BaseMonoSingleton<RaceCameraPackage, RaceCameraPackage>.
            Instance.GetCamera(0);
        if (cam != null) {
            HatData hat_data = generate_hat_data(cam, car_idx);
            set_hat_styles(hat_data);
            set_hat_info(hat_data.name, hat_data.race_pos, hat_data.is_verified_player);
            set_hat_pos(hat_data.screen_pos);
            // Writing distance_alpha here is what sets m_hat_color.a, which hat_switch_fade reads
            // right after each call.
            set_hat_alpha(hat_data.distance_alpha);
        }
    }

    //Animation of switching between cars, hats fade out & fade in.
    private IEnumerator hat_switch_fade(int cur_car, int next_car) {
        m_is_doing_switch_fade = true;

        // When cur equals next (the first car after none), the fade-out is skipped.
        if (cur_car != next_car) {
            // Fade out current hat
            float start_alpha = m_hat_color.a;
            float t = 0.0f;
            while (t <= FADE_DURATION) {
                update_hat(cur_car);
                // update_hat has just set alpha to the old car's own distance alpha. Zero means
                // that car is already invisible, so the fade-out can stop early.
                if (m_hat_color.a <= 0.0f) {
                    break;
                }
                var alpha_t = Mathf.InverseLerp(0.0f, FADE_DURATION, t);
                var alpha = Mathf.Lerp(start_alpha, 0.0f, alpha_t);
                set_hat_alpha(alpha);
                // Time advances by frame time, so each half lasts about FADE_DURATION, roughly 30
                // frames at 60 fps.
                t += Time.deltaTime;
                yield return null;
            }
        }
        // Necessary since the increment value might "step over" the value the conditional checks for
        // leaving behind wierd alpha as a result (such as a small numer, 0.04x instead of 0)
        set_hat_alpha(0f);

        // Fade in next hat
        if (next_car != -1) {
            float start_alpha = 0.0f;
            float t = 0.0f;
            while (t <= FADE_DURATION) {
                update_hat(next_car);
                // update_hat has just set alpha to the new car's distance alpha. The ramp from 0
                // is capped there so it never overshoots. For example, at t 0.25 with a target of
                // 0.4 the lerp gives 0.2.
                float dest_alpha = m_hat_color.a;
                var alpha_t = Mathf.InverseLerp(0.0f, FADE_DURATION, t);
                var alpha = Mathf.Lerp(start_alpha, dest_alpha, alpha_t);
                if (alpha > dest_alpha) {
                    alpha = dest_alpha;
                }
                set_hat_alpha(alpha);
                t += Time.deltaTime;
                yield return null;
            }
        }
        // Only from here does DoHatForCar accept a new car again.
        m_is_doing_switch_fade = false;
    }

    private static PersonaId get_persona_id_for_car_idx(int car_idx) {
        // car_idx must be a valid index into the global CarList; both helpers index it directly.
        return CarList.GetGlobal()[car_idx].passport.persona_id;
    }

    private static ParticipantId get_participant_id_for_car_idx(int car_idx) {
        return CarList.GetGlobal()[car_idx].passport.participant_id;
    }
}
