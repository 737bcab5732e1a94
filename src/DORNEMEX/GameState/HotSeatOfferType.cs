/*
 * Two kinds of hot seat notice: an offer at 0 and a result at 1.
 */
using DORNEMEX;

namespace DORNEMEX.GameState
{
    public enum HotSeatOfferType
    {
        HST_OFFER = 0,
        HST_RESULT
    }
}
