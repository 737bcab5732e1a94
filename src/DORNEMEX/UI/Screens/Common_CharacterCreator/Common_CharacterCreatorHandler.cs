/*
 * Runs the character creator screen. While a loading screen is shown, it changes the scene
 * lighting, stops the backstage movie and waits for the character manager. It then builds one
 * CharacterState and one edit character per gender and fills the option list from the current
 * state. The update loop handles one input per frame. Left or right changes the selected option,
 * and show_appropriate_options writes that entry's payload into the current state and redraws the
 * character. m_current_character_state_idx picks which gender's state and edit character every
 * helper works on. Leaving the screen undoes the lighting, movie and car light changes and
 * destroys the edit characters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Utility.MemCard;
using DORNEMEX.CharacterManager;
using DORNEMEX.UI.UIWorld;
using SwitchValueSetter = DORNEMEX.UI.Screens.Common_CharacterCreator.Common_CharacterCreator.SwitchValueSetter;
using SliderValueSetter = DORNEMEX.UI.Screens.Common_CharacterCreator.Common_CharacterCreator.SliderValueSetter;

namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
    /// <summary>
    /// Screen handler that keeps two parallel per-gender arrays, states and edit characters, and
    /// routes every option change through the state at the current index.
    /// </summary>
    public class Common_CharacterCreatorHandler : AMachScreenHandler<Common_CharacterCreatorReturn>
    {
        /// <summary>
        /// Edited states, one per Gender value. The index equals the state's Gender, because
        /// init_character_states sets Gender = i and puts a saved state at its own gender's slot.
        /// </summary>
        private CharacterState[] m_character_states;
        /// <summary>
        /// Edit characters built from m_character_states at the same index, so both arrays always
        /// have length Gender.Length.
        /// </summary>
        private ICharacterEditInstance[] m_character_edit_instances;
        /// <summary>
        /// Shared index into both arrays. It stays 0 unless a saved character sets it to that
        /// character's gender, or the Gender entry's payload changes it.
        /// </summary>
        private int m_current_character_state_idx;

	/// <summary>
	/// The screen is named by the type name of Common_CharacterCreator, built as a string by
	/// concatenating it with an empty string.
	/// </summary>
	public Common_CharacterCreatorHandler() : base("" + typeof(Common_CharacterCreator), HandlerAction.HA_PRESENT)
	{
	    
        }

	/// <summary>
	/// Setup coroutine that the loading screen handler iterates. The order matters: the character
	/// manager must be set up and ready before any edit character is created, the states must exist
	/// before the edit characters are built from them, and the list values must be written before
	/// MarkListSavepoint so the savepoint holds the starting values.
	/// </summary>
	private IEnumerator get_screen_ready() 
        {
            // turn off car lights
            UICar.Instance.TurnOffCarLights();
            UIW_UIWorld.ForceHideProfileBar();
            // set ambient lighting
            RenderSettings.ambientMode = AmbientMode.Trilight;
            // Entry lighting. mach_transition_off keeps the same equator colour but sets a
            // different sky colour and ground colour.
            RenderSettings.ambientLight = new Color(0.173f, 64f/255f, 94f/255f);
            RenderSettings.ambientEquatorColor = new Color(0.227451f, 0.3019608f, 0.3686275f);
            RenderSettings.ambientGroundColor = new Color(0.1647059f, 0.1529412f, 0.15f);
            // stop the backstage movie
            UIMovieController ui_movie = UI.Attach.UI_Attach.Instance.GetVideoCanvasObject() as UIMovieController;
            // The `as` cast yields null when the video canvas object is not a UIMovieController;
            // in that case the movie is neither stopped nor hidden.
            if (ui_movie != null)
            {
                // Waits for the StopMovie coroutine to finish before deactivating the object, so
                // the stop runs while the object is still active.
                yield return ui_movie.StopMovie();
                // hide it
                ui_movie.gameObject.SetActive(false);
            }

	    // setup the character manager for editing
            yield return CharacterManager.CharacterManager.SetupForEdit();
	    // Polls once per frame until the character manager reports its assets are ready;
	    // CreateEditCharacter is only called after this.
	    yield return wait_for_character_edit_load();
            
            // init the character states, one per gender
            init_character_states();

            // init and show the new character
	    init_character_edit_instances();
            
            // place the boy and girl
            place_characters();
            
            // show any list options
            initialize_list_options();

            // mark the savepoint for list options
            m_screen.DoImmediateAction("MarkListSavepoint");

            // show appropriate options for this character
            yield return show_appropriate_options();
        }

	// control flow flow for this screen
	protected override IEnumerator mach_transition_on()
        {
            // Calling get_screen_ready() here only creates the enumerator. Its body runs as the
            // loading screen handler iterates it, under the "LOADING ASSETS" screen.
            Common_LoadinorriLio.Common_LoadinorriLioHandler loading_assets_handler = new Common_LoadinorriLio.Common_LoadinorriLioHandler(get_screen_ready(), "LOADING ASSETS . . .");
            // The base transition starts only after DoScreen returns.
            yield return MachUIWindowManager.DoScreen(loading_assets_handler);
            yield return base.mach_transition_on();
	}

	/// <summary>
	/// Undoes what get_screen_ready changed, in roughly reverse order: movie, lighting and profile
	/// bar, car lights, then edit characters.
	/// </summary>
	protected override IEnumerator mach_transition_off()
	{
	    // show and restart the backstage movie
	    UIMovieController ui_movie = UI.Attach.UI_Attach.Instance.GetVideoCanvasObject() as UIMovieController;
	    if (ui_movie != null)
	    {
		ui_movie.gameObject.SetActive(true);
		ui_movie.PlayMovie();
	    }

	    // Lighting, profile bar and car lights are restored only after the base transition-off
	    // finishes; the movie is restarted before it.
	    yield return base.mach_transition_off();

	    // restore ambient lighting
	    RenderSettings.ambientMode = AmbientMode.Trilight;
	    // Leaving-screen values. The sky and ground colours differ from the ones set on entry;
	    // only the equator colour is shared.
	    RenderSettings.ambientLight = new Color(0.051f, 0.07843138f, 0.1137255f);
	    RenderSettings.ambientEquatorColor = new Color(0.227451f, 0.3019608f, 0.3686275f);
	    RenderSettings.ambientGroundColor = new Color(0.397f, 0.397f, 0.397f);
	    UIW_UIWorld.ShowProfileBar();
	    // turn car lights back on
	    UICar.Instance.TurnOnCarLights();

	    // destroy the edit characters
	    if (m_character_edit_instances != null)
	    {
		// Both the array and each entry are null-checked, so this loop also runs when the
		// instances were never created.
		for (int i = 0; i < m_character_edit_instances.Length; i++)
		{
		    if (m_character_edit_instances[i] != null)
		    {
			// DestroyImmediate with allowDestroyinorriLio set to true, so the object goes at once
			// rather than at the end of the frame.
			Object.DestroyImmediate(m_character_edit_instances[i].GetGameObject(), true);
		    }
		}
	    }
	}

	// control flow for this screen
	protected override IEnumerator mach_update()
	{
	    // Set to true only through exit_screen, which always returns true; a popup answered with
	    // its second button leaves this false and the screen open.
	    bool should_exit = false;
            
            while (!should_exit)
	    {
		// Accept path. With no changes it exits at once with HA_ACCEPT. With changes, only "Yes"
		// in the popup saves and exits; "No" keeps editing.
		if (m_input_state.ACCEPT_BTN)
                {
                    // if we changed something ask to see if they want to save
                    if (m_screen.GetValue<bool>("HaveMadeChanges"))
                    {
                        Popups.MachPopup.MachPopupHandler popupHandler =
                            new Popups.MachPopup.MachPopupHandler(HandlerAction.HA_ACCEPT,
                                                                  "SAVE CHARACTER",
                                                                  "Do you want to save this character?",
                                                                  "Yes",
                                                                  "No",
                                                                  true);
                        yield return MachUIWindowManager.DoScreen(popupHandler);
                        // The save order is: store the state in the career state, save the
                        // character assets, take the snapshot (which stores itself in the career
                        // state), then write the memory card. The disk save then holds both the
                        // state and the snapshot.
                        if (popupHandler.GetReturnValue().accept)
                        {
                            GameState.CareerCharacterState.SetCharacterState(get_character_state());
                            // Force bone weights to be calculated for any hair that requires it.
                            CharacterManager.CharacterManager.SaveCharacterAssets(get_character_state());

                            yield return take_snapshot();

                            // save to disk
                            yield return MemCardSystem.Save();

                            // The award is only reported after the memory card save has finished.
                            AwardManager.NotifyAwardCompleted(AwardType.CREATE_CHARACTER);

                            // HA_CONFIRM marks an exit after a popup, as opposed to HA_ACCEPT or
                            // HA_BACK when nothing changed.
                            should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.EXIT,
                                                      HandlerAction.HA_CONFIRM);
                        }
                    }
                    else // just exit
                    {
                        should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.EXIT, HandlerAction.HA_ACCEPT);
                    }
		}
		else if (m_input_state.CANCEL_BTN)
                {
                    // if we changed something ask to see if they want to save
                    if (m_screen.GetValue<bool>("HaveMadeChanges"))
                    {
                        // Cancel path with changes: asks before throwing the edits away.
                        Popups.MachPopup.MachPopupHandler popupHandler =
                            new Popups.MachPopup.MachPopupHandler(HandlerAction.HA_BACK,
                                                                  "Discard Changes",
                                                                  "Are you sure you would like to discard your changes?",
                                                                  "Discard",
                                                                  "Cancel",
                                                                  true);
                        yield return MachUIWindowManager.DoScreen(popupHandler);
                        // Choosing "Cancel" in the popup leaves should_exit false, so editing goes
                        // on.
                        if (popupHandler.GetReturnValue().accept)
                        {
                            // Bones must be recalculated even if we're just exiting without saving. Otherwise the character
                            // may hold onto the caps that were recalculated during their previous editing session.
                            CharacterManager.CharacterManager.SaveCharacterAssets(get_character_state());

                            should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.EXIT,
                                                      HandlerAction.HA_CONFIRM);
                        }
                    }
                    else
                    {
                        // With no changes, cancel exits directly with HA_BACK and no popup.
                        should_exit = exit_screen(Common_CharacterCreatorReturn.ReturnValue.EXIT, HandlerAction.HA_BACK);    
                    }
                }
                else if(m_input_state.UP)
                {
                    // Up and down only move the selection. No value changes, so
                    // show_appropriate_options is not called.
                    yield return m_screen.DoAction("SelectUp");
                }
                else if(m_input_state.DOWN)
                {
                    yield return m_screen.DoAction("SelectDown");
                }
                else if(m_input_state.RIGHT)
                {
                    // After a right or left step the selected entry's new payload is applied to
                    // the state and the character is redrawn.
                    yield return m_screen.DoAction("SelectRight");
                    yield return show_appropriate_options();
                }
                else if(m_input_state.LEFT)
                {
                    yield return m_screen.DoAction("SelectLeft");
                    yield return show_appropriate_options();
                }

		// Runs on every pass, including passes where no button was handled.
		ClearInput();

		// Waits one frame between input checks.
		yield return null;
	    }
	}

        /// <summary>
        /// Reads the payload of the list entry whose id is the given string. For example,
        /// get_value("Body") returns the Body switch's current int.
        /// </summary>
        private int get_value(string slider)
        {
            return m_screen.GetValue<string, int>("GetPayloadById", slider);
        }

        /// <summary>
        /// Pushes every value of the current state into the list widgets. Switch entries get a
        /// signed blendshape amount; slider entries get a maximum (the option count for the gender)
        /// and the current index. It runs at setup and after each gender change, so the widgets
        /// follow whichever gender is current.
        /// </summary>
        private void initialize_list_options()
        {
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("Gender", get_character_state().Gender));
	    // The signed body amount is cast to int, which truncates toward zero. For example, a lower
	    // value of 37.6 gives -37.6, shown as -37.
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("Body", (int)get_selected_blendshape_amount(BlendShapeBodyType.BSBT_BODY_SHAPE_LIGHT, BlendShapeBodyType.BSBT_BODY_SHAPE_HEAVY)));
            // The hair style slider is set before set_number_of_hair_colors, because the colour
            // count depends on HairStyleIdx.
            m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("  Style", CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_HAIR_STYLE), get_character_state().HairStyleIdx));
        
            // Set the hairstyle and color
            set_number_of_hair_colors();

	    // The maximum is 5: position 0 for no head shape, plus positions 1 to 4 for the four head
	    // shape blendshapes.
	    m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Head Shape", get_headshape_count(), get_selected_head_shape()));

        // Facial hair entries are shown only when this gender has at least one facial hair style.
        // Otherwise they are hidden and their colour slider is left unset.
        if (CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE) > 0)
        {
            m_screen.DoImmediateAction("ShowFacialHair");
            m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Facial Hair Style", CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE), get_character_state().FacialHairStyleIdx));

            set_number_of_facial_hair_colors();
        }
        else
        {
           m_screen.DoImmediateAction("HideFacialHair");
        }

        m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Eye Brow Shape", CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_EYEBROW_STYLE), get_character_state().EyebrowStyleIdx));
        set_number_of_eyebrow_colors(); 
        
        m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Skin Tone", CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_SKIN), get_character_state().SkinMatIdx));

	    // Each lower/upper blendshape pair is shown as one signed switch. A negative value means
	    // the lower shape is active, and a positive value means the upper one is.
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Tip",      (int)get_selected_blendshape_amount(BlendShapeType.BST_NOSE_TIP_LOWER, BlendShapeType.BST_NOSE_TIP_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Nostril",   (int)get_selected_blendshape_amount(BlendShapeType.BST_NOSE_NOSTRIL_LOWER, BlendShapeType.BST_NOSE_NOSTRIL_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Bridge",   (int)get_selected_blendshape_amount(BlendShapeType.BST_NOSE_BRIDGE_LOWER, BlendShapeType.BST_NOSE_BRIDGE_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("Nose Length",       (int)get_selected_blendshape_amount(BlendShapeType.BST_NOSE_LENGTH_LOWER, BlendShapeType.BST_NOSE_LENGTH_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Width",      (int)get_selected_blendshape_amount(BlendShapeType.BST_CHIN_WIDTH_LOWER, BlendShapeType.BST_CHIN_WIDTH_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("Chin Length",       (int)get_selected_blendshape_amount(BlendShapeType.BST_CHIN_LENGTH_LOWER, BlendShapeType.BST_CHIN_LENGTH_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Fullness", (int)get_selected_blendshape_amount(BlendShapeType.BST_CHEEK_FULLNESS_LOWER, BlendShapeType.BST_CHEEK_FULLNESS_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Bones",    (int)get_selected_blendshape_amount(BlendShapeType.BST_CHEEK_BONES_LOWER, BlendShapeType.BST_CHEEK_BONES_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Upper Lip",    (int)get_selected_blendshape_amount(BlendShapeType.BST_MOUTH_UPPER_LIP_LOWER, BlendShapeType.BST_MOUTH_UPPER_LIP_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Lower Lip",    (int)get_selected_blendshape_amount(BlendShapeType.BST_MOUTH_LOWER_LIP_LOWER, BlendShapeType.BST_MOUTH_LOWER_LIP_UPPER)));
        // Eye colour is a material index slider, like skin tone, not a blendshape pair.
        m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Eye Color", CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_EYES), get_character_state().EyeMatIdx));

	    // Brow height and ridge are set last, after eye colour, but use the same signed pair
	    // mapping as the nose, chin, cheek and mouth entries.
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Height", (int)get_selected_blendshape_amount(BlendShapeType.BST_BROW_HEIGHT_LOWER, BlendShapeType.BST_BROW_HEIGHT_UPPER)));
	    m_screen.DoImmediateAction<SwitchValueSetter>("SetValue", new SwitchValueSetter("  Ridge",     (int)get_selected_blendshape_amount(BlendShapeType.BST_BROW_RIDGE_LOWER, BlendShapeType.BST_BROW_RIDGE_UPPER)));
	}

        /// <summary>
        /// The colour count is asked for per hair style. For example, if the new style has 3
        /// colours and HairColorIdx is 5, the index becomes 0 and the slider shows max 3, value 0.
        /// </summary>
        private void set_number_of_hair_colors()
        {
            int num_colors = CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_HAIR_COLOR, get_character_state().HairStyleIdx);
            // Color must be reset if new style doesn't have number of colors that current color IDX is > than
            if (get_character_state().HairColorIdx >= num_colors)
            {
                get_character_state().HairColorIdx = 0;
            }
            // The slider is written after the clamp, so it never shows an index the style lacks.
            m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("  Color", num_colors, get_character_state().HairColorIdx));

        }

        /// <summary>
        /// Same clamp-then-show steps for facial hair colour. It is only called while facial hair
        /// styles exist for the gender.
        /// </summary>
        private void set_number_of_facial_hair_colors()
        {
            int num_colors = CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_FACIAL_HAIR_COLOR, get_character_state().FacialHairStyleIdx);
            // Color must be reset if new style doesn't have number of colors that current color IDX is > than
            if (get_character_state().FacialHairColorIdx >= num_colors)
            {
                get_character_state().FacialHairColorIdx = 0;
            }
            m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Facial Hair Color", num_colors, get_character_state().FacialHairColorIdx));

        }

        /// <summary>
        /// Same clamp-then-show steps for eyebrow colour, keyed on EyebrowStyleIdx.
        /// </summary>
        private void set_number_of_eyebrow_colors()
        {
            int num_colors = CharacterManager.CharacterManager.GetOptionCount((Gender)get_character_state().Gender, MatMainAndSubCategory.MSC_EYEBROW_COLOR, get_character_state().EyebrowStyleIdx);
            // Color must be reset if new style doesn't have the number of colors the current color IDX is > than
            if (get_character_state().EyebrowColorIdx >= num_colors)
            {
                get_character_state().EyebrowColorIdx = 0;
            }
            m_screen.DoImmediateAction<SliderValueSetter>("SetSliderMaxAndValue", new SliderValueSetter("Eye Brow Color", num_colors, get_character_state().EyebrowColorIdx));
        }

	/// <summary>
	/// Applies the payload of the currently selected entry to the current state. Ids must match the
	/// list ids exactly, leading spaces included; "  Style" and "  Color" belong to hair. An id
	/// that matches no case changes nothing, but the character is still redrawn. There is no yield
	/// before the end, so the whole body runs in a single step.
	/// </summary>
	private IEnumerator show_appropriate_options()
	{
	    string curSelection = m_screen.GetValue<string>("CurrentSelection");
            
        switch(curSelection)
	    {
            case "Gender":
                // The old gender's character is hidden before the index changes, and the new one
                // is shown after. Only the current character stays visible.
                get_character_edit_instance().Hide();
                // The payload of the Gender entry is used directly as an index into both
                // per-gender arrays, so it must stay below Gender.Length.
                m_current_character_state_idx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                get_character_edit_instance().Show();
                // Refills every widget from the new gender's state. This can also reset that
                // state's colour indices through the set_number_of_*_colors calls.
                initialize_list_options();
                break;
            case "Body":
                // Body uses the body blendshape array instead of the face array, with the same
                // signed pair rule.
                update_body_double_blend_shape(get_value(curSelection), BlendShapeBodyType.BSBT_BODY_SHAPE_LIGHT, BlendShapeBodyType.BSBT_BODY_SHAPE_HEAVY);
		break;
	    case "  Style":
                // Switch color options to the new styles options
                get_character_state().HairStyleIdx = get_value("  Style");
                // A new style can have fewer colours, so the colour index is clamped and the
                // colour slider resized right away.
                set_number_of_hair_colors();
                break;
            case "  Color":
                get_character_state().HairColorIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                break;
            case "Head Shape":
	        // The int payload becomes a float here; set_head_shape compares it exactly with 1 to
	        // 4, and any other value, such as 0, clears all shapes.
	        set_head_shape(m_screen.GetValue<string, int>("GetPayloadById", curSelection));
                break;
            case "Facial Hair Style":
                get_character_state().FacialHairStyleIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                // The facial hair colour count is refreshed for the new facial hair style.
                set_number_of_facial_hair_colors();
                break;
            case "Facial Hair Color":
                get_character_state().FacialHairColorIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                break;
            case "Eye Brow Shape":
                get_character_state().EyebrowStyleIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                // The eyebrow colour count is refreshed for the new eyebrow shape.
                set_number_of_eyebrow_colors();
                break;
            case "Eye Brow Color":
                get_character_state().EyebrowColorIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                break;
            case "Skin Tone":
                get_character_state().SkinMatIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
                break;
            case "  Tip":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_NOSE_TIP_LOWER, BlendShapeType.BST_NOSE_TIP_UPPER);
                break;
            case "  Nostril":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_NOSE_NOSTRIL_LOWER, BlendShapeType.BST_NOSE_NOSTRIL_UPPER);
                break;
            case "  Bridge":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_NOSE_BRIDGE_LOWER, BlendShapeType.BST_NOSE_BRIDGE_UPPER); 
                break;
            case "Nose Length":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_NOSE_LENGTH_LOWER, BlendShapeType.BST_NOSE_LENGTH_UPPER);
                break;
            case "  Width":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_CHIN_WIDTH_LOWER, BlendShapeType.BST_CHIN_WIDTH_UPPER);
                break;
            case "Chin Length":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_CHIN_LENGTH_LOWER, BlendShapeType.BST_CHIN_LENGTH_UPPER);
                break;
            case "  Fullness":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_CHEEK_FULLNESS_LOWER, BlendShapeType.BST_CHEEK_FULLNESS_UPPER);
                break;
            case "  Bones":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_CHEEK_BONES_LOWER, BlendShapeType.BST_CHEEK_BONES_UPPER);
                break;
            case "  Upper Lip":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_MOUTH_UPPER_LIP_LOWER, BlendShapeType.BST_MOUTH_UPPER_LIP_UPPER);
                break;
            case "  Lower Lip":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_MOUTH_LOWER_LIP_LOWER, BlendShapeType.BST_MOUTH_LOWER_LIP_UPPER);
                break;
	    case "Eye Color":
	        get_character_state().EyeMatIdx = m_screen.GetValue<string, int>("GetPayloadById", curSelection);
		break;
            case "  Height":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_BROW_HEIGHT_LOWER, BlendShapeType.BST_BROW_HEIGHT_UPPER);
                break;
            case "  Ridge":
                update_double_blend_shape(get_value(curSelection), BlendShapeType.BST_BROW_RIDGE_LOWER, BlendShapeType.BST_BROW_RIDGE_UPPER);
                break;
            }

	    // Redraws the current character from its state. The blendshape cases have already redrawn
	    // once inside update_double_blendshape_helper, so those draw twice.
	    get_character_edit_instance().UpdateCharacter(get_character_state());
	    yield break;
        }

        /// <summary>
        /// Face overload that reads from BlendshapeVals; the body overload below reads from
        /// BodyBlendshapeVals.
        /// </summary>
        private float get_selected_blendshape_amount(BlendShapeType lower_blend_shape, BlendShapeType upper_blend_shape)
        {
            return get_selected_blendshape_amount_helper(get_character_state().BlendshapeVals, (int)lower_blend_shape, (int)upper_blend_shape);
        }

        private float get_selected_blendshape_amount(BlendShapeBodyType lower_blend_shape, BlendShapeBodyType upper_blend_shape)
        {
            return get_selected_blendshape_amount_helper(get_character_state().BodyBlendshapeVals, (int)lower_blend_shape, (int)upper_blend_shape);
        }

        /// <summary>
        /// Lower amounts are stored as positive magnitudes and come back negated. For example,
        /// lower 40 and upper 0 gives -40; lower 0 and upper 25 gives 25; both 0 gives 0. If both
        /// are positive, the lower one wins.
        /// </summary>
        private float get_selected_blendshape_amount_helper(float[] blendshape_vals, int lower_blend_shape_idx, int upper_blend_shape_idx)
        {
            // +/- is coalesced on a per blended shape basis (percentage of one or the other)
	    float amt = 0;
	    if (blendshape_vals[lower_blend_shape_idx] > 0)
	        amt = (-1) * blendshape_vals[lower_blend_shape_idx];
	    else
		amt = blendshape_vals[upper_blend_shape_idx];
		
	    return amt;
        }

        /// <summary>
        /// The slider value becomes a face blendshape pair; the body version below writes to the
        /// body array instead.
        /// </summary>
        private void update_double_blend_shape(float val, BlendShapeType lower_type, BlendShapeType upper_type)
        {
            update_double_blendshape_helper(get_character_state().BlendshapeVals, val, (int)lower_type, (int)upper_type);
        }

        private void update_body_double_blend_shape(float val, BlendShapeBodyType lower_type, BlendShapeBodyType upper_type)
        {
            update_double_blendshape_helper(get_character_state().BodyBlendshapeVals, val, (int)lower_type, (int)upper_type);
        }

        /// <summary>
        /// Inverse of get_selected_blendshape_amount_helper, leaving at most one side non-zero. For
        /// example, -30 sets lower 30 and upper 0; 20 sets lower 0 and upper 20; 0 clears both.
        /// Fractions are truncated by the int casts.
        /// </summary>
        private void update_double_blendshape_helper(float[] blendshapes, float val, int lower_blend_shape_idx, int upper_blend_shape_idx)
        {
            blendshapes[lower_blend_shape_idx] = (val < 0) ? (-1) * (int)val : 0;
            blendshapes[upper_blend_shape_idx] = (val > 0) ? (int)val : 0;
            // Redraws straight away, so every blendshape change shows before
            // show_appropriate_options also redraws.
            get_character_edit_instance().UpdateCharacter(get_character_state());
        }
        
        
        /// <summary>
        /// Maps the stored head blendshapes to slider position 0..4, checking in the fixed order
        /// BST_HEAD_SHAPE_1 to BST_HEAD_SHAPE_4; if several are set the first wins.
        /// </summary>
        private int get_selected_head_shape()
        {
            // Returns 0 when none of the four is positive, which matches set_head_shape(0)
            // clearing them all.
            CharacterState cs = get_character_state();
            if (cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_1] > 0)
		return 1;
	    if (cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_2] > 0)
                return 2;
            if (cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_3] > 0)
                return 3;
            if (cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_4] > 0)
                return 4;
	    return 0;
        }
	
	private int get_headshape_count()
        {
            // A fixed count of five positions, 0 to 4. It must agree with get_selected_head_shape
            // and set_head_shape.
            return 5;
        }

        /// <summary>
        /// Writes one-hot values into the face, hair and hat arrays. For example, shape 3 sets
        /// HEAD_SHAPE_3 to 100 and the other three to 0 in each array. Any value outside 1 to 4
        /// zeroes all twelve entries.
        /// </summary>
        private void set_head_shape(float shape)
        {
            CharacterState cs = get_character_state();
            cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_1]     = (shape == 1) ? 100.0f : 0f;
            cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_2]    = (shape == 2) ? 100.0f : 0f;
            cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_3] = (shape == 3) ? 100.0f : 0f;
            cs.BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_4]  = (shape == 4) ? 100.0f : 0f;

            // The hair and hat arrays are indexed from zero at BST_HEAD_SHAPE_1, so they must keep
            // the four head shapes in the same order as BlendShapeType.
            cs.HairBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_1)]     = (shape == 1) ? 100.0f : 0f;
            cs.HairBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_2)]    = (shape == 2) ? 100.0f : 0f;
            cs.HairBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_3)] = (shape == 3) ? 100.0f : 0f;
            cs.HairBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_4)]  = (shape == 4) ? 100.0f : 0f;

            // The hat array uses the same offset mapping as the hair array, so it holds the head
            // shapes in the same order.
            cs.HatBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_1)]     = (shape == 1) ? 100.0f : 0f;
            cs.HatBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_2)]    = (shape == 2) ? 100.0f : 0f;
            cs.HatBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_3)] = (shape == 3) ? 100.0f : 0f;
            cs.HatBlendshapeVals[get_hair_blendshape_idx((int)BlendShapeType.BST_HEAD_SHAPE_4)]  = (shape == 4) ? 100.0f : 0f;

        }

        /// <summary>
        /// Offset from BST_HEAD_SHAPE_1. That shape maps to 0, and with consecutive enum values the
        /// four shapes map to 0 to 3.
        /// </summary>
        private int get_hair_blendshape_idx(int head_blend_shape_type)
        {
            return head_blend_shape_type - (int)BlendShapeType.BST_HEAD_SHAPE_1;
        }

	/// <summary>
	/// Yields once per frame until the character manager can provide assets. There is no timeout,
	/// so it waits indefinitely.
	/// </summary>
	private IEnumerator wait_for_character_edit_load()
	{
	    while (!CharacterManager.CharacterManager.IsReadyToProvideAssets())
		yield return null;
	    
	    yield break;
	}
        //
        // BEGIN HELPER
        //

	private CharacterState get_character_state()
	{
	    // Every state access goes through this index. An index at or above Gender.Length throws.
	    return m_character_states[m_current_character_state_idx];
	}

	private ICharacterEditInstance get_character_edit_instance()
        {
            // Uses the same index as get_character_state, so the state and the edit character
            // always belong to the same gender.
            return m_character_edit_instances[m_current_character_state_idx];
        }

	//
	// END HELPER
	//
        
        private void init_character_states()
        {
	    // instantiate an empty default state
	    m_character_states = new CharacterState[(int)Gender.Length];
	    // Each gender gets an empty state sized to the face and body blendshape counts. Its Gender
	    // is set to i, so the slot index doubles as the gender value.
	    for (int i=0; i<m_character_states.Length; i++)
            {
		m_character_states[i] = new CharacterState((int)BlendShapeType.LENGTH, (int)BlendShapeBodyType.LENGTH);
                m_character_states[i].Gender = i;
            }

	    // if they have made a character - use that data instead
	    if (GameState.CareerCharacterState.IsValid())
	    {
		// A new CharacterState built from the saved one replaces the default for its gender. The
		// other gender keeps its defaults.
		CharacterState custom_state = new CharacterState(GameState.CareerCharacterState.GetCharacterState());
                m_character_states[custom_state.Gender] = custom_state;
                // Use the character gender for start idx
                m_current_character_state_idx = custom_state.Gender;

	    }
        }

	/// <summary>
	/// Needs m_character_states filled first. It creates one edit character per state, hides them
	/// all, then shows only the current index.
	/// </summary>
	private void init_character_edit_instances()
        {
	    m_character_edit_instances = new ICharacterEditInstance[(int)Gender.Length];
            for (int i = 0; i < m_character_edit_instances.Length; i++)
            {
		m_character_edit_instances[i] = CharacterManager.CharacterManager.CreateEditCharacter(m_character_states[i]);
                m_character_edit_instances[i].Hide();
            }
            get_character_edit_instance().Show();
        }

	/// <summary>
	/// Every edit character is placed, including hidden ones, so a gender switch only needs to
	/// toggle visibility.
	/// </summary>
	private void place_characters()
        {
            for (int i = 0; i < m_character_edit_instances.Length; i++)
            {
                m_screen.DoImmediateAction<GameObject>("PlaceCharacter", m_character_edit_instances[i].GetGameObject());
            }
        }
        
	/// <summary>
	/// Freezes the characters, sets up a camera at a fixed pose with an extra light, waits for the
	/// frame to render, and copies the camera's target texture into the snapshot. The snapshot is
	/// stored in the career state and the camera is destroyed.
	/// </summary>
	private IEnumerator take_snapshot()
        {
            yield return stop_character_animations();

            Camera cam = instantiate_snapshot_camera();

            Texture2D snapshot = CharacterSnapshotCamera.CreateSnapshotTexture(CharacterSnapshotCamera.TextureUsage.SAVE);

	    cam.gameObject.AddComponent<Light>().intensity = 1.75f;
            
            // ReadPixels reads from the active RenderTexture. Waiting for the end of frame lets
            // the camera render, with the added light, before the copy.
            yield return new WaitForEndOfFrame();
            
            RenderTexture.active = cam.targetTexture;
            snapshot.ReadPixels(new Rect(0f, 0f, snapshot.width, snapshot.height), 0, 0);
            snapshot.Apply();
	    // Clears the active RenderTexture so later reads and rendering no longer use the snapshot
	    // camera's target.
	    RenderTexture.active = null;

            GameState.CareerCharacterState.SetCharacterSnapshot(snapshot);
            Object.Destroy(cam.gameObject);
	}

	/// <summary>
	/// For each active character: rewind the animator, wait a frame, turn the head, wait one
	/// second, then set the animator speed to 0. Hidden characters are skipped. Since only the
	/// current character is shown, this normally takes about one second.
	/// </summary>
	private IEnumerator stop_character_animations()
	{
	    for (int i=0; i< m_character_edit_instances.Length; i++)
	    {
		ICharacterEditInstance inst = m_character_edit_instances[i];
		GameObject g = inst.GetGameObject();
		if (g.activeInHierarchy)
		{
		    Animator anim = g.GetComponent<Animator>();
		    if (anim != null)
			anim.SetTime(0);
		    yield return null;
		    m_character_edit_instances[i].TurnHeadSide();
		    yield return new WaitForSeconds(1f);
		    if (anim != null)
			anim.speed = 0f;
		}
		
	    }
	}
        /// <summary>
        /// Places the snapshot camera at a fixed world position, with only a yaw rotation.
        /// </summary>
        private Camera instantiate_snapshot_camera()
        {
            Camera cam = CharacterSnapshotCamera.InstaniateCamPrefab();
	    cam.transform.position = new Vector3(-125.845f, 0.5425f, -13.523f);
            cam.transform.rotation = Quaternion.Euler(new Vector3(0, -68.4531f, 0));
            return cam;
        }

	/// <summary>
	/// Returns HA_EXIT with no selection, whatever the edit state; exit_screen builds the other
	/// return values.
	/// </summary>
	public override Common_CharacterCreatorReturn GetExitValue()
        {
            // cancel always means go back
            return new Common_CharacterCreatorReturn(HandlerAction.HA_EXIT);
        }

	/// <summary>
	/// Stores the return data and always returns true, so callers assign the result to should_exit
	/// and the update loop ends.
	/// </summary>
	private bool exit_screen(Common_CharacterCreatorReturn.ReturnValue return_value, HandlerAction action_to_exit)
	{
	    Common_CharacterCreatorReturn return_data = new Common_CharacterCreatorReturn(action_to_exit);
	    return_data.selection = return_value;
	    SetReturnValue(return_data);
	    
	    return true;
        }
    }
    
}
