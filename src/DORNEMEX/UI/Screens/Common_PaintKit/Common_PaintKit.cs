/*
 * A Unity screen that lets the player edit a car paint kit and previews it live on the UI car. The
 * kit covers the number, number colour, paint scheme with up to three stripe colour pairs, base
 * paint, five decal slots and rim style. mach_init builds the palette swatches and the settings
 * list, and registers the message handlers. "LoadPaintKit" then fills the rows from the player's
 * stored definition and renders once. Each later edit arrives as a registered message, changes the
 * data behind a settings row, and calls update_car, which rebuilds m_our_paint_kit_def from the
 * rows and has PaintKitCarTextureBuilder redraw the car. Colour and decal edits open a sub-picker
 * whose cancel path restores values saved when it opened, and "SavePaintKit" stores the definition
 * and snapshots the rows so "HaveMadeChanges" reports later edits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MachElements = DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.ElementControllers.MachElementControllers;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using System;
using DORNEMEX.CarManager;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.UI;
using DORNEMEX.UI.Elements;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
    /// <summary>
    /// Settings rows are addressed by string ids such as "Stripe 2 End". Those ids must agree
    /// across init_settings_controller, the getters, the two lookup dictionaries and
    /// get_decal_idx/get_decal_group, because the dictionary indexers throw KeyNotFoundException
    /// for an id they do not hold. m_paint_kit_settings_controller's current selection decides
    /// which row every colour and decal handler edits.
    /// </summary>
    public class Common_PaintKit : MachUI.AMachScreen
    {
        //Serialized Variables
        [SerializeField]
        MachBasicVerticalListController     m_paint_kit_settings_controller;

        [SerializeField]
        Animator m_screen_animator;

        /// <summary>
        /// Hidden while either the colour or the decal picker is open, and shown again on accept or
        /// cancel.
        /// </summary>
        [SerializeField]
        GameObject m_x_button_prompt;

        /// <summary>
        /// The A and B prompt objects; mach_init caches their MUI_ButtonPrompt components so the
        /// labels can be rewritten as pickers open and close.
        /// </summary>
        [SerializeField]
        GameObject m_a_button_prompt;

        [SerializeField]
        GameObject m_b_button_prompt;

        /// <summary>
        /// Cached once in mach_init; every prompt label change goes through these two components.
        /// </summary>
        MUI_ButtonPrompt m_a_mui_button_prompt;

        MUI_ButtonPrompt m_b_mui_button_prompt;
        //SERIALIZED BELOW

        [SerializeField]
        MachPaintKitColorPickerHorizontalListController m_color_picker;

        /// <summary>
        /// Decal picker element ids run from "-1" (empty slot) to "27", so int.Parse of its
        /// selection plus one is a position in m_our_decals.
        /// </summary>
        [SerializeField]
        MachDecalPickerHorizontalListController m_decal_picker;

        /// <summary>
        /// Shows the builder's decal set string, refreshed each time popup_decal_picker runs with
        /// more than one set.
        /// </summary>
        [SerializeField]
        Text m_decal_picker_text;

        /// <summary>
        /// Shown only when the builder reports more than one decal set.
        /// </summary>
        [SerializeField]
        GameObject m_decal_picker_set_selector;

        /// <summary>
        /// Upper bound passed when the "Paint Scheme" nodes are built; build_car_tables later sets
        /// the usable count to the builder's real pinstripe total plus one.
        /// </summary>
        private const int MAX_PINSTRIPES = 50;
        /// <summary>
        /// Copy of a decal slot's sfd and sprite, taken when the decal picker opens, which
        /// cancel_decal_select writes back. A single instance, created in init_settings_controller,
        /// serves all five slots.
        /// </summary>
        PaintKitSpriteChooserData m_original_decal_selected;
        /// <summary>
        /// Colour and shade a row held when ModifyPaintColor ran with save_initial_color true;
        /// cancel_paint_swatches restores them.
        /// </summary>
        int m_original_color_modified_idx;
        int m_original_shade_modified_idx;
        /// <summary>
        /// Colour and shade recorded each time ModifyPaintColor runs. modify_paint_shade compares
        /// the colour against the row's current one to decide whether to keep the shade or restart
        /// at 18, and pick_color overwrites the shade.
        /// </summary>
        int m_last_color_modified_idx;
        int m_last_shade_modified_idx;

        //data
        //our settings data sources
        List<DORNEMEXColorPickerColor>       m_car_number_color = new List<DORNEMEXColorPickerColor>();
        /// <summary>
        /// Each of these lists holds a single entry that becomes the one choice of a settings row.
        /// The same object is also stored in m_color_picker_controls or m_sprite_picker_controls,
        /// and the picker handlers edit it through those dictionaries. Decal lists run Hood,
        /// Decklid, Rear TV, Rear Wheel, Rear Quarter, matching indices 0–4 of get_decal_idx.
        /// </summary>
        List<DORNEMEXColorPickerColor>       m_pinstripe_1_start = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_pinstripe_1_end = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_pinstripe_2_start = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_pinstripe_2_end = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_pinstripe_3_start = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_pinstripe_3_end = new List<DORNEMEXColorPickerColor>();
        List<DORNEMEXColorPickerColor>       m_base_color = new List<DORNEMEXColorPickerColor>();
        List<PaintKitSpriteChooserData>       m_decal_icon_1 = new List<PaintKitSpriteChooserData>();
        List<PaintKitSpriteChooserData>       m_decal_icon_2 = new List<PaintKitSpriteChooserData>();
        List<PaintKitSpriteChooserData>       m_decal_icon_3 = new List<PaintKitSpriteChooserData>();
        List<PaintKitSpriteChooserData>       m_decal_icon_4 = new List<PaintKitSpriteChooserData>();
        List<PaintKitSpriteChooserData>       m_decal_icon_5 = new List<PaintKitSpriteChooserData>();


        /// <summary>
        /// Palette swatches built once in mach_init: swatch id i holds
        /// MachStyleSupplier.paintKitPalette[i], so a parsed selection is a palette index.
        /// </summary>
        List<MachElements.MachColorSwatchListDataElement>       m_our_colors = new List<MachElements.MachColorSwatchListDataElement>();
        /// <summary>
        /// Rebuilt by every popup_decal_picker call with 29 entries for ids -1..27, so list
        /// position = id + 1.
        /// </summary>
        List<MachElements.MachDecalListDataElement>       m_our_decals = new List<MachElements.MachDecalListDataElement>();
        /// <summary>
        /// Row id to colour payload. Having a key here is what marks a row as a colour row for the
        /// A prompt and the colour handlers.
        /// </summary>
        Dictionary<string, DORNEMEXColorPickerColor>                 m_color_picker_controls = new Dictionary<string, DORNEMEXColorPickerColor>();
        /// <summary>
        /// Row id to decal payload; having a key marks a row as a decal row.
        /// </summary>
        Dictionary<string, PaintKitSpriteChooserData>                 m_sprite_picker_controls = new Dictionary<string, PaintKitSpriteChooserData>();

        /// <summary>
        /// Built in mach_init from m_screen_animator with the states "PaintKit_OffScreen",
        /// "PaintKit_TransitionOn" and "PaintKit_TransitionOff".
        /// </summary>
        DORNEMEXAnimator                         m_paint_kit_start_offscreen;
        DORNEMEXAnimator                         m_paint_kit_transition_on;
        DORNEMEXAnimator                         m_paint_kit_transition_off;

        /// <summary>
        /// Working definition edited in place by update_car and the decal handlers, and handed to
        /// the builder and to player state. mach_init creates it as FORD/CUP, and
        /// load_car_paint_kit overwrites league and model from its parameters.
        /// </summary>
        PaintKitCarTextureBuilder.PaintKitDefinition m_our_paint_kit_def;

        #region MainInputActions

        IEnumerator select_up()
        {
            yield return m_paint_kit_settings_controller.SelectUp();
        }

        IEnumerator select_down()
        {
            yield return m_paint_kit_settings_controller.SelectDown();
        }

        /// <summary>
        /// Left and right change the selected row's value, so the car is rebuilt after the move
        /// finishes. Up and down only move between rows and leave the car as it is.
        /// </summary>
        IEnumerator select_left()
        {
            yield return m_paint_kit_settings_controller.SelectLeft();
            update_car();
        }

        IEnumerator select_right()
        {
            yield return m_paint_kit_settings_controller.SelectRight();
            update_car();
        }
        /// <summary>
        /// Each getter reads the current payload of one row by id. The type argument must match the
        /// node type that row was built with in init_settings_controller.
        /// </summary>
        int get_car_number()
        {
            return m_paint_kit_settings_controller.GetPayloadById<int>("Number");
        }

        DORNEMEXColorPickerColor get_car_number_color()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Number Fill");
        }

        /// <summary>
        /// -1 means no paint scheme; values from 0 select a builder pinstripe.
        /// </summary>
        int get_pinstripe()
        {
            return m_paint_kit_settings_controller.GetPayloadById<int>("Paint Scheme");
        }
        //start, end
        DORNEMEXColorPickerColor get_pinstripe_1_start()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 1 Start");
        }

        DORNEMEXColorPickerColor get_pinstripe_1_end()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 1 End");
        }

        DORNEMEXColorPickerColor get_pinstripe_2_start()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 2 Start");
        }

        DORNEMEXColorPickerColor get_pinstripe_2_end()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 2 End");
        }

        DORNEMEXColorPickerColor get_pinstripe_3_start()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 3 Start");
        }

        DORNEMEXColorPickerColor get_pinstripe_3_end()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Stripe 3 End");
        }


        TireLoader.RIM_MAT_NAMES get_car_rim_material()
        {
            return m_paint_kit_settings_controller.GetPayloadById<TireLoader.RIM_MAT_NAMES>("Rim Style");
        }

        DORNEMEXColorPickerColor get_base_color()
        {
            return m_paint_kit_settings_controller.GetPayloadById<DORNEMEXColorPickerColor>("Base Paint");
        }

        /// <summary>
        /// Rebuilds every painted field of the definition from the rows on each call rather than
        /// patching the one that changed, so the preview always reflects all rows. Decals are not
        /// read here; the decal handlers and load_car_paint_kit keep m_our_paint_kit_def.decals up
        /// to date.
        /// </summary>
        void update_car()
        {
            // Clearing first means a scheme of -1 leaves the definition with an empty pinstripe
            // instead of the previous scheme.
            m_our_paint_kit_def.pinstripe.ClearData();
            int pinstripe = get_pinstripe();
            if (pinstripe >= 0)
                m_our_paint_kit_def.pinstripe = PaintKitCarTextureBuilder.Instance.GetPinstripeSpriteFinder(pinstripe);
            m_our_paint_kit_def.base_color = get_base_color();
            m_our_paint_kit_def.pinstripe1_start = get_pinstripe_1_start();
            m_our_paint_kit_def.pinstripe1_end = get_pinstripe_1_end();
            m_our_paint_kit_def.pinstripe2_start = get_pinstripe_2_start();
            m_our_paint_kit_def.pinstripe2_end = get_pinstripe_2_end();
            m_our_paint_kit_def.pinstripe3_start = get_pinstripe_3_start();
            m_our_paint_kit_def.pinstripe3_end = get_pinstripe_3_end();


            // wrap_or_decal is set to 1 on every rebuild from this screen.
            m_our_paint_kit_def.wrap_or_decal = 1;

            m_our_paint_kit_def.rim_style = (int)get_car_rim_material();

            // The Number row holds display numbers, while the definition stores the matching list
            // entry's id. For example, with an entry {id 4, carNumber 22} and 22 selected,
            // car_number becomes 4. If no entry matches, car_number keeps its previous value; if
            // several match, the last one wins.
            int telem_car_number = get_car_number();
            for (int i = 0; i < GSProxy.gameState.GetGameDataProvider().careerCarNumberList.Count; i++)
            {
                if (GSProxy.gameState.GetGameDataProvider().careerCarNumberList[i].carNumber == telem_car_number)
                    m_our_paint_kit_def.car_number = GSProxy.gameState.GetGameDataProvider().careerCarNumberList[i].id;
            }
            m_our_paint_kit_def.car_number_color = get_car_number_color();

            // The order matters: render into the builder's render texture, copy that into the live
            // texture, then give the live texture and the rim paintjob for the selected rim to the
            // UI car.
            PaintKitCarTextureBuilder.Instance.BuildCarTexture(m_our_paint_kit_def);
            PaintKitCarTextureBuilder.Instance.CopyRenderTextureToLiveCarTexture();

            UICar.SetPaintKitCarUp(m_our_paint_kit_def.league, (int)m_our_paint_kit_def.model, PaintKitCarTextureBuilder.Instance.GetLiveCarTexture(), CarManager.CarManager.GetRimPaintjob(get_car_rim_material()));

        }

        /// <summary>
        /// Shows or hides each stripe's Start/End rows by how many colour layers the selected
        /// scheme uses. It does nothing for scheme -1, which hide_pinstripe_colors_mode covers.
        /// </summary>
        void update_gradient_options()
        {
            int pinstripe = get_pinstripe();
            if(pinstripe >= 0)
            {
                // Stripe slots 0, 1 and 2 correspond to rows "Stripe 1", "Stripe 2" and "Stripe
                // 3".
                for (int i = 0; i < 3; i++)
                {
                    setup_pinstripe_options(i, PaintKitCarTextureBuilder.Instance.GetColorLayersOfPinstripe(get_pinstripe(), i));
                }
            }
            
        }

        /// <summary>
        /// pinstripe is the 0-based stripe slot and total_layers is the builder's layer count for
        /// it; values other than 0, 1 or 2 leave the rows untouched. For slot 1, the Start row is
        /// titled "Stripe 2" with one layer and "Stripe 2 Start" with two.
        /// </summary>
        void setup_pinstripe_options(int pinstripe, int total_layers)
        {
            string start_text = "Stripe 1 Start";
            string end_text = "Stripe 1 End";
            // Element [0] is the object registered for the End row in m_color_picker_controls, so
            // writing to it changes that row's data even while the row is hidden.
            DORNEMEXColorPickerColor end_color_picker_color = m_pinstripe_1_end[0];
            if (pinstripe == 1)
            {
                start_text = "Stripe 2 Start";
                end_text = "Stripe 2 End";
                end_color_picker_color = m_pinstripe_2_end[0];
            }
            else if (pinstripe == 2)
            {
                start_text = "Stripe 3 Start";
                end_text = "Stripe 3 End";
                end_color_picker_color = m_pinstripe_3_end[0];
            }
            // No layers: both rows hidden.
            if(total_layers == 0)
            {
                set_as_hidden(start_text);
                set_as_hidden(end_text);
            }
            else if (total_layers == 1)
            {
                m_paint_kit_settings_controller.SetTitle(start_text, "Stripe " + (pinstripe + 1).ToString());
                set_as_visible(start_text);
                set_as_hidden(end_text);
               // One layer: only the Start row is shown, and the End colour is forced to fixed
               // indices 36 and 0.
               end_color_picker_color.color_idx = 36;
               end_color_picker_color.shading_idx = 0;
            }
            else if (total_layers == 2)
            {
                m_paint_kit_settings_controller.SetTitle(start_text, "Stripe " + (pinstripe + 1).ToString() + " Start");
                set_as_visible(start_text);
                set_as_visible(end_text);
            }
        }



        /// <summary>
        /// Backs the "GetPayloadById" request; only meaningful for rows whose payload is an int,
        /// such as "Number" or "Paint Scheme".
        /// </summary>
        int get_payload_by_id(string id)
        {
            return m_paint_kit_settings_controller.GetPayloadById<int>(id);
        }

        /// <summary>
        /// The A prompt follows the selected row: colour rows get "Change Color", decal rows
        /// "Choose Decal", and any other row hides the prompt. The colour check runs first.
        /// </summary>
        IEnumerator hide_show_a_button()
        {
            if(get_payload_has_color_swatch())
            {
                m_a_button_prompt.SetActive(true);
                m_a_mui_button_prompt.SetButtonPromptText("Change Color");
            }
            else if(get_payload_has_sprite_picker())
            {
                m_a_button_prompt.SetActive(true);
                m_a_mui_button_prompt.SetButtonPromptText("Choose Decal");
            }
            else
            {
                m_a_button_prompt.SetActive(false);
            }
            yield break;
        }

        IEnumerator change_a_button_label()
        {
            m_a_mui_button_prompt.SetButtonPromptText("Accept");
            yield break;
        }

        /// <summary>
        /// Disables an element, blocks its selection and hides it; used for slots past the current
        /// set's decal count.
        /// </summary>
        void decal_set_as_hidden(string id)
        {
            m_decal_picker.SetIsEnabledById(id, false);
            m_decal_picker.SetIsSelectableById(id, false);
            m_decal_picker.SetIsVisibleById(id, false);
        }

        /// <summary>
        /// Fills the decal picker from the builder's current set and opens it on the slot's decal.
        /// Id -1 is an empty decal, ids 0..count-1 come from the set, and the rest up to 27 are
        /// blank and hidden. curr_idx starts at 0, becomes -1 for an empty slot, and becomes the
        /// matching id when bundle index, index in set and set all agree. A decal from another set
        /// leaves the cursor on 0.
        /// </summary>
        void popup_decal_picker()
        {
            PaintKitSpriteChooserData data = m_sprite_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            int curr_idx = 0;
            if(data.sfd == null || data.sfd.asset_bundle_idx < 0)
            {
                curr_idx = -1;
            }
            m_our_decals.Clear();
            // Example: with 20 decals in the set, ids 0–19 are real, ids 20–27 blank, and
            // m_our_decals ends with 29 entries.
            for (int i = -1; i < 28; i++)
            {
                if (i == -1)
                {
                    m_our_decals.Add(new MachElements.MachDecalListDataElement(i.ToString(), new PaintKitSpriteChooserData()));
                }
                else if(i >= PaintKitCarTextureBuilder.Instance.GetTotalDecalsInSet())
                {
                    m_our_decals.Add(new MachElements.MachDecalListDataElement(i.ToString(), new PaintKitSpriteChooserData()));
                }
                else
                {
                    PaintKitSpriteChooserData loaded_data = PaintKitCarTextureBuilder.Instance.GetDecalFromCurrentSet(i);
                    m_our_decals.Add(new MachElements.MachDecalListDataElement(i.ToString(), loaded_data));
                    if(data.sfd != null)
                    {
                        if (data.sfd.asset_bundle_idx == loaded_data.sfd.asset_bundle_idx
                            && data.sfd.idx_in_set == loaded_data.sfd.idx_in_set
                            && data.sfd.set == loaded_data.sfd.set)
                        {
                            curr_idx = i;
                        }
                    }
                    
                }
            }
            if (data != null)
            {
                m_decal_picker.gameObject.SetActive(true);
                m_a_mui_button_prompt.SetButtonPromptText("Select");
                m_x_button_prompt.SetActive(false);
                // Set arrows and name appear only when there is more than one set to choose from.
                if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() <= 1)
                    m_decal_picker_set_selector.SetActive(false);
                else
                {
                    m_decal_picker_set_selector.SetActive(true);
                    m_decal_picker_text.text = PaintKitCarTextureBuilder.Instance.GetDecalSetString();
                }
                    
                m_decal_picker.Initialize(m_our_decals, curr_idx.ToString(), m_anim_system);
                // Hiding is applied after Initialize has built the picker from m_our_decals.
                for (int i = PaintKitCarTextureBuilder.Instance.GetTotalDecalsInSet(); i < 28; i++)
                    decal_set_as_hidden(i.ToString());
            }
        }

        /// <summary>
        /// Starts decal editing. It saves the slot's decal for cancel, switches the builder to the
        /// set that decal belongs to, then opens the picker. For an empty slot or a set below 0,
        /// the builder's current set is kept.
        /// </summary>
        IEnumerator modify_decal()
        {
            PaintKitSpriteChooserData curr_data = m_sprite_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            m_original_decal_selected.sfd = curr_data.sfd;
            m_original_decal_selected.sprite = curr_data.sprite;

            int new_set = (curr_data.sfd != null && curr_data.sfd.set >= 0) ? curr_data.sfd.set : PaintKitCarTextureBuilder.Instance.GetCurrentDecalSet();
            PaintKitCarTextureBuilder.Instance.SetCurrentDecalSet(new_set);
            popup_decal_picker();
            yield break;
        }

        /// <summary>
        /// Undo path: puts the saved sfd back into the row payload, the definition slot and the
        /// builder's decal group, and rebuilds the row icon. It then closes the picker and restores
        /// the prompts.
        /// </summary>
        void cancel_decal_select()
        {
            PaintKitSpriteChooserData selected_decal = m_sprite_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if (selected_decal != null)
            {
                selected_decal.sfd = m_original_decal_selected.sfd;
                int idx = get_decal_idx(m_paint_kit_settings_controller.GetCurrentSelectedID());
                m_our_paint_kit_def.decals[idx] = m_original_decal_selected.sfd;
                PaintKitCarTextureBuilder.Instance.SetOneDecal(get_decal_group(m_paint_kit_settings_controller.GetCurrentSelectedID()), m_original_decal_selected.sfd);
                set_decal_sprite_data(m_paint_kit_settings_controller.GetCurrentSelectedID(), m_original_decal_selected.sfd);
            }
            m_decal_picker.gameObject.SetActive(false);
            m_a_mui_button_prompt.SetButtonPromptText("Choose Decal");
            m_b_mui_button_prompt.SetButtonPromptText("Exit");
            m_x_button_prompt.SetActive(true);
        }

        /// <summary>
        /// Keeps whatever save_decal_slot last wrote to the definition, rebuilds the row icon from
        /// it through set_decal_sprite_data, and reapplies it to the builder.
        /// </summary>
        void accept_decal_select()
        {
            int idx = get_decal_idx(m_paint_kit_settings_controller.GetCurrentSelectedID());
            m_decal_picker.gameObject.SetActive(false);
            m_a_mui_button_prompt.SetButtonPromptText("Choose Decal");
            m_b_mui_button_prompt.SetButtonPromptText("Exit");
            m_x_button_prompt.SetActive(true);
            set_decal_sprite_data(m_paint_kit_settings_controller.GetCurrentSelectedID(), m_our_paint_kit_def.decals[idx]);
            PaintKitCarTextureBuilder.Instance.SetOneDecal(get_decal_group(m_paint_kit_settings_controller.GetCurrentSelectedID()), m_our_paint_kit_def.decals[idx]);
        }

        /// <summary>
        /// Decal row id to index into m_our_paint_kit_def.decals; any other id gives -1.
        /// </summary>
        int get_decal_idx(string control_name)
        {
            if(control_name == "Hood")
            {
                return 0;
            }
            else if(control_name == "Decklid")
            {
                return 1;
            }
            else if (control_name == "Rear TV")
            {
                return 2;
            }
            else if (control_name == "Rear Wheel")
            {
                return 3;
            }
            else if (control_name == "Rear Quarter")
            {
                return 4;
            }
            return -1;
        }

        /// <summary>
        /// Decal row id to the builder's graphic group; any other id gives MAX.
        /// </summary>
        PaintKitCarTextureBuilder.DecalGraphicGroups get_decal_group(string control_name)
        {
            if (control_name == "Hood")
            {
                return PaintKitCarTextureBuilder.DecalGraphicGroups.HOOD;
            }
            else if (control_name == "Decklid")
            {
                return PaintKitCarTextureBuilder.DecalGraphicGroups.DECKLID;
            }
            else if (control_name == "Rear TV")
            {
                return PaintKitCarTextureBuilder.DecalGraphicGroups.REAR_TV;
            }
            else if (control_name == "Rear Wheel")
            {
                return PaintKitCarTextureBuilder.DecalGraphicGroups.FRONT_WHEEL;
            }
            else if (control_name == "Rear Quarter")
            {
                return PaintKitCarTextureBuilder.DecalGraphicGroups.REAR_WHEEL;
            }
            return PaintKitCarTextureBuilder.DecalGraphicGroups.MAX;
        }

        /// <summary>
        /// Copies the picker's highlighted decal into the slot payload's sprite, the definition and
        /// the builder. Picker id "5" gives list position 6, the entry built for i = 5. Id "-1"
        /// gives position 0, the blank decal.
        /// </summary>
        void save_decal_slot()
        {
            PaintKitSpriteChooserData selected_decal = m_sprite_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if (selected_decal != null)
            {
                // The +1 offsets the -1 start of the picker ids.
                int idx_to_save = int.Parse(m_decal_picker.GetCurrentSelectedID()) + 1;
                selected_decal.sprite = m_our_decals[idx_to_save].m_decal.sprite;
                int idx = get_decal_idx(m_paint_kit_settings_controller.GetCurrentSelectedID());
                m_our_paint_kit_def.decals[idx] = m_our_decals[idx_to_save].m_decal.sfd;
                PaintKitCarTextureBuilder.Instance.SetOneDecal(get_decal_group(m_paint_kit_settings_controller.GetCurrentSelectedID()), m_our_decals[idx_to_save].m_decal.sfd);
            }
        }

        /// <summary>
        /// Each step applies the decal and rebuilds the car at once, so the preview follows the
        /// cursor.
        /// </summary>
        IEnumerator pick_decal_left()
        {
            yield return m_decal_picker.SelectLeft();
            save_decal_slot();
            update_car();
        }

        IEnumerator pick_decal_right()
        {
            yield return m_decal_picker.SelectRight();
            save_decal_slot();
            update_car();
        }

        /// <summary>
        /// Changing sets rebuilds the picker, then saves whatever it opens on, so the slot takes a
        /// decal from the new set straight away. With one set or none this does nothing.
        /// </summary>
        void next_decal_set()
        {
            if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
            {
                PaintKitCarTextureBuilder.Instance.NextDecalSet();
                popup_decal_picker();
                save_decal_slot();
            }
        }

        void prev_decal_set()
        {
            if (PaintKitCarTextureBuilder.Instance.GetTotalDecalSets() > 1)
            {
                PaintKitCarTextureBuilder.Instance.PrevDecalSet();
                popup_decal_picker();
                save_decal_slot();
            }
        }




        /// <summary>
        /// Opens the palette step for the selected colour row; m_color_picker is reused for both
        /// steps, palette first and then shades. With save_initial_color true, the row's colour and
        /// shade are kept for cancel. With false, when returning from the shade step, the shade is
        /// reapplied and the car re-rendered. The picker opens on the row's colour index.
        /// </summary>
        IEnumerator modify_paint_color(bool save_initial_color)
        {
            DORNEMEXColorPickerColor local_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if (local_color != null)
            {
                m_color_picker.gameObject.SetActive(true);
                m_a_mui_button_prompt.SetButtonPromptText("Select Color");
                m_b_mui_button_prompt.SetButtonPromptText("Cancel");
                m_x_button_prompt.SetActive(false);

                // Recorded so modify_paint_shade can tell whether the colour changed while the
                // palette was open.
                m_last_color_modified_idx = local_color.color_idx;
                m_last_shade_modified_idx = local_color.shading_idx;

                if(save_initial_color)
                {
                    m_original_color_modified_idx = local_color.color_idx;
                    m_original_shade_modified_idx = local_color.shading_idx;
                }
                else
                {
                    // 18 is the middle of the 37 shade indices 0–36 that modify_paint_shade
                    // builds.
                    local_color.shading_idx = 18;
                    if (m_last_color_modified_idx == local_color.color_idx)
                        local_color.shading_idx = m_last_shade_modified_idx;
                    update_car();
                }

                m_color_picker.Initialize(m_our_colors, local_color.color_idx.ToString(), m_anim_system);
            }
            yield break;
        }

        

        /// <summary>
        /// Second colour step: replaces the palette with 37 shades of the row's colour from
        /// GetShadedColor. If the colour differs from the one recorded when the palette opened, the
        /// shade restarts at the middle index 18; otherwise the last shade is kept. The car is
        /// re-rendered before the picker opens on that shade.
        /// </summary>
        IEnumerator modify_paint_shade()
        {
            DORNEMEXColorPickerColor local_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if (local_color != null)
            {
                m_color_picker.gameObject.SetActive(true);
                m_a_mui_button_prompt.SetButtonPromptText("Select Shade");
                m_b_mui_button_prompt.SetButtonPromptText("Back");
                m_x_button_prompt.SetActive(false);
                List<MachElements.MachColorSwatchListDataElement> our_colors = new List<MachElements.MachColorSwatchListDataElement>();
                // color_idx must be a valid index into the palette here.
                UnityEngine.Color picked_color = MachStyleSupplier.paintKitPalette[local_color.color_idx];
                for (int i = 0; i < 37; i++)
                {
                    our_colors.Add(new MachElements.MachColorSwatchListDataElement(i.ToString(), local_color.GetShadedColor(picked_color, i)));
                }

                int idx = m_last_shade_modified_idx;
                if (m_last_color_modified_idx != local_color.color_idx)
                {
                    idx = 18;
                }
                local_color.shading_idx = idx;
                update_car();
                m_color_picker.Initialize(our_colors, idx.ToString(), m_anim_system);
            }
            yield break;
        }

        /// <summary>
        /// Writes back the colour and shade saved by ModifyPaintColor(true), re-renders, then
        /// closes the picker and restores the prompts.
        /// </summary>
        IEnumerator cancel_paint_swatches()
        {
            DORNEMEXColorPickerColor local_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if(local_color != null)
            {
                local_color.color_idx = m_original_color_modified_idx;
                local_color.shading_idx = m_original_shade_modified_idx;
                update_car();
            }
            m_color_picker.gameObject.SetActive(false);
            m_a_mui_button_prompt.SetButtonPromptText("Change Color");
            m_b_mui_button_prompt.SetButtonPromptText("Exit");
            m_x_button_prompt.SetActive(true);
            yield break;
        }

        /// <summary>
        /// The pick handlers have already applied every change live, so accepting only closes the
        /// picker and resets the prompts.
        /// </summary>
        IEnumerator accept_paint_swatches()
        {
            m_color_picker.gameObject.SetActive(false);
            m_a_mui_button_prompt.SetButtonPromptText("Change Color");
            m_b_mui_button_prompt.SetButtonPromptText("Exit");
            m_x_button_prompt.SetActive(true);
            yield break;
        }

        /// <summary>
        /// The selected row's presence in a dictionary decides its kind, both for the A prompt and
        /// for the registered requests.
        /// </summary>
        bool get_payload_has_sprite_picker()
        {
            return m_sprite_picker_controls.ContainsKey(m_paint_kit_settings_controller.GetCurrentSelectedID());
        }

        bool get_payload_has_color_swatch()
        {
            return m_color_picker_controls.ContainsKey(m_paint_kit_settings_controller.GetCurrentSelectedID());
        }

        #endregion

        #region ___Settings_Controller___

        /// <summary>
        /// Builds the data behind every settings row, initialises the list on the first row, and
        /// registers the colour and decal payload objects. Called once from mach_init. It clears
        /// and refills the lists and dictionaries, so calling it again would replace every payload
        /// object.
        /// </summary>
        void init_settings_controller() //Setting up the source data that everything works off of
        {
            List<int> cn_data = new List<int>();
            m_original_decal_selected = new PaintKitSpriteChooserData();
            // Number choices are the career car numbers in list order; cn_data[0] below requires
            // that list to be non-empty.
            for (int i = 0; i < GSProxy.gameState.GetGameDataProvider().careerCarNumberList.Count; i++)
            {
                cn_data.Add(GSProxy.gameState.GetGameDataProvider().careerCarNumberList[i].carNumber);
            }

            m_car_number_color.Clear();
            // Each colour row gets one default colour (18, 18); its value is changed through the
            // colour picker rather than by stepping the row.
            for (int i = 0; i < 1; i++)
            {
                m_car_number_color.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_1_start.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_1_start.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_1_end.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_1_end.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_2_start.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_2_start.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_2_end.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_2_end.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_3_start.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_3_start.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_pinstripe_3_end.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_pinstripe_3_end.Add(new DORNEMEXColorPickerColor(18, 18));
            }
            m_base_color.Clear();
            m_base_color.Add(new DORNEMEXColorPickerColor(18, 18));

            m_decal_icon_1.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_decal_icon_1.Add(new PaintKitSpriteChooserData());
            }
            m_decal_icon_2.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_decal_icon_2.Add(new PaintKitSpriteChooserData());
            }
            m_decal_icon_3.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_decal_icon_3.Add(new PaintKitSpriteChooserData());
            }
            m_decal_icon_4.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_decal_icon_4.Add(new PaintKitSpriteChooserData());
            }
            m_decal_icon_5.Clear();
            for (int i = 0; i < 1; i++)
            {
                m_decal_icon_5.Add(new PaintKitSpriteChooserData());
            }

            List<MachElements.MachVListSubDataElement> disps = new List<MachElements.MachVListSubDataElement>();

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Number",
                                MachElements.MachDataElementUtil.CreateControlNodes(cn_data.ToArray()),
                                cn_data[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Number Fill",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_car_number_color.ToArray()),
                                m_car_number_color[0].ToString()));

            // Scheme nodes are built from -1, MAX_PINSTRIPES and 1, with "0" as the default. -1 is
            // the "no scheme" value that update_car and show_decal_mode test for.
            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Paint Scheme",
                                MachElements.MachDataElementUtil.CreateControlNodes(-1, MAX_PINSTRIPES, 1),
                                "0"));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Base Paint",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_base_color.ToArray()),
                                m_base_color[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 1 Start",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_1_start.ToArray()),
                                m_pinstripe_1_start[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 1 End",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_1_end.ToArray()),
                                m_pinstripe_1_end[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 2 Start",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_2_start.ToArray()),
                                m_pinstripe_2_start[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 2 End",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_2_end.ToArray()),
                                m_pinstripe_2_end[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 3 Start",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_3_start.ToArray()),
                                m_pinstripe_3_start[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Stripe 3 End",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_pinstripe_3_end.ToArray()),
                                m_pinstripe_3_end[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Hood",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_decal_icon_1.ToArray()),
                                m_decal_icon_1[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Decklid",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_decal_icon_2.ToArray()),
                                m_decal_icon_2[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Rear TV",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_decal_icon_3.ToArray()),
                                m_decal_icon_3[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Rear Wheel",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_decal_icon_4.ToArray()),
                                m_decal_icon_4[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Rear Quarter",
                                MachElements.MachDataElementUtil.CreateControlNodes(m_decal_icon_5.ToArray()),
                                m_decal_icon_5[0].ToString()));

            disps.Add(MachElements.MachDataElementUtil.MakeVListSubDataElement(
                                "Rim Style",
                                MachElements.MachDataElementUtil.CreateControlNodes(typeof(TireLoader.RIM_MAT_NAMES)),
                                TireLoader.RIM_MAT_NAMES.Rim_BlackYellow_Mat.ToString()));

            // Ten category rows appended after the setting rows; no handler in this class reads
            // them.
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 1"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 2"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 3"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 4"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 5"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 6"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 7"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 8"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 9"));
            disps.Add(MachElements.MachDataElementUtil.MakeVListCategory("Buffer Bar 10"));


            // The first row, "Number", starts selected.
            MachElements.IMachMenuButtonDisplayable first = disps[0];
            string which_button_is_selected = first.GetId();

            m_paint_kit_settings_controller.Initialize(disps, which_button_is_selected, m_anim_system);
            // After Initialize, the Rim Style row is limited to 10 choices.
            m_paint_kit_settings_controller.SetSubControlNumberOfChoices("Rim Style", 10);

            // Keys must equal the row ids above, and the values are the same [0] objects whose
            // arrays were passed as row nodes.
            m_color_picker_controls.Clear();
            m_color_picker_controls.Add("Number Fill", m_car_number_color[0]);
            m_color_picker_controls.Add("Stripe 1 Start", m_pinstripe_1_start[0]);
            m_color_picker_controls.Add("Stripe 1 End", m_pinstripe_1_end[0]);
            m_color_picker_controls.Add("Stripe 2 Start", m_pinstripe_2_start[0]);
            m_color_picker_controls.Add("Stripe 2 End", m_pinstripe_2_end[0]);
            m_color_picker_controls.Add("Stripe 3 Start", m_pinstripe_3_start[0]);
            m_color_picker_controls.Add("Stripe 3 End", m_pinstripe_3_end[0]);
            m_color_picker_controls.Add("Base Paint", m_base_color[0]);

            m_sprite_picker_controls.Clear();
            m_sprite_picker_controls.Add("Hood", m_decal_icon_1[0]);
            m_sprite_picker_controls.Add("Decklid", m_decal_icon_2[0]);
            m_sprite_picker_controls.Add("Rear TV", m_decal_icon_3[0]);
            m_sprite_picker_controls.Add("Rear Wheel", m_decal_icon_4[0]);
            m_sprite_picker_controls.Add("Rear Quarter", m_decal_icon_5[0]);
        }

        #endregion
        #region ___Transition_Handling___

        /// <summary>
        /// Car rotation starts before the slide-in plays.
        /// </summary>
        protected override IEnumerator mach_transition_on() //Anything with states will have the new screen transition on
        {
            UICar.StartRotatingImmediateAnim();
            yield return m_anim_system.PlayTransition(m_paint_kit_transition_on);
        }

        /// <summary>
        /// The live texture is released only after the slide-off finishes, and the car animation
        /// stops after that.
        /// </summary>
        protected override IEnumerator mach_transition_off()//A screen will call this before kicking off the destroy
        {
            yield return m_anim_system.PlayTransition(m_paint_kit_transition_off);
            PaintKitCarTextureBuilder.Instance.CleanupLiveCarTexture();
            UICar.StopAnim();
        }
        #endregion

        /// <summary>
        /// Enabled, selectable and visible are switched together, so a hidden row cannot be reached
        /// by navigation and a shown one can.
        /// </summary>
        void set_as_visible(string id)
        {
            m_paint_kit_settings_controller.SetIsEnabledById(id, true);
            m_paint_kit_settings_controller.SetIsSelectableById(id, true);
            m_paint_kit_settings_controller.SetIsVisibleById(id, true);
        }

        void set_as_hidden(string id)
        {
            m_paint_kit_settings_controller.SetIsEnabledById(id, false);
            m_paint_kit_settings_controller.SetIsSelectableById(id, false);
            m_paint_kit_settings_controller.SetIsVisibleById(id, false);
        }

        /// <summary>
        /// Shows the five decal rows and the scheme row, then the stripe rows by scheme. A scheme
        /// of -1 hides all six stripe rows; any other scheme lets each stripe's layer count decide.
        /// </summary>
        void show_decal_mode()
        {
            set_as_visible("Hood");
            set_as_visible("Decklid");
            set_as_visible("Rear TV");
            set_as_visible("Rear Wheel");
            set_as_visible("Rear Quarter");
            set_as_visible("Paint Scheme");

            if(get_payload_by_id("Paint Scheme")==-1)
            {
                hide_pinstripe_colors_mode();
            }
            else
            {
                show_pinstripe_colors_mode();
            }
            m_paint_kit_settings_controller.ResetScrollWindow();
        }

        void show_pinstripe_colors_mode()
        {
            update_gradient_options();
            m_paint_kit_settings_controller.ResetScrollWindow();
        }

        void hide_pinstripe_colors_mode()
        {
            set_as_hidden("Stripe 1 Start");
            set_as_hidden("Stripe 1 End");
            set_as_hidden("Stripe 2 Start");
            set_as_hidden("Stripe 2 End");
            set_as_hidden("Stripe 3 Start");
            set_as_hidden("Stripe 3 End");
            m_paint_kit_settings_controller.ResetScrollWindow();
        }

        /// <summary>
        /// Must run before the scheme row is selected during load. It sets the Paint Scheme choice
        /// count to the builder's pinstripe total plus one for -1, and creates the live texture
        /// that update_car copies into.
        /// </summary>
        void build_car_tables()
        {
            int total_pinstripes = PaintKitCarTextureBuilder.Instance.GetTotalPinstripes();
            m_paint_kit_settings_controller.SetSubControlNumberOfChoices("Paint Scheme", total_pinstripes+1);
            PaintKitCarTextureBuilder.Instance.CreateLiveCarTexture();
        }

        #region color_picker
        IEnumerator pick_color_right()
        {
            return pick_color(true);
        }

        IEnumerator pick_color_left()
        {
            return pick_color(false);
        }

        /// <summary>
        /// Moves the palette cursor, then acts only if the colour index changed. In that case it
        /// sets the colour, resets the shade to 18, records 18 as the last shade, and re-renders.
        /// The previous index is read before the move because the move yields.
        /// </summary>
        IEnumerator pick_color(bool right)
        {
            int prev_color_idx = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()].color_idx;
            if (right)
            {
                yield return m_color_picker.SelectRight();
            }
            else
            {
                yield return m_color_picker.SelectLeft();
            }
            DORNEMEXColorPickerColor our_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            // Swatch ids are palette indices, so parsing gives the new colour index.
            int new_color_idx = int.Parse(m_color_picker.GetCurrentSelectedID());

            if (prev_color_idx != new_color_idx)
            {
                our_color.color_idx = new_color_idx;
                our_color.shading_idx = 18;
                m_last_shade_modified_idx = our_color.shading_idx;
                update_car();
            }
        }

        /// <summary>
        /// Shade element ids are shade indices 0–36, written straight into the row's colour.
        /// </summary>
        IEnumerator pick_shade_left()
        {
            yield return m_color_picker.SelectLeft();
            DORNEMEXColorPickerColor our_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if(our_color != null)
            {
                our_color.shading_idx = int.Parse(m_color_picker.GetCurrentSelectedID());
                update_car();
            }
        }

        IEnumerator pick_shade_right()
        {
            yield return m_color_picker.SelectRight();
            DORNEMEXColorPickerColor our_color = m_color_picker_controls[m_paint_kit_settings_controller.GetCurrentSelectedID()];
            if (our_color != null)
            {
                our_color.shading_idx = int.Parse(m_color_picker.GetCurrentSelectedID());
                update_car();
            }
        }
        #endregion


        /// <summary>
        /// Stores the definition in player state, then snapshots the rows so HaveMadeChanges
        /// returns false until the next edit. It then saves the camera target texture and marks the
        /// custom car dirty.
        /// </summary>
        IEnumerator save_car_paint_kit()
        {
            GSProxy.playerState.SetPaintKitDefinition(m_our_paint_kit_def);
            m_paint_kit_settings_controller.SaveSnapshot();
            yield return PaintKitCarTextureBuilder.Instance.SaveCurrentCamTargetTexture(m_our_paint_kit_def);
            UICar.SetCustomCarDirty();
        }

        /// <summary>
        /// Non-coroutine overload of modify_paint_shade, used by load. It copies a stored colour's
        /// indices into a row's payload without re-rendering.
        /// </summary>
        void modify_paint_shade(string control_id, DORNEMEXColorPickerColor color)
        {
            DORNEMEXColorPickerColor our_color = m_color_picker_controls[control_id];
            if (our_color != null)
            {
                our_color.color_idx = color.color_idx;
                our_color.shading_idx = color.shading_idx;
            }
        }


        PaintKitSpriteChooserData get_decal_sprite_data(string control_id)
        {
            PaintKitSpriteChooserData our_sprite = m_sprite_picker_controls[control_id];
            return our_sprite;
        }

        /// <summary>
        /// Sets a decal row's finder and icon. A null finder or an asset_bundle_idx below 0 clears
        /// the icon.
        /// </summary>
        void set_decal_sprite_data(string control_id, PaintKitCarTextureBuilder.SpriteFinderData sprite_finder)
        {
            PaintKitSpriteChooserData our_sprite = m_sprite_picker_controls[control_id];
            if (our_sprite != null)
            {
                our_sprite.sfd = sprite_finder;
                if(sprite_finder!=null && sprite_finder.asset_bundle_idx >=0)
                    our_sprite.sprite = PaintKitCarTextureBuilder.Instance.GetDecalIconFromLoadedList(sprite_finder);
                else
                    our_sprite.sprite = null;
            }
        }

        /// <summary>
        /// Selects the Paint Scheme choice whose index the builder finds for the stored pinstripe
        /// finder.
        /// </summary>
        void find_pinstripe_selector(string control_id, PaintKitCarTextureBuilder.SpriteFinderData sprite_finder)
        {
            m_paint_kit_settings_controller.SetSubControlSelectedById(control_id, PaintKitCarTextureBuilder.Instance.FindPinstripeSpriteIdx(m_our_paint_kit_def, sprite_finder).ToString());
        }

        /// <summary>
        /// Load order matters. League, model and build_car_tables come first so the scheme row has
        /// the right choice count. The scheme is selected before show_decal_mode and the end-colour
        /// checks, since both read get_pinstripe.
        /// </summary>
        IEnumerator load_car_paint_kit(CommonPaintKitParams paint_kit_params)
        {
            PaintKitCarTextureBuilder.PaintKitDefinition loaded_paint_kit_def = GSProxy.playerState.GetPaintKitDefinition(paint_kit_params.league_type);
            m_our_paint_kit_def.league = paint_kit_params.league_type;
            m_our_paint_kit_def.model = paint_kit_params.car_model;
            build_car_tables();
            // The stored car_number is an id; GetById turns it back into the display number that
            // the Number row lists.
            m_paint_kit_settings_controller.SetSubControlSelectedById("Number", GSProxy.gameState.GetGameDataProvider().careerCarNumberList.GetById(loaded_paint_kit_def.car_number).carNumber.ToString());
            m_paint_kit_settings_controller.SetSubControlSelectedById("Rim Style", System.Enum.GetName(typeof(TireLoader.RIM_MAT_NAMES), loaded_paint_kit_def.rim_style));

            find_pinstripe_selector("Paint Scheme", loaded_paint_kit_def.pinstripe);

            show_decal_mode();
            modify_paint_shade("Base Paint", loaded_paint_kit_def.base_color);

            modify_paint_shade("Stripe 1 Start", loaded_paint_kit_def.pinstripe1_start);
            // An End colour is loaded only when that stripe of the scheme has two layers;
            // otherwise the row is set to (0, 0).
            if (get_pinstripe() >= 0 && PaintKitCarTextureBuilder.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 0) == 2)
            {
                modify_paint_shade("Stripe 1 End", loaded_paint_kit_def.pinstripe1_end);
            }
            else
            {
                modify_paint_shade("Stripe 1 End", new DORNEMEXColorPickerColor(0, 0));
            }

            modify_paint_shade("Stripe 2 Start", loaded_paint_kit_def.pinstripe2_start);
            if (get_pinstripe() >= 0 && PaintKitCarTextureBuilder.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 1) == 2)
            {
                modify_paint_shade("Stripe 2 End", loaded_paint_kit_def.pinstripe2_end);
            }
            else
            {
                modify_paint_shade("Stripe 2 End", new DORNEMEXColorPickerColor(0, 0));
            }
            
            modify_paint_shade("Stripe 3 Start", loaded_paint_kit_def.pinstripe3_start);
            if (get_pinstripe() >= 0 && PaintKitCarTextureBuilder.Instance.GetColorLayersOfPinstripe(get_pinstripe(), 2) == 2)
            {
                modify_paint_shade("Stripe 3 End", loaded_paint_kit_def.pinstripe3_end);
            }
            else
            {
                modify_paint_shade("Stripe 3 End", new DORNEMEXColorPickerColor(0, 0));
            }


            modify_paint_shade("Number Fill", loaded_paint_kit_def.car_number_color);

            set_decal_sprite_data("Hood", loaded_paint_kit_def.decals[0]);
            set_decal_sprite_data("Decklid", loaded_paint_kit_def.decals[1]);
            set_decal_sprite_data("Rear TV", loaded_paint_kit_def.decals[2]);
            set_decal_sprite_data("Rear Wheel", loaded_paint_kit_def.decals[3]);
            set_decal_sprite_data("Rear Quarter", loaded_paint_kit_def.decals[4]);

            
            m_color_picker.gameObject.SetActive(false);
            m_decal_picker.gameObject.SetActive(false);
            m_x_button_prompt.SetActive(true);

            // The screen is placed offscreen before the first render.
            yield return m_anim_system.PlayTransition(m_paint_kit_start_offscreen);

            //do this to load up our copy first:
            update_car();
            // update_car above leaves decals alone, so the loaded decals are copied from the row
            // payloads into the definition and pushed to the builder together.
            PaintKitSpriteChooserData sprite_finder = get_decal_sprite_data("Hood");
            m_our_paint_kit_def.decals[0] = sprite_finder.sfd;
            sprite_finder = get_decal_sprite_data("Decklid");
            m_our_paint_kit_def.decals[1] = sprite_finder.sfd;
            sprite_finder = get_decal_sprite_data("Rear TV");
            m_our_paint_kit_def.decals[2] = sprite_finder.sfd;
            sprite_finder = get_decal_sprite_data("Rear Wheel");
            m_our_paint_kit_def.decals[3] = sprite_finder.sfd;
            sprite_finder = get_decal_sprite_data("Rear Quarter");
            m_our_paint_kit_def.decals[4] = sprite_finder.sfd;
            PaintKitCarTextureBuilder.Instance.UpdateAllDecals(m_our_paint_kit_def);

            // Snapshot taken after every row is filled, so the loaded state counts as unchanged.
            m_paint_kit_settings_controller.SaveSnapshot();

            // Waits one frame before copying the render texture into the live texture and applying
            // it to the car.
            yield return null;
            PaintKitCarTextureBuilder.Instance.CopyRenderTextureToLiveCarTexture();

            UICar.SetPaintKitCarUp(m_our_paint_kit_def.league, (int)m_our_paint_kit_def.model, PaintKitCarTextureBuilder.Instance.GetLiveCarTexture(), CarManager.CarManager.GetRimPaintjob(get_car_rim_material()));

        }

        bool have_made_changes()
        {
            return m_paint_kit_settings_controller.ChangedFromSnapshot();
        }

        /// <summary>
        /// Setup order: definition and palette swatches, prompt components, settings rows, then
        /// handlers and animators. RegisterAction takes coroutines, RegisterImmediateAction takes
        /// plain void methods, and RegisterRequest returns a value to the sender.
        /// </summary>
        protected override void mach_init() //Use this to register your actions to the handler utility
        {
            m_our_paint_kit_def = new PaintKitCarTextureBuilder.PaintKitDefinition(CarModel.FORD, LeagueType.CUP);
            for (int i = 0; i < MachStyleSupplier.paintKitPalette.Length; i++)
            {
                m_our_colors.Add(new MachElements.MachColorSwatchListDataElement(i.ToString(), MachStyleSupplier.paintKitPalette[i]));
            }
            m_a_mui_button_prompt = m_a_button_prompt.GetComponent<MUI_ButtonPrompt>();
            m_b_mui_button_prompt = m_b_button_prompt.GetComponent<MUI_ButtonPrompt>();

            init_settings_controller();

            //Misc Actions
            m_msg_handler_registry.RegisterAction("SelectUp", select_up);
            // Handler message names are the contract with callers; renaming a string here
            // disconnects that input.
            m_msg_handler_registry.RegisterAction("SelectDown", select_down);
            m_msg_handler_registry.RegisterAction("SelectLeft", select_left);
            m_msg_handler_registry.RegisterAction("SelectRight", select_right);
            m_msg_handler_registry.RegisterRequest<string, int>("GetPayloadById", get_payload_by_id);
            m_msg_handler_registry.RegisterImmediateAction("ShowDecalMode", show_decal_mode);
            m_msg_handler_registry.RegisterImmediateAction("ShowPinstripeColors", show_pinstripe_colors_mode);
            m_msg_handler_registry.RegisterImmediateAction("HidePinstripeColors", hide_pinstripe_colors_mode);
            m_msg_handler_registry.RegisterAction("HideShowAButtonPrompt", hide_show_a_button);
            m_msg_handler_registry.RegisterAction("ChangeAButtonPromptToAccept", change_a_button_label);
            m_msg_handler_registry.RegisterRequest<bool>("DoesCurrentSelectionHaveSpriteSelector", get_payload_has_sprite_picker);
            m_msg_handler_registry.RegisterRequest<bool>("DoesCurrentSelectionHaveColorSwatch", get_payload_has_color_swatch);

            //Decal Action
            m_msg_handler_registry.RegisterAction("ModifyDecal", modify_decal);
            m_msg_handler_registry.RegisterAction("PickDecalRight", pick_decal_right);
            m_msg_handler_registry.RegisterAction("PickDecalLeft", pick_decal_left);
            m_msg_handler_registry.RegisterImmediateAction("NextDecalSet", next_decal_set);
            m_msg_handler_registry.RegisterImmediateAction("PrevDecalSet", prev_decal_set);
            m_msg_handler_registry.RegisterImmediateAction("CancelDecalSelect", cancel_decal_select);
            m_msg_handler_registry.RegisterImmediateAction("AcceptDecalSelect", accept_decal_select);
            
            //Color Action
            m_msg_handler_registry.RegisterAction<bool>("ModifyPaintColor", modify_paint_color);
            // The method group resolves to the parameterless coroutine overload of
            // modify_paint_shade, not the two-argument helper used by load.
            m_msg_handler_registry.RegisterAction("ModifyPaintShade", modify_paint_shade);
            m_msg_handler_registry.RegisterAction("CancelModifyingPaintColor", cancel_paint_swatches);
            m_msg_handler_registry.RegisterAction("AcceptModifyingPaintColor", accept_paint_swatches);
            m_msg_handler_registry.RegisterAction("PickColorRight", pick_color_right);
            m_msg_handler_registry.RegisterAction("PickColorLeft", pick_color_left);
            m_msg_handler_registry.RegisterAction("PickShadeRight", pick_shade_right);
            m_msg_handler_registry.RegisterAction("PickShadeLeft", pick_shade_left);

            //Save Car
            m_msg_handler_registry.RegisterAction("SavePaintKit", save_car_paint_kit);
            m_msg_handler_registry.RegisterAction<CommonPaintKitParams>("LoadPaintKit", load_car_paint_kit);

            m_msg_handler_registry.RegisterRequest<bool>("HaveMadeChanges", have_made_changes);


            // These state names must exist on m_screen_animator for the transitions to play.
            m_paint_kit_start_offscreen = new DORNEMEXAnimator(m_screen_animator, "PaintKit_OffScreen");
            m_paint_kit_transition_on = new DORNEMEXAnimator(m_screen_animator, "PaintKit_TransitionOn");
            m_paint_kit_transition_off = new DORNEMEXAnimator(m_screen_animator, "PaintKit_TransitionOff");
        }
    }
}
