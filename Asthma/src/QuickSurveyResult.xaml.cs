using System.Collections.Generic;
using System.Reflection;
using Xamarin.Forms;
using Miberio;
using Vernacular;

namespace Asthma
{

    /// <summary>
    /// This displays the final of the daily survey results and updates the data model
    /// </summary>
	public partial class QuickSurveyResult : ScrollView
	{
        private Assembly assembly_;

        /// <summary>
        /// Building this screen records today's survey as completed. Each construction writes a new
        /// record under a fresh Guid, so showing the screen twice stores two records.
        /// </summary>
        public QuickSurveyResult ()
        {
            // Must run before InitializeComponent, because the XAML looks up PageBGColor and
            // PageHeaderTextColor as StaticResource, and those keys come from this dictionary.
            Resources = Theme.GetResourceDictionary();
            InitializeComponent();

            // Taken once so the uploaded and created times are identical.
            System.DateTime now = System.DateTime.Now;   // use the same time for everything
            Miberio.DataModel model = CommonApp.CurrentCommonApp.getDataModel();

            // The user has completed the survey, update the data model to reflect that
            model.SetData(
                "app",  // partition
                System.Guid.NewGuid(),    // userId
                now,    //uploadedDateTime - when the data should be sent to the server (may not be the same as createdDateTime (when the data was taken)
                now,    // createdDateTime
                null,   // startTime - only used if the data object involves a range, e.g. running for 15 minutes
                new Dictionary <string, object> {{"Asthma-Quick-Survey", new Dictionary<string,bool> {{ "daily_survey_completed", true}}}}, //The state data to upload
                true,   //hasPicture - whether the data object has a picture (large number of bits) in it
                null,   // picURL - if the above is true, then the URL for the picture
                -1,     // reportingPeriod - minutes over which this survey is accumulated - left at the default of -1
                null,   // use the default wConnection instance
                false   // save object locally only
                );

            //The assembly is used to grab resources from the final application for displaying on the UI (images, sounds, etc.)
            assembly_ = typeof(Asthma.AsthmaApp).GetTypeInfo().Assembly;

            //set a callback on the "Finish Survey" button
            _next.Clicked += (object sender, System.EventArgs e) => {
                assembly_ = typeof(Asthma.AsthmaApp).GetTypeInfo().Assembly;
                // Returns straight to the root screen rather than stepping back through the survey
                // pages.
                CommonApp.CurrentCommonApp.PopDirect();    // pop back to the root
            };



        }

        /// <summary>
        /// Returns the title of this current panel
        /// </summary>
        public string Title
        {
            // The lookup runs on every read, so the title follows the active Vernacular catalog.
            get { return Vernacular.Catalog.GetString("Daily Asthma Survey: Result"); }
        }}
}
