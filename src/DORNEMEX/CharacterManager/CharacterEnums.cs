/*
 * Declares the character manager's enums: gender, asset prefixes, material categories, face and
 * body blend shapes, character types and modes, model parts and material slots. Several end in a
 * LENGTH or MAX member whose value equals the count of the members before it.
 */
using System;

namespace DORNEMEX.CharacterManager
{
    /// <summary>
    /// M is 0 and F is 1; Length is 2, the count of the two members before it.
    /// </summary>
    [Flags]
    public enum Gender
    {
        M,
        F,
        Length,
    }

    public enum AssetPrefixes
    {
        A,
        L,
        M,
        N,
        S

    }

    /// <summary>
    /// Values run 0 to 10 in declaration order, so MAX is 11, the number of categories; DriverFace
    /// and DriverEyebrow get slots of their own, apart from Face and Eyebrow.
    /// </summary>
    [Flags]
    public enum MatCategories
    {
        Face,
        Eyebrow,
        FacialHair,
        Eyelash,
        Eye,
        Hair,
        Body,
        Teeth,
        Hat,
        DriverFace,
        DriverEyebrow,
        MAX,
    }

    /// <summary>
    /// Each member pins an explicit slot from 0 to 27, and the members are listed by feature rather
    /// than by number; LENGTH is 28. The name with the lower slot changes by feature: nose tip
    /// upper is 0 and lower is 1, while nose bridge lower is 4 and upper is 5. Take a slot from its
    /// name, never from its place in the list.
    /// </summary>
    public enum BlendShapeType
    {
        BST_BROW_RIDGE_LOWER = 18,
        BST_BROW_RIDGE_UPPER = 19,
        BST_BROW_HEIGHT_LOWER = 17,
        BST_BROW_HEIGHT_UPPER = 16,
        BST_NOSE_TIP_LOWER = 1,
        BST_NOSE_TIP_UPPER = 0,
        BST_NOSE_BRIDGE_LOWER = 4,
        BST_NOSE_BRIDGE_UPPER = 5,
        BST_NOSE_NOSTRIL_LOWER = 2,
        BST_NOSE_NOSTRIL_UPPER = 3,
        BST_NOSE_LENGTH_LOWER = 6,
        BST_NOSE_LENGTH_UPPER = 7,
        BST_CHEEK_BONES_LOWER = 11,
        BST_CHEEK_BONES_UPPER = 10,
        BST_CHEEK_FULLNESS_LOWER = 8,
        BST_CHEEK_FULLNESS_UPPER = 9,
        BST_MOUTH_UPPER_LIP_LOWER = 12,
        BST_MOUTH_UPPER_LIP_UPPER = 13,
        BST_MOUTH_LOWER_LIP_LOWER = 14,
        BST_MOUTH_LOWER_LIP_UPPER = 15,
        BST_CHIN_WIDTH_LOWER = 20,
        BST_CHIN_WIDTH_UPPER = 21,
        BST_CHIN_LENGTH_LOWER = 22,
        BST_CHIN_LENGTH_UPPER = 23,
        BST_HEAD_SHAPE_1 = 24,
        BST_HEAD_SHAPE_2 = 25,
        BST_HEAD_SHAPE_3 = 26,
        BST_HEAD_SHAPE_4 = 27,
        LENGTH = 28
    }
    
    /// <summary>
    /// For eyebrows, hair and facial hair, style comes before color, at 2–3, 4–5 and 6–7.
    /// </summary>
    public enum MatMainAndSubCategory
    {
        MSC_SKIN,
        MSC_EYES,
        MSC_EYEBROW_STYLE,
        MSC_EYEBROW_COLOR,
        MSC_HAIR_STYLE,
        MSC_HAIR_COLOR,
        MSC_FACIAL_HAIR_STYLE,
        MSC_FACIAL_HAIR_COLOR
    }

    /// <summary>
    /// LENGTH is 2, the number of body shapes.
    /// </summary>
    public enum BlendShapeBodyType
    {
        BSBT_BODY_SHAPE_HEAVY,
        BSBT_BODY_SHAPE_LIGHT,
        LENGTH
    }

    public enum CharacterType
    {
        CT_ANIM,
        CT_MOCAP,
        CT_EDITOR,
        CT_VICTORY
    }

    public enum CharacterManagerMode
    {
        CMM_CAREER_CHARACTER,
        CMM_DRIVER,
    }

    /// <summary>
    /// Internal, so it can be used only inside this assembly.
    /// </summary>
    internal enum ModelCategories
    {
        Bust,
        Head,
        Eye,
        Hair,
        Hat,
        Body,
        Teeth,
    }

    /// <summary>
    /// Internal; LENGTH is 9, one past CMI_HAT, which is the count of material slots.
    /// </summary>
    internal enum CharacterMaterialIndex
    {
        CMI_SKIN,
        CMI_EYES,
        CMI_EYEBROWS,
        CMI_HAIR,
        CMI_FACIAL_HAIR,
        CMI_BODY,
        CMI_TEETH,
        CMI_EYELASHES,
        CMI_HAT,
        LENGTH
    }
}
