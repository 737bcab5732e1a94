/*
 * Inspector-filled holder of a car's decal sprite renderers: secondary sponsor rectangles, some as
 * left/right pairs, and number sprites. Each set is tagged with the car model and league it
 * belongs to, and the class has no methods of its own.
 */
using UnityEngine;

using DORNEMEX;

using DORNEMEX.GameState;

using DORNEMEX.CarManager;

using DORNEMEX.Types;
using DORNEMEX.Utility;


namespace DORNEMEX
{
	class DecalSet : MonoBehaviour
	{
		[SerializeField] public CarManager.CarModel							m_car_model;
		
		[SerializeField] public LeagueType 										m_league;
		
		[SerializeField] public SpriteRenderer									m_secondary_rect_1 = null;
		
		[SerializeField] public SpriteRenderer									m_secondary_rect_2 = null;
				
		[SerializeField] public SpriteRenderer									m_secondary_rect_3l = null;
		
		[SerializeField] public SpriteRenderer									m_secondary_rect_3r = null;
		
		[SerializeField] public SpriteRenderer									m_secondary_rect_4l = null;	
		
		[SerializeField] public SpriteRenderer									m_secondary_rect_4r = null;		

		[SerializeField] public SpriteRenderer [] 								m_number_sprites = null;
		
	}
}
