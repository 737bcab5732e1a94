/*
 * Holds a rival driver's identity, images and anger score, with fixed bounds for that score.
 */
using UnityEngine;
using System;

using DORNEMEX.Types;

namespace DORNEMEX.GameState
{
	public class RivalDisplay {
	    public PersonaId    personaId       = null;
        public Sprite       headShot        = null;
        public int          carNumber       = 0;
        public Sprite       carNumberImg    = null;
        public String       driverName      = null;
        public int          angerScore      = 0;

        /// <summary>
        /// Anger runs from 0 to 5, and madThreshold equals the maximum.
        /// </summary>
        public int maxAnger          { get { return 5; } }
        public int minAngerScore     { get { return 0; } }
        public int madThreshold      { get { return 5; } }
	}
}
