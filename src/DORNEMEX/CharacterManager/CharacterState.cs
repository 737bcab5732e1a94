/*
 * Data record of a character's look: material and style indices plus four arrays of blendshape
 * weights. CharacterManager applies these to the head, hair, hat and body meshes. The copy
 * constructor duplicates every array, so an edited copy never changes its source.
 */
namespace DORNEMEX.CharacterManager
{
	public class CharacterState
	{
	
		public CharacterState( int num_blendshapes, int num_body_blendshapes )
		{
			BlendshapeVals		  = new float[ num_blendshapes ];
			// Hair and hat always get 4 weights, whatever arguments are passed.
			HairBlendshapeVals	  = new float[ get_head_blendshape_length() ];
			BodyBlendshapeVals	  = new float[ num_body_blendshapes ];
			HatBlendshapeVals	  = new float[ get_head_blendshape_length() ];			
		}
		
		/// <summary>
		/// Allocates new arrays and copies them element by element. cs must have all four arrays
		/// set.
		/// </summary>
		public CharacterState( CharacterState cs )
		{
			Gender  				= cs.Gender;			
			SkinMatIdx 				= cs.SkinMatIdx;
			EyeMatIdx 				= cs.EyeMatIdx;
			EyelashMatIdx 			= cs.EyelashMatIdx;
			EyebrowStyleIdx			= cs.EyebrowStyleIdx;
			EyebrowColorIdx			= cs.EyebrowColorIdx;
			FacialHairStyleIdx		= cs.FacialHairStyleIdx;
			FacialHairColorIdx		= cs.FacialHairColorIdx;
			HairStyleIdx 			= cs.HairStyleIdx;
			HairColorIdx 			= cs.HairColorIdx;
			HatMatIdx 				= cs.HatMatIdx;
			BodyMatIdx 				= cs.BodyMatIdx;
			TeethMatIdx 			= cs.TeethMatIdx;
			HeadIsForward			= cs.HeadIsForward;
			
			BlendshapeVals 			= new float[ cs.BlendshapeVals.Length ];
			for( int i = 0; i < cs.BlendshapeVals.Length; ++i ) BlendshapeVals[ i ] = cs.BlendshapeVals[ i ];
			
			HairBlendshapeVals 		= new float[ cs.HairBlendshapeVals.Length ];
			for( int i = 0; i < cs.HairBlendshapeVals.Length; ++i ) HairBlendshapeVals[ i ] = cs.HairBlendshapeVals[ i ];
			
			BodyBlendshapeVals 		= new float[ cs.BodyBlendshapeVals.Length ];
			for( int i = 0; i < cs.BodyBlendshapeVals.Length; ++i ) BodyBlendshapeVals[ i ] = cs.BodyBlendshapeVals[ i ];
					
			HatBlendshapeVals 		= new float[ cs.HatBlendshapeVals.Length ];
			for( int i = 0; i < cs.HatBlendshapeVals.Length; ++i ) HatBlendshapeVals[ i ] = cs.HatBlendshapeVals[ i ];			
			
		}
		
		public bool IsFemale()
		{
			return Gender == 1;
		}
		

		//wrappers for data that should only be accessed by character state
		private static int get_head_blendshape_length() { return 4; }
	
		//this is used in edit to create a character that can then be modified
		public static CharacterState GetDefaultCharacter()
		{
			// Same 28 head and 2 body slots as preset drivers, with gender 0 and every index left
			// at 0.
			CharacterState character = new CharacterState( 28, 2 );
			character.Gender				= 0;
				
			return character;
		}
		
		public int 		Gender 			= 0; //male
		
		public int		SkinMatIdx		= 0;
		public int		EyeMatIdx		= 0;
		public int		EyelashMatIdx	= 0;
		public int 		EyebrowStyleIdx = 0;
		public int 		EyebrowColorIdx = 0;
		
		public int		FacialHairStyleIdx = 0;
		public int		FacialHairColorIdx = 0;		
		
		public int		HairStyleIdx 	= 0;
		public int		HairColorIdx	= 0;
		public int		HatMatIdx		= 0;
		public int		BodyMatIdx		= 0;
		public int		TeethMatIdx		= 0;
		
		/// <summary>
		/// Array lengths are fixed at construction and must cover the blendshape counts of the
		/// meshes they are applied to.
		/// </summary>
		public float[]	BlendshapeVals;
		public float[] 	HairBlendshapeVals;
		public float[]	HatBlendshapeVals;
		public float[]	BodyBlendshapeVals;
		public bool		HeadIsForward	= true;
	}
}
