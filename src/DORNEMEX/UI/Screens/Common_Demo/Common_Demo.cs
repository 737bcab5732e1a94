/*
 * Demo menu screen offering three track choices and an exit. On awake it finds the LoadingListener
 * by object name, hides the profile bar and labels the button prompts. Button ids become
 * notifications that Common_DemoHandler acts on.
 */
using UnityEngine;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.Screens.Common_Demo
{
    public class Common_Demo : StandardScreen
    {
        public LoadingListener loadListener;
        [SerializeField]
        private DemoInfo[] m_demo_info_options;
        [SerializeField]
        private MUI_ButtonPrompt[] m_button_prompts;

        protected override void SS_Awake() 
        {
            loadListener = GameObject.Find("LoadingListener").GetComponent<LoadingListener>();
            UIWorld.UIW_UIWorld.ForceHideProfileBar();
            make_button_prompts();
        }

        protected override void SS_HandleButton(string id)
        {
            switch(id) {
                // TRACK1 to TRACK3 map to demo info entries 0 to 2, so m_demo_info_options needs
                // at least three entries; unknown ids queue nothing.
                case "TRACK1":
                    QueueNotification(new Common_DemoScreenRaceNotification(m_demo_info_options[0]));
                    break;
                case "TRACK2":
                    QueueNotification(new Common_DemoScreenRaceNotification(m_demo_info_options[1]));
                    break;
                case "TRACK3":
                    QueueNotification(new Common_DemoScreenRaceNotification(m_demo_info_options[2]));
                    break;
                case "EXIT_GAME":
                    QueueNotification(new Common_DemoScreenExitNotification());
                    break;
            }
        }

        private void make_button_prompts() {
            // The rating shown in a label comes from this fixed list by prompt index, not from
            // DemoInfo.speedRating.
            string[] speed_ratings = new string[]{
                "90","95","100"
            };
            for(int i=0; i<m_button_prompts.Length; i++) {
                DemoInfo info = (i < m_demo_info_options.Length)
                    ? m_demo_info_options[i] : null;
                string speed_rating = (i < speed_ratings.Length)
                    ? speed_ratings[i] : string.Empty;
                // Prompts past the end of either list keep their existing text; for i = 2 the
                // label reads the track name followed by (100).
                if((info != null) && (speed_rating != string.Empty)) {
                    m_button_prompts[i].buttonPromptText = string.Format(
                        "{0} ({1})",
                        info.eventInfo.track.trackName, speed_rating
                    );
                }
            }
        }
    }
}
