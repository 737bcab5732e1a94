/*
 * Builds and runs the store screen from the platform marketplace's product list. During init a
 * fixed pool of button views is made to match the menu's visible size. update_store then turns
 * each product into a STORE_ITEM and a menu data element whose int payload is that product's
 * index, padding the list with blank rows. The handler drives the screen through registered
 * messages: SelectUp and SelectDown move the vertical menu, GetSelectedPayload reads the index,
 * SetStoreData fills the image, title, info and price panel for that index, and SelectStoreItem
 * opens the product page. m_has_store_items, set by update_store, gates the menu's selection and
 * transition calls so that an empty store does nothing.
 */
namespace DORNEMEX.UI.Screens.Common_Store
{
    using DORNEMEX.UI.ElementControllers.MachElementControllers;
    using DORNEMEX.UI.Elements;
    using DORNEMEX.UI.Elements.MachElements;
    using DORNEMEX.UI.MachUI;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public class Common_Store : AMachScreen
    {
        [SerializeField]
        private MachStoreVerticalMenuController m_vertical_menu;
        [SerializeField]
        private Mach_DLCButton m_button_prefab;
        [SerializeField]
        private Transform m_button_attach_point;
        [SerializeField]
        private Sprite m_override_graphic_for_small_store_pic;
        [SerializeField]
        private Image m_cur_store_image;
        [SerializeField]
        private Text m_cur_store_title;
        [SerializeField]
        private Text m_cur_store_info;
        [SerializeField]
        private Text m_cur_store_price;
        [SerializeField]
        private MUI_ButtonPrompt m_store_button_prompt;
        [SerializeField]
        private Animator m_screen_animator;
        /// <summary>
        /// Data list handed to the menu: one element per product in product order, followed by any
        /// blank rows.
        /// </summary>
        private List<MachStoreMenuDataElement> m_store_menu_data_list = new List<MachStoreMenuDataElement>();
        /// <summary>
        /// Button views created once in mach_init and handed to the menu. Its count equals the
        /// menu's visible list size.
        /// </summary>
        private List<Mach_DLCButton> m_store_menu_display_list = new List<Mach_DLCButton>();
        private bool m_has_store_items;
        /// <summary>
        /// Parallel to the product entries of m_store_menu_data_list, so a real row's payload
        /// indexes straight into this list.
        /// </summary>
        private List<STORE_ITEM> m_store_items = new List<STORE_ITEM>();
        private DORNEMEXAnimator store_screen_transition_on;
        private DORNEMEXAnimator store_screen_transition_off;

        /// <summary>
        /// Per-product details shown in the side panel, plus the id used to open the product page.
        /// </summary>
        public class STORE_ITEM
        {
            public Sprite store_image;
            public string store_title;
            public string store_info;
            public string store_price;
            public MarketplaceProductPlatformId product_platform_id;
        }

        /// <summary>
        /// Fills the detail panel for one product index. Indexes outside the item list, such as the
        /// -1 payload of a blank row or of an empty store, leave the panel unchanged.
        /// </summary>
        private void set_store_data(int store_idx)
        {
            if ((store_idx >= 0) && (store_idx < this.m_store_items.Count))
            {
                // Images under 240 in both width and height are swapped for the override graphic.
                // For example, 200x200 uses the override, while 300x200 keeps the product image
                // because its width is not under 240.
                if ((this.m_store_items[store_idx].store_image.texture.width < 240.0) && (this.m_store_items[store_idx].store_image.texture.height < 240.0))
                    this.m_cur_store_image.sprite = this.m_override_graphic_for_small_store_pic;
                else
                    this.m_cur_store_image.sprite = this.m_store_items[store_idx].store_image;

                this.m_cur_store_title.text = this.m_store_items[store_idx].store_title;
                this.m_cur_store_info.text = this.m_store_items[store_idx].store_info;
                this.m_cur_store_price.text = this.m_store_items[store_idx].store_price;
            }
        }

        /// <summary>
        /// Moves the menu only once it has been initialized; with no products the coroutine ends at
        /// once.
        /// </summary>
        private IEnumerator select_up()
        {
            if (this.m_has_store_items)
            {
                yield return this.m_vertical_menu.SelectUp();
            }
        }

        private IEnumerator select_down()
        {
            if (this.m_has_store_items)
            {
                yield return this.m_vertical_menu.SelectDown();
            }
        }

        /// <summary>
        /// Real rows return their product index and blank rows return -1. Without items it returns
        /// -1 without touching the menu.
        /// </summary>
        private int get_selected_payload()
        {
            if (this.m_has_store_items)
                return this.m_vertical_menu.GetSelectedPayload<int>();
            else
                return -1;
        }

        private IEnumerator select_store_item()
        {
            if (this.m_has_store_items)
            {
                int selected_item = this.get_selected_payload();
                // The range check skips blank rows (payload -1), so only real products open a
                // page.
                if ((selected_item >= 0) && (selected_item < this.m_store_items.Count))
                {
                    STORE_ITEM selected_elem = this.m_store_items[ selected_item ];
                    // The action waits for the marketplace's product page coroutine before it
                    // finishes.
                    yield return PlatformProxy.platformUserFeatures.GetMarketplace().ViewProductPage(selected_elem.product_platform_id);
                }
            }
        }

        /// <summary>
        /// Makes one button from the prefab under the attach point. Local position and scale are
        /// reset after reparenting so the button sits at the attach point's origin at unit scale.
        /// </summary>
        private Mach_DLCButton instantiate_vertical_button()
        {
            Mach_DLCButton button = UnityEngine.Object.Instantiate<Mach_DLCButton>(this.m_button_prefab);
            button.transform.SetParent(this.m_button_attach_point);
            button.transform.localPosition = Vector3.zero;
            button.transform.localScale = Vector3.one;
            return button;
        }

        /// <summary>
        /// Real row whose id is the payload as text, so row 0 has id "0", which update_store uses
        /// as the initial selection.
        /// </summary>
        private MachStoreMenuDataElement make_data_element(string title, Sprite store_pic, bool purchased, int payload)
        {
            MachStoreMenuDataElement blank1 = new MachStoreMenuDataElement(payload.ToString(), title, store_pic, purchased, true, true, true);
            blank1.SetPayload<int>(payload);
            return blank1;
        }

        /// <summary>
        /// Blank filler row with empty text, no image and payload -1, so the selection code treats
        /// it as no product.
        /// </summary>
        private MachStoreMenuDataElement make_blank_data_element()
        {
            MachStoreMenuDataElement blank1 = new MachStoreMenuDataElement(string.Empty, string.Empty, null, false, false, false, true);
            blank1.SetPayload<int>(-1);
            return blank1;
        }

        /// <summary>
        /// Refreshes the panel for the current selection and sets the prompt text with the
        /// marketplace's name. It then starts the decoration animation without yielding on it, and
        /// waits for the menu transition only if there are items.
        /// </summary>
        protected override IEnumerator mach_transition_on()
        {
            this.set_store_data(this.get_selected_payload());
            this.m_store_button_prompt.SetButtonPromptText("View on the " + PlatformProxy.platformUserFeatures.GetMarketplace().GetMarketplaceName());
            this.m_anim_system.PlayDecoration(this.store_screen_transition_on);
            if (this.m_has_store_items)
            {
                yield return this.m_vertical_menu.TransitionOn();
            }
        }

        /// <summary>
        /// Mirrors transition on: the decoration starts without yielding, and the menu transition
        /// is waited on only when items exist.
        /// </summary>
        protected override IEnumerator mach_transition_off()
        {
            this.m_anim_system.PlayDecoration(this.store_screen_transition_off);
            if (this.m_has_store_items)
            {
                yield return this.m_vertical_menu.TransitionOff();
            }
        }

        /// <summary>
        /// Rebuilds both lists from the marketplace's current products and pads the menu data to
        /// the visible size. The menu is initialized only when at least one product exists.
        /// </summary>
        private void update_store()
        {
            MarketplaceProduct[] products = PlatformProxy.platformUserFeatures.GetMarketplace().GetProducts();
            this.m_store_menu_data_list.Clear();
            this.m_store_items.Clear();
            for (int n = 0; n < products.Length; n++)
            {
                STORE_ITEM item = new STORE_ITEM();
                // Wraps the whole product texture in a sprite with a centered pivot; for a 512x256
                // texture the rect is (0, 0, 512, 256).
                item.store_image = Sprite.Create(products[n].image, new Rect(0f, 0f, (float)products[n].image.width, (float)products[n].image.height), new Vector2(0.5f, 0.5f));
                item.store_title = products[n].name;
                item.store_info = products[n].description;
                item.store_price = products[n].price;
                item.product_platform_id = products[n].id;
                bool purchased = false;
                this.m_store_items.Add(item);
                // The payload n is the index of the item just added to m_store_items, which keeps
                // payloads and item indexes in step.
                this.m_store_menu_data_list.Add(this.make_data_element(products[n].name, item.store_image, purchased, n));
            }
            // Padding example: a visible size of 5 with 2 products adds 3 blank rows, giving 5
            // entries; with 7 products nothing is added.
            if (this.m_store_menu_data_list.Count < this.m_vertical_menu.GetVisibleListSize())
            {
                int num2 = this.m_vertical_menu.GetVisibleListSize() - this.m_store_menu_data_list.Count;
                for (int n = 0; n < num2; n++)
                    this.m_store_menu_data_list.Add(this.make_blank_data_element());
            }
            string id = "0";
            // Shows product 0 at once. With no products, index 0 is out of range and the panel is
            // left as it is.
            this.set_store_data(0);
            // With no products the menu is never initialized and m_has_store_items stays false,
            // which turns the selection and transition methods into no-ops.
            if (products.Length > 0)
            {
                this.m_vertical_menu.Initialize(this.m_store_menu_data_list, this.m_store_menu_display_list, id, this.m_anim_system);
                this.m_has_store_items = true;
            }
            else
                this.m_has_store_items = false;
        }

        /// <summary>
        /// Order matters here: the button pool must exist before update_store passes it to the
        /// menu.
        /// </summary>
        protected override void mach_init()
        {
            this.m_has_store_items = false;
            this.m_msg_handler_registry.RegisterAction("SelectDown", new MessageHandlerRegistry.CrtAction(this.select_down));
            this.m_msg_handler_registry.RegisterAction("SelectUp", new MessageHandlerRegistry.CrtAction(this.select_up));
            this.m_msg_handler_registry.RegisterImmediateAction<int>("SetStoreData", new Action<int>(this.set_store_data));
            this.m_msg_handler_registry.RegisterRequest<int>("GetSelectedPayload", new Func<int>(this.get_selected_payload));
            this.m_msg_handler_registry.RegisterAction("SelectStoreItem", new MessageHandlerRegistry.CrtAction(this.select_store_item));
            // The pool holds one button per visible row, however many products there are.
            for (int i = 0; i < this.m_vertical_menu.GetVisibleListSize(); i++)
                this.m_store_menu_display_list.Add(this.instantiate_vertical_button());

            this.update_store();
            // The transition animators are created after update_store and are first used by the
            // transition methods.
            this.store_screen_transition_on = new DORNEMEXAnimator(this.m_screen_animator, "MachNews_TransitionOn", false);
            this.store_screen_transition_off = new DORNEMEXAnimator(this.m_screen_animator, "MachNews_TransitionOff", false);
        }
    }

}
