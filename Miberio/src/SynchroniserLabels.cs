/*
 * Turns a synchroniser state into a localised status label for display, looking each text up
 * through the Vernacular catalog.
 */
namespace Miberio
{
    public static class SynchroniserLabels
    {
        /// <summary>
        /// Each case returns at once, so the switch needs no break statements, and several states
        /// share the same text.
        /// </summary>
        public static string LabelForState(SynchroniserState state)
        {
            switch (state)
            {

                case SynchroniserState.DISABLED:
                    return Vernacular.Catalog.GetString("Waiting to Start");

                case SynchroniserState.DOWNLOADING:
                    return Vernacular.Catalog.GetString("Downloading Old Data");

                case SynchroniserState.REGISTERING:
                    return Vernacular.Catalog.GetString("Registering");

                case SynchroniserState.IDLE:
                    return Vernacular.Catalog.GetString("Idle");

                case SynchroniserState.UPDATING_PARMS:
                    return Vernacular.Catalog.GetString("Downloading New Settings");

                // Tracker updates reuse the parameter-update text, so users see both phases as
                // downloading new settings.
                case SynchroniserState.UPDATING_TRACKERS:
                    return Vernacular.Catalog.GetString("Downloading New Settings");


                case SynchroniserState.UPDATING_EVENTS:
                    return Vernacular.Catalog.GetString("Downloading New Data");

                case SynchroniserState.UPDATING_AVATAR:
                    return Vernacular.Catalog.GetString("Checking Avatar");

                case SynchroniserState.UPLOADING_EVENTS:
                    return Vernacular.Catalog.GetString("Uploading Data");

                case SynchroniserState.UPLOADING_PARMS:
                    return Vernacular.Catalog.GetString("Uploading Settings");

                case SynchroniserState.NOT_AUTHED:
                    return Vernacular.Catalog.GetString("Password Required");

                // The label tells the user to retry later, but this method itself schedules no
                // retry.
                case SynchroniserState.NETWORK_ERROR:
                    return Vernacular.Catalog.GetString("Network Error - Retry Later");
       
            case SynchroniserState.TANDC_INVALID:
                return Vernacular.Catalog.GetString("Terms and Conditions invalid");

            // Any state without its own case above, including values added to the enum later,
            // lands here and reads as upload disabled.
            default:
                    return Vernacular.Catalog.GetString("Upload Disabled");

            }
        }
    }
}
