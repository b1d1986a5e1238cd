using System.Collections.Generic;

namespace Miberio
{
    /// <summary>
    /// These values are matched by name against the strings passed to PermissionChanged, so
    /// renaming one changes which permission it matches.
    /// </summary>
    public enum UserAppPermissions
    {
        /// <summary>
        /// Allow editing / dragging to new time the edit prescriptions and manual trackers and steps tiles.
        /// </summary>
        DASHBOARD_EDIT,
        /// <summary>
        /// Allow adding new actions to plan. Not removing. This is why we collapse on one item at a time,
        /// </summary>
        CAREPLAN_EDIT,
        /// <summary>
        /// An Admin level option that allows no editing on prescriptions and lots of stuff on settings windows
        /// </summary>
        SETTINGS_EDIT,
        /// <summary>
        /// Dont allow users to create their own trackers, The ones the server provides as available are always available.
        /// </summary>
        USE_CUSTOM_TRACKERS,
        /// <summary>
        /// This - if given to users - allows users to exit whenever they like. This used to be a paid-for option for users and will almost certainly mean you would then need to allow payments.
        /// </summary>
        OVERRIDE_LOGOUT
    }

    /// <summary>
    /// Permissions come as a set of strings, not as this enum, so names that the enum does not list
    /// can still come through.
    /// </summary>
    public interface IPermissionChangedSubscriber
    {
        /// <summary>
        /// On the user's dashboard we add and remove bits and we enable and disable bits when permissions change. Always when user is saved or when the user app downloads for example. 
        /// The app hosting page contains instructions on what to do for each type and you can add new ones to your hearts content in the hosting page for the pages you have as well as here. This permission provider has no fixed options
        /// Any dialogs are altered on load so any dialogs showing will need to be closed and shown again (they will have the same data of course.
        /// </summary>
        void PermissionChanged(System.Collections.Generic.ISet<string> permissions);
    }
}
