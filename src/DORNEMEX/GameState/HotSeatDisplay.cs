/*
 * Copies the fields of a hot seat offer that the UI shows into plain fields, wrapping the team in
 * a TeamDisplay.
 */
using UnityEngine;


using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
    public class HotSeatDisplay
    {
        public HotSeatId    id                  = null;
        public int          finishPosRequired   = 0;
        public int          payout              = 0;
        public int          carNumber           = 0;
        public Sprite       carNumberImg        = null;
        public ICarAppearance carToDrive        = null;
        public TeamDisplay  team                = null;
        
        public HotSeatDisplay( )
        {
        }
        
        /// <summary>
        /// Reads the car number and its image from the persona being replaced; carToDrive is not
        /// set by this constructor and stays null.
        /// </summary>
        public HotSeatDisplay( IHotSeat hot_seat )
        {
            carNumber           = hot_seat.personaToReplace.carNumber;
            carNumberImg        = PersonaAssetWarehouse.GetCarNumberImage(hot_seat.personaToReplace);
            finishPosRequired   = hot_seat.finishPosRequired;
            id                   = hot_seat.id;
            payout              = hot_seat.payout;
            team                = new TeamDisplay( hot_seat.team );
        }
    }
}
