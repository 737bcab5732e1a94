/*
 * Drives a popup that shows a tweet. On init it asks TweetManager whether the tweet has a video,
 * and on transition on it sends the tweet text to the screen, or an empty string when there is a
 * video. Its update loop waits for the accept button: with a video it plays the movie and returns
 * HA_ACCEPT, and without one it returns HA_BACK. Whether the base transition off blocks comes from
 * the is_last_popup constructor flag, which defaults to true.
 */
using System.Collections.Generic;

namespace DORNEMEX.UI.Screens.Popups.Career_BKMessage
{
	public class Career_BKMessageHandler : DORNEMEX.UI.MachUI.AMachScreenHandler<Career_BKMessageReturn>
	{
	    private ITweetInfo m_tweet;
        /// <summary>
        /// Set once in mach_init and read by both transition on and the accept branch, so mach_init
        /// must run first.
        /// </summary>
        private bool m_has_video = false;
        /// <summary>
        /// True unless the three-argument constructor passes false; copied into
        /// m_should_block_on_transtion_off when the popup transitions off.
        /// </summary>
        private bool m_close_darkener = true;

        public Career_BKMessageHandler(HandlerAction action_to_enter, ITweetInfo tweet)
			: base(typeof(Career_BKMessage).ToString(), action_to_enter)
		{
            m_tweet = tweet;
		}

        public Career_BKMessageHandler(HandlerAction action_to_enter, ITweetInfo tweet, bool is_last_popup)
		   : base(typeof(Career_BKMessage).ToString(), action_to_enter)
		{
            m_tweet = tweet;
            m_close_darkener = is_last_popup;
		}

        protected override void mach_init()
        {
            base.mach_init();
            m_has_video = TweetManager.CheckForVideo(m_tweet);
        }

		protected override System.Collections.IEnumerator mach_transition_on()
		{
            // Sent before the base transition runs, so the text is in place when the screen
            // appears.
            m_screen.DoImmediateAction<string>("SetTextMessage", m_has_video ? string.Empty : m_tweet.message);
            yield return base.mach_transition_on();
		}

		protected override System.Collections.IEnumerator mach_update()
		{
			var should_exit = false;

			while (!should_exit)
			{
				if (m_input_state.ACCEPT_BTN)
				{
                    if(m_has_video)
                    {
                        // The path is relative to a Tweets folder; for example, videoName "x"
                        // gives "Tweets/x".
                        string video_path = "Tweets/" + m_tweet.videoName;
                        play_sound(HandlerAction.HA_ACCEPT);

                        var flags = MoviePlaybackFlags.NONE;
                        // Release builds keep NONE, so only non-release builds let the player skip
                        // the movie.
                        if(!Policy.IsReleaseBuild())
                        {
                            flags = MoviePlaybackFlags.ALLOW_SKIP;
                        }
                        // The loop waits here until playback finishes, so the return value is set
                        // only after the movie.
                        yield return MoviePlayer.PlayMovieFrontEnd(video_path, flags);
                    }

                    // HA_ACCEPT when a video was played, HA_BACK for a text-only message.
                    SetReturnValue(new Career_BKMessageReturn((m_has_video)? HandlerAction.HA_ACCEPT : HandlerAction.HA_BACK));
                    should_exit = true;
				}

				// Yields one frame per pass, so the accept button is polled once each frame.
				yield return null;
			}
		}

        protected override System.Collections.IEnumerator mach_transition_off()
        {
            m_should_block_on_transtion_off = m_close_darkener;
            yield return base.mach_transition_off();
        }

		public override Career_BKMessageReturn GetExitValue()
		{
			return new Career_BKMessageReturn(HandlerAction.HA_EXIT);
		}
	}
}
