namespace Miberio
{
    public interface IEditorDelegate
    {
        /*
        * Called when someone taps 'Edit' to have a value stored in the UserData
        * Passes who is calling us, so that a single delegate may be used to edit many different things.
        * Return the value to be edited back, or null if the value is undefined.
        */
        double? GetValue(GenericEditor context, double? def);

        /*
        * Called when someone taps 'OK' to save the value into the UserData
        * Passes who is calling us, so that a single delegate may be used to edit many different things.
        * The passed value is bounds checked
        * The return value from this method is the actual value it was set to
        * (imagine UserData having a pre-programmed min/max and the function returning this)
        */
        double SetValue(GenericEditor context, double value);

        /// <summary>
        /// Called when the editor closes so the delegate can let go of what it holds.
        /// </summary>
        void Shutdown();
    }
}
