/*
 * Holds the string constants that name each row of the character creator: top-level entries,
 * category headers, their indented sub-rows and ten numbered buffer bars. Sub-row strings begin
 * with two spaces. Where a sub-row's display text repeats in another category, a LABEL constant
 * carries that text and a separate ID holds a unique full name, so every *_ID value differs from
 * every other.
 */
namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
    public class Common_CharacterCreatorConstants
    {
        public const string GENDER_ID = "Gender";
        public const string BODY_ID = "Body";

        public const string HAIR_CATEGORY_ID = "Hair";
        /// <summary>
        /// Here the indented text is the ID itself, and the two leading spaces are part of the
        /// value, so any comparison against it must include them.
        /// </summary>
        public const string HAIR_STYLE_ID = "  Style";
        public const string HAIR_COLOR_ID = "  Color";

        public const string HEAD_SHAPE_ID = "Head Shape";

        public const string FACIAL_HAIR_CATEGORY_ID = "Facial Hair";
        public const string FACIAL_HAIR_STYLE_LABEL = "  Style";
        /// <summary>
        /// FACIAL_HAIR_STYLE_LABEL has the same value as HAIR_STYLE_ID, so this distinct ID is what
        /// tells the two rows apart.
        /// </summary>
        public const string FACIAL_HAIR_STYLE_ID = "Facial Hair Style";
        public const string FACIAL_HAIR_COLOR_LABEL = "  Color";
        public const string FACIAL_HAIR_COLOR_ID = "Facial Hair Color";

        public const string EYE_BROW_CATEGORY_ID = "Eye Brow";
        public const string EYE_BROW_SHAPE_LABEL = "  Shape";
        public const string EYE_BROW_SHAPE_ID = "Eye Brow Shape";
        public const string EYE_BROW_COLOR_LABEL = "  Color";
        public const string EYE_BROW_COLOR_ID = "Eye Brow Color";

        public const string SKIN_TONE_ID = "Skin Tone";

        public const string NOSE_CATEGORY_ID = "Nose";
        public const string NOSE_TIP_ID = "  Tip";
        public const string NOSE_NOSTRIL_ID = "  Nostril";
        public const string NOSE_BRIDGE_ID = "  Bridge";
        public const string NOSE_LENGTH_LABEL = "  Length";
        /// <summary>
        /// NOSE_LENGTH_LABEL and CHIN_LENGTH_LABEL are both "  Length", while "Nose Length" and
        /// "Chin Length" keep their IDs apart.
        /// </summary>
        public const string NOSE_LENGTH_ID = "Nose Length";

        public const string CHIN_CATEGORY_ID = "Chin";
        public const string CHIN_WIDTH_ID = "  Width";
        public const string CHIN_LENGTH_LABEL = "  Length";
        public const string CHIN_LENGTH_ID = "Chin Length";

        public const string CHEEK_CATEGORY_ID = "Cheek";
        public const string CHEEK_FULLNESS_ID = "  Fullness";
        public const string CHEEK_BONES_ID = "  Bones";

        public const string MOUTH_CATEGORY_ID = "Mouth";
        public const string MOUTH_UPPER_LIP_ID = "  Upper Lip";
        public const string MOUTH_LOWER_LIP_ID = "  Lower Lip";

        public const string EYE_COLOR_ID = "Eye Color";

        public const string BROW_CATEGORY_ID = "Brow";
        public const string BROW_HEIGHT_ID = "  Height";
        public const string BROW_RIDGE_ID = "  Ridge";

        /// <summary>
        /// Ten buffer bar IDs, numbered 1 through 10, each a distinct string.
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
