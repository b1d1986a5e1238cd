/*
 * Builds the app's top-level shell: a menu pane (Master) holding an OuterMenuWrapper and a content
 * pane (Detail) holding an OuterViewWrapper. Navigation, banner, badge and indicator calls are
 * passed on to these wrappers by casting Detail or Master. Every forwarding method therefore
 * relies on those two properties still holding the wrappers set in the constructor. SetRoot and
 * SetOverride/ClearOverride update both wrappers together, so the menu's selected route stays in
 * step with the page shown.
 */
using System;
using Xamarin.Forms;
using System.Threading.Tasks;

namespace Miberio
{
    public class Activ8MasterDetailPage : MasterDetailPage
    {
        public Activ8MasterDetailPage() : base()
        {
            // Swiping to open the menu is turned off, so the menu opens only when IsPresented is
            // set, as ToggleMenu and CloseMenu do.
            IsGestureEnabled = false;

            Detail = new OuterViewWrapper();

            Master = new OuterMenuWrapper();

            // On Android the menu pops over the content, and each open or close tells the content
            // wrapper so its accessibility can follow the menu state.
            if (Device.RuntimePlatform == "Android")
            {
                MasterBehavior = MasterBehavior.Popover;
                IsPresentedChanged += MenuTapped;
            }

            IsPresented = false;

            // Unpark casts Detail, so it can only run after Detail has been assigned above.
            Unpark();
        }

        /// <summary>
        /// Passes the negation of IsPresented: while the menu is shown this passes false, and once
        /// it closes it passes true.
        /// </summary>
        void MenuTapped(object sender, EventArgs args)
        {
            (this.Detail as OuterViewWrapper).UpdateMenuAccessibility(!this.IsPresented);
        }

        public void EnableBanner(bool enabled)
        {
            (this.Detail as OuterViewWrapper).EnableBanner(enabled);
        }

        public void CloseMenu()
        {
            IsPresented = false;
        }

        public void ToggleMenu()
        {
            IsPresented = !IsPresented;
        }

        public void UpdateUploadIndicator()
        {
            (this.Detail as OuterViewWrapper).UpdateUploadIndicator();
        }

        public Task Push(View view, Direction dir)
        {
            return (this.Detail as OuterViewWrapper).Push(view, dir);
        }

        public Task Replace(View view, Direction dir)
        {
            return (this.Detail as OuterViewWrapper).Replace(view, dir);
        }


        public View TopView()
        {
            return (this.Detail as OuterViewWrapper).TopView();
        }

        public Task Pop()
        {
            return (this.Detail as OuterViewWrapper).Pop(); ;
        }

        public void Unpark()
        {
            (this.Detail as OuterViewWrapper).Unpark();
        }

        public void Park()
        {
            (this.Detail as OuterViewWrapper).Park();
        }

        /// <summary>
        /// Closes the menu, optionally drops any override on both panes, installs a new menu only
        /// when one is given, and marks route as selected in the current menu. It then awaits the
        /// content root change, so the returned task finishes only after the new page is in place.
        /// </summary>
        public async Task SetRoot(View view, String route, View new_menu, bool clear_override = true)
        {
            IsPresented = false;
            if (clear_override)
            {
                (this.Master as OuterMenuWrapper).ClearOverride();
                (this.Detail as OuterViewWrapper).ClearOverride();
            }

            if (new_menu != null)
            {
                (this.Master as OuterMenuWrapper).SetRoot(new_menu);
            }
            (this.Master as OuterMenuWrapper).TopSelected(route);

            await (this.Detail as OuterViewWrapper).SetRoot(view);
        }

        private Page overridden_;

        /// <summary>
        /// overridden_ is read only by ClearOverride's null test, so here it marks that an override
        /// is active. The menu must also implement IMenu, or the cast below yields null.
        /// </summary>
        public void SetOverride(View menu, View page, String route = null)
        {
            overridden_ = this.Master;
            
            (this.Detail as OuterViewWrapper).SetOverride(page);

            (this.Master as OuterMenuWrapper).SetOverride(menu);
            (menu as IMenu).TopSelected(route);
        }

        /// <summary>
        /// Does nothing unless SetOverride has run since the last clear, so a repeated call has no
        /// further effect.
        /// </summary>
        public void ClearOverride()
        {
            if (overridden_ != null)
            {
                (this.Master as OuterMenuWrapper).ClearOverride();
                (this.Detail as OuterViewWrapper).ClearOverride();

                overridden_ = null;
            }
        }

        public bool Back()
        {
            return (this.Detail as OuterViewWrapper).Back();
        }

        public void SetNotificationBadge(bool badged)
        {
            (this.Detail as OuterViewWrapper).SetNotificationBadge(badged);
        }
    }
}
