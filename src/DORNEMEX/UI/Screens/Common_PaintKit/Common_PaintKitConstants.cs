/*
 * Holds the string ids for the paint kit's editable car options. The handler passes PINSTRIPE_ID
 * to the screen's GetPayloadById request to read the pinstripe selection, so each value must match
 * the key the screen uses for that option.
 */
namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	public class Common_PaintKitConstants
	{
		public const string CAR_NUMBER_ID = "Number";
		public const string CAR_NUMBER_COLOR_ID = "Number Fill";
		public const string DECAL_1_ID = "Hood";
		public const string DECAL_2_ID = "Decklid";
		public const string DECAL_3_ID = "Rear TV";
		public const string DECAL_4_ID = "Rear Wheel";
		public const string DECAL_5_ID = "Rear Quarter";
		/// <summary>
		/// The handler reads this option's payload to decide whether the pinstripe colour rows are
		/// shown; a payload of -1 hides them.
		/// </summary>
		public const string PINSTRIPE_ID = "Paint Scheme";
		/// <summary>
		/// Each of the three stripes has a start and an end colour id, six ids in all.
		/// </summary>
		public const string PINSTRIPE_1_START_COLOR_ID = "Stripe 1 Start";
		public const string PINSTRIPE_1_END_COLOR_ID	= "Stripe 1 End";
		public const string PINSTRIPE_2_START_COLOR_ID	= "Stripe 2 Start";
		public const string PINSTRIPE_2_END_COLOR_ID	= "Stripe 2 End";
		public const string PINSTRIPE_3_START_COLOR_ID	= "Stripe 3 Start";
		public const string PINSTRIPE_3_END_COLOR_ID	= "Stripe 3 End";
		public const string BASE_COLOR_ID	= "Base Paint";
		public const string RIM_COLOR_ID	= "Rim Style";

		/// <summary>
		/// Ten ids that differ only in their trailing number.
		/// </summary>
		public const string BUFFER1_ID = "Buffer Bar 1";
		public const string BUFFER2_ID = "Buffer Bar 2";
		public const string BUFFER3_ID = "Buffer Bar 3";
		public const string BUFFER4_ID = "Buffer Bar 4";
		public const string BUFFER5_ID = "Buffer Bar 5";
		public const string BUFFER6_ID = "Buffer Bar 6";
		public const string BUFFER7_ID = "Buffer Bar 7";
		public const string BUFFER8_ID = "Buffer Bar 8";
		public const string BUFFER9_ID = "Buffer Bar 9";
		public const string BUFFER10_ID = "Buffer Bar 10";
	}
}
