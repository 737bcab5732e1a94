/*
 * Keeps the player's career character appearance in one singleton and saves it to the memory card
 * as two separate savables: the appearance values and a snapshot image. Appearance comes in
 * through SetCharacterState, which copies every index and blendshape array from a CharacterState
 * and marks the state valid. It goes out through GetCharacterState, which builds a new
 * CharacterState from the stored fields. GetSaveData and NotifyLoad copy the same fields to and
 * from a serializable block. The nested snapshot class keeps a sprite built from a texture and
 * stores it as base64 of the texture's raw pixel data.
 */
using DORNEMEX.CharacterManager;
using DORNEMEX.Types;
using DORNEMEX.Utility.MemCard;
using UnityEngine;

namespace DORNEMEX.GameState
{
    public class CareerCharacterState : Singleton<CareerCharacterState>, IMemCardSavable
    {
        /// <summary>
        /// Serialized form of the appearance; GetSaveData fills its fields and NotifyLoad reads
        /// them back one by one, so a field added here must be handled in both.
        /// </summary>
        [System.Serializable]
        private class CharacterStateMemcardBlock
        {
            public int gender;
            public int skinMatIdx;
            public int eyeMatIdx;
            public int eyelashMatIdx;
            public int eyebrowStyleIdx;
            public int eyebrowColorIdx;
            public int facialHairStyleIdx;
            public int facialHairColorIdx;
            public int hairStyleIdx;
            public int hairColorIdx;
            public int hatMatIdx;
            public int bodyMatIdx;
            public int teethMatIdx;
            public float[] blendshapeVals;
            public float[] hairBlendshapeVals;
            public float[] bodyBlendshapeVals;
            public bool isValid;
        }

        /// <summary>
        /// Registered as its own savable, so the image is saved and loaded apart from the
        /// appearance block and can succeed or fail on its own.
        /// </summary>
        private class CareerCharacterSnapshot : IMemCardSavable
        {
            [System.Serializable]
            private class CharacterSnapshotMemcardBlock
            {
                public string snapshot;
            }

            private Sprite m_snapshot_sprite;
            private const string EMPTY_STR = "";

            public CareerCharacterSnapshot()    {    }

            public Sprite GetSnapshot()
            {
                return m_snapshot_sprite;
            }
            /// <summary>
            /// Compresses the texture in place before the sprite is built, so the caller's texture
            /// is changed too.
            /// </summary>
            public void SetSnapshot(Texture2D t)
            {
                t.Compress(false); // This is needed to match the format to Create (Crashes if the formats are different)
                create_sprite(t);
            }

            /// <summary>
            /// Destroys any earlier sprite first so repeated calls don't leave old ones behind,
            /// then covers the whole texture with a centred pivot at 100 pixels per unit.
            /// </summary>
            private void create_sprite(Texture2D t)
            {
                if (m_snapshot_sprite != null)
                    Object.DestroyImmediate(m_snapshot_sprite);

                m_snapshot_sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), new Vector2(0.5f, 0.5f), 100.0f);
                m_snapshot_sprite.name = "CharacterSnapshotSprite";
            }

            /// <summary>
            /// Destroys the sprite, leaving the snapshot empty until SetSnapshot or a load with
            /// image data builds a new one.
            /// </summary>
            void IMemCardSavable.ResetSaveData()
            {
                if( m_snapshot_sprite != null )
                    Object.DestroyImmediate(m_snapshot_sprite);

                m_snapshot_sprite = null;
            }

            /// <summary>
            /// With no sprite or no texture the block holds the EMPTY_STR sentinel, which
            /// NotifyLoad reads as no image to rebuild.
            /// </summary>
            object IMemCardSavable.GetSaveData()
            {
                CharacterSnapshotMemcardBlock mb = new CharacterSnapshotMemcardBlock();

                string snapshot_base64 = EMPTY_STR;
                if (m_snapshot_sprite != null && m_snapshot_sprite.texture != null)
                {
                    // Get the raw data from the texture
                    byte[] b = m_snapshot_sprite.texture.GetRawTextureData();

                    // Convert the raw data from binary to base64 encoded string representation
                    snapshot_base64 = System.Convert.ToBase64String(b);
                }

                mb.snapshot = snapshot_base64;

                return mb;
            }

            /// <summary>
            /// Returns false only for null or a block of another type; a block holding EMPTY_STR
            /// returns true without touching the current sprite.
            /// </summary>
            bool IMemCardSavable.NotifyLoad(object data)
            {
                if (data == null) return false;

                CharacterSnapshotMemcardBlock mb = data as CharacterSnapshotMemcardBlock;
                if (mb == null) return false;

                // The bytes are raw pixels with no header, so the texture made by
                // CreateSnapshotTexture with LOAD must match the size and format of the texture
                // that was saved for the image to come back correctly.
                if (mb.snapshot != EMPTY_STR)
                {
                    // create blank texture
                    Texture2D t = CharacterSnapshotCamera.CreateSnapshotTexture(CharacterSnapshotCamera.TextureUsage.LOAD);

                    // DecodeBase64 our previous raw data
                    byte[] loaded_data = System.Convert.FromBase64String(mb.snapshot);

                    // Load the raw data into the texture
                    t.LoadRawTextureData(loaded_data);
                    // Apply uploads the loaded pixels to the GPU before the sprite is built from
                    // the texture.
                    t.Apply();

                    create_sprite(t);
                }

                return true;
            }
        }

        /// <summary>
        /// Defaults are set before registration; the appearance and the snapshot are registered as
        /// two savables under separate names, so each is stored and loaded independently.
        /// </summary>
        public CareerCharacterState()
        {
            reset_save_data();
            MemCardSystem.RegisterSavable("CareerCharacterState", 6, 0, this);

            m_snapshot = new CareerCharacterSnapshot();
            MemCardSystem.RegisterSavable("CareerCharacterSnapshot", 6, 1, m_snapshot);
        }

        /// <summary>
        /// Clears every field, then overwrites them with the default character through
        /// SetCharacterState, which also sets m_is_valid back to true; the arrays end up as the
        /// default character's, not null.
        /// </summary>
        private void reset_save_data()
        {
            m_gender = 0;

            m_skin_mat_idx = 0;
            m_eye_mat_idx = 0;
            m_eyelash_mat_idx = 0;
            m_eyebrow_style_idx = 0;
            m_eyebrow_color_idx = 0;
            m_facial_hair_style_idx = 0;
            m_facial_hair_color_idx = 0;
            m_hair_style_idx = 0;
            m_hair_color_idx = 0;
            m_hat_mat_idx = 0;

            m_body_mat_idx = 0;

            m_teeth_mat_idx = 0;

            m_blendshape_vals = null;
            m_hair_blendshape_vals = null;
            m_body_blendshape_vals = null;

            m_is_valid = false;

            SetCharacterState(CharacterState.GetDefaultCharacter());
        }

        /// <summary>
        /// Copies all appearance fields, including the hat blendshapes, but leaves m_is_valid
        /// alone; SetCharacterState sets it.
        /// </summary>
        private void set_character_state(CharacterState character_state)
        {
            m_gender = character_state.Gender;
            m_skin_mat_idx = character_state.SkinMatIdx;
            m_eye_mat_idx = character_state.EyeMatIdx;
            m_eyelash_mat_idx = character_state.EyelashMatIdx;
            m_eyebrow_style_idx = character_state.EyebrowStyleIdx;
            m_eyebrow_color_idx = character_state.EyebrowColorIdx;
            m_facial_hair_style_idx = character_state.FacialHairStyleIdx;
            m_facial_hair_color_idx = character_state.FacialHairColorIdx;
            m_hair_style_idx = character_state.HairStyleIdx;
            m_hair_color_idx = character_state.HairColorIdx;
            m_hat_mat_idx = character_state.HatMatIdx;
            m_body_mat_idx = character_state.BodyMatIdx;
            m_teeth_mat_idx = character_state.TeethMatIdx;
            m_blendshape_vals = character_state.BlendshapeVals;
            m_hair_blendshape_vals = character_state.HairBlendshapeVals;
            m_body_blendshape_vals = character_state.BodyBlendshapeVals;
            m_hat_blendshape_vals = character_state.HatBlendshapeVals;
        }

        public static void SetCharacterState(CharacterState character_state)
        {
			BaseSingleton<CareerCharacterState>.Instance.set_character_state(character_state);
			BaseSingleton<CareerCharacterState>.Instance.m_is_valid = true;
        }

        /// <summary>
        /// Both m_blendshape_vals and m_body_blendshape_vals must be non-null, since their lengths
        /// are passed to the CharacterState constructor before the initializer runs; the stored
        /// arrays are then assigned to the new object's properties.
        /// </summary>
        public static CharacterState GetCharacterState()
        {
            return new CharacterState(BaseSingleton<CareerCharacterState>.Instance.m_blendshape_vals.Length, BaseSingleton<CareerCharacterState>.Instance.m_body_blendshape_vals.Length)
            {
                Gender = BaseSingleton<CareerCharacterState>.Instance.m_gender,
                SkinMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_skin_mat_idx,
                EyeMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_eye_mat_idx,
                EyelashMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_eyelash_mat_idx,
                EyebrowStyleIdx = BaseSingleton<CareerCharacterState>.Instance.m_eyebrow_style_idx,
                EyebrowColorIdx = BaseSingleton<CareerCharacterState>.Instance.m_eyebrow_color_idx,
                FacialHairStyleIdx = BaseSingleton<CareerCharacterState>.Instance.m_facial_hair_style_idx,
                FacialHairColorIdx = BaseSingleton<CareerCharacterState>.Instance.m_facial_hair_color_idx,
                HairStyleIdx = BaseSingleton<CareerCharacterState>.Instance.m_hair_style_idx,
                HairColorIdx = BaseSingleton<CareerCharacterState>.Instance.m_hair_color_idx,
                HatMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_hat_mat_idx,
                BodyMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_body_mat_idx,
                TeethMatIdx = BaseSingleton<CareerCharacterState>.Instance.m_teeth_mat_idx,
                BlendshapeVals = BaseSingleton<CareerCharacterState>.Instance.m_blendshape_vals,
                HairBlendshapeVals = BaseSingleton<CareerCharacterState>.Instance.m_hair_blendshape_vals,
                BodyBlendshapeVals = BaseSingleton<CareerCharacterState>.Instance.m_body_blendshape_vals,
                HatBlendshapeVals = BaseSingleton<CareerCharacterState>.Instance.m_hat_blendshape_vals,
            };
        }

        public static void SetCharacterSnapshot(Texture2D snapshot)
        {
            m_instance.m_snapshot.SetSnapshot(snapshot);
        }

        public static Sprite GetCharacterSnapshot()
        {
            return m_instance.m_snapshot.GetSnapshot();
        }

		/// <summary>
		/// True after any SetCharacterState call, including the one inside reset_save_data; a load
		/// can set it false from the saved block.
		/// </summary>
		public static bool IsValid()
		{
			return BaseSingleton<CareerCharacterState>.Instance.m_is_valid;
		}

        public void ResetSaveData()
        {
            reset_save_data();
        }

        /// <summary>
        /// Returns false for null or any other type and leaves the current appearance unchanged;
        /// otherwise every field, m_is_valid included, is overwritten from the block.
        /// </summary>
        public bool NotifyLoad(object data)
        {
            if (data == null) return false;

            CharacterStateMemcardBlock mb = null;

            if (data is CharacterStateMemcardBlock)
            {
                mb = (CharacterStateMemcardBlock)data;
            }
            else
            {
                return false;
            }

            m_gender = mb.gender;

            m_skin_mat_idx= mb.skinMatIdx;
            m_eye_mat_idx= mb.eyeMatIdx;
            m_eyelash_mat_idx= mb.eyelashMatIdx;
            m_eyebrow_style_idx= mb.eyebrowStyleIdx;
            m_eyebrow_color_idx= mb.eyebrowColorIdx;
            m_facial_hair_style_idx= mb.facialHairStyleIdx;
            m_facial_hair_color_idx= mb.facialHairColorIdx;
            m_hair_style_idx= mb.hairStyleIdx;
            m_hair_color_idx= mb.hairColorIdx;
            m_hat_mat_idx = mb.hatMatIdx;
            
            m_body_mat_idx = mb.bodyMatIdx;

            m_teeth_mat_idx = mb.teethMatIdx;

            m_blendshape_vals= mb.blendshapeVals;
            m_hair_blendshape_vals= mb.hairBlendshapeVals;
            m_body_blendshape_vals= mb.bodyBlendshapeVals;
            m_hat_blendshape_vals = mb.hairBlendshapeVals;

            m_is_valid = mb.isValid;

            return true;
        }

        /// <summary>
        /// Builds a new block on each call; the arrays are assigned into it as references, not
        /// cloned.
        /// </summary>
        public object GetSaveData()
        {
            CharacterStateMemcardBlock mb = new CharacterStateMemcardBlock();

            mb.gender = m_gender;
            
            mb.skinMatIdx = m_skin_mat_idx;
            mb.eyeMatIdx = m_eye_mat_idx;
            mb.eyelashMatIdx = m_eyelash_mat_idx;
            mb.eyebrowStyleIdx = m_eyebrow_style_idx;
            mb.eyebrowColorIdx = m_eyebrow_color_idx;
            mb.facialHairStyleIdx = m_facial_hair_style_idx;
            mb.facialHairColorIdx = m_facial_hair_color_idx;
            mb.hairStyleIdx = m_hair_style_idx;
            mb.hatMatIdx = m_hat_mat_idx;
            mb.hairColorIdx = m_hair_color_idx;
            
            mb.bodyMatIdx = m_body_mat_idx;

            mb.teethMatIdx = m_teeth_mat_idx;

            mb.blendshapeVals = m_blendshape_vals;
            mb.hairBlendshapeVals = m_hair_blendshape_vals;
            mb.bodyBlendshapeVals = m_body_blendshape_vals;

            mb.isValid = m_is_valid;

            return mb;
        }

        const int MEMCARD_VERSION = 6;

        private int m_gender;

        private int m_skin_mat_idx;
        private int m_eye_mat_idx;
        private int m_eyelash_mat_idx;
        private int m_eyebrow_style_idx;
        private int m_eyebrow_color_idx;
        private int m_facial_hair_style_idx;
        private int m_facial_hair_color_idx;
        private int m_hair_style_idx;
        private int m_hair_color_idx;
        private int m_body_mat_idx;
        private int m_teeth_mat_idx;
        private int m_hat_mat_idx;

        private float[] m_blendshape_vals;
        private float[] m_hair_blendshape_vals;
        private float[] m_body_blendshape_vals;
        private float[] m_hat_blendshape_vals;

        private bool m_is_valid;

        private CareerCharacterSnapshot m_snapshot;
       
    }
}
