/*
 * Pit wall selector; PITARC_INSIDE and PITARC_OUTSIDE alias ENTRY (0) and EXIT (1).
 */
namespace NHostData
{
    public enum EPitWallType
    {
        ENTRY = 0,
        EXIT,
        PITARC_INSIDE = ENTRY,
        PITARC_OUTSIDE = EXIT,
    }
}
