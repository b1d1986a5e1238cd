/*
 * Records a meal entry. The user first picks an image source (camera, gallery or none) from three
 * toggles, and the constructor limits those toggles to what the device supports. Tapping a
 * meal-type button records the type, fetches an image from the chosen source if there is one, and
 * pushes a MealEditorView that is given this view. Done reads the public Meal_ fields, so anything
 * that sets them must do so before Done is called. Done then stores the entry through the data
 * model and calls the callback passed to the constructor.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using Miberio;
using SelviTro;
using System.Threading.Tasks;
namespace Daldebex
{
	public partial class AddToFoodDiaryView : RelativeLayout
	{
		/// <summary>
		/// Callback that Done calls after storing the entry; the constructor does not check it for
		/// null.
		/// </summary>
		Action done_=null;

		public enum MEAL_IMAGE_SOURCE {CAMERA,GALLERY,NONE};

		/// <summary>
		/// The constructor may move this from its CAMERA default to GALLERY or NONE, depending on
		/// which sources the device has.
		/// </summary>
		public MEAL_IMAGE_SOURCE Meal_Source=MEAL_IMAGE_SOURCE.CAMERA;
		public Miberio.IMediaFile Meal_Image=null;
		public TrackerValue.MEAL_TYPE Meal_Classification;

		public enum MEAL_GOODBAD {BAD,GOOD,NONE};
		public MEAL_GOODBAD Meal_GoodBad=MEAL_GOODBAD.GOOD;

		/// <summary>
		/// Done writes each nutrient only when it is above zero, so zero or a negative value means
		/// not recorded. For example, Meal_Fat=0 and Meal_Sugar=12.5 produce only a Meal-Sugar
		/// column.
		/// </summary>
		public double Meal_Calories=0;
		public double Meal_Fat=0;
		public double Meal_SatFat=0;
		public double Meal_VitaminK=0;
		public double Meal_Carbohydrate=0;
		public double Meal_Sugar=0;
		public double Meal_Fibre=0;
		public double Meal_Protein=0;
		public double Meal_Salt=0;
		public double Meal_CarbCount=0;
		public double Meal_InsulinCount=0;

		public string Meal_Description="";
		public bool Meal_Save=false;

		/// <summary>
		/// handler_ holds the running DoMealHandler task until its continuation clears it;
		/// handler2_ holds the pending image fetch until the finally block clears it.
		/// </summary>
		Task handler_=null;
		Task<Miberio.IMediaFile> handler2_=null;

		public string Title { get { return Vernacular.Catalog.GetString("Record Meal",null); } }
		public AddToFoodDiaryView (Action done)
		{
			Resources = Theme.GetResourceDictionary ();
			InitializeComponent ();

			done_=done;

			// If we don't have a camera then grey out the photo camera option / for test purposes on a real device
			// Also disbale gallery if we do not have access to the photo gallery and set it to none.

			if (CommonApp.CurrentCommonApp.hasCamera ())
			{
				// If there is a camera but no photo library, the gallery toggle is disabled and a
				// GALLERY choice falls back to CAMERA.
				if (!CommonApp.CurrentCommonApp.hasPhotoLibrary ())
				{
					if (Meal_Source == MEAL_IMAGE_SOURCE.GALLERY)
						Meal_Source = MEAL_IMAGE_SOURCE.CAMERA;
					_gallery.IsEnabled = false;
				}
			}
			else
			{
				// Camera is disabled
				_photo.IsEnabled = false;

				if (CommonApp.CurrentCommonApp.hasPhotoLibrary ())
				{
					if (Meal_Source == MEAL_IMAGE_SOURCE.CAMERA)
						Meal_Source = MEAL_IMAGE_SOURCE.GALLERY;
				}
				else
				{
					// Camera is disabled AND the Gallery is disabled
					_gallery.IsEnabled = false;
					// With neither source available, every toggle is disabled and the source is
					// forced to NONE.
					_text.IsEnabled = false;

					Meal_Source = MEAL_IMAGE_SOURCE.NONE;
				}
			}


			// This runs after the source is adjusted, so the toggles show the final choice.
			UpdateRadios ();

			_gallery.ToggledOn+=DoToggle;
			_text.ToggledOn+=DoToggle;
			_photo.ToggledOn+=DoToggle;

			_breakfast.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.BREAKFAST);
			_lunch.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.LUNCH);
			_dinner.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.DINNER);
			_alcohol.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.ALCOHOL);
			_soft.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.SOFTDRINK);
			_snack.OnClickEvent+=(sendere,o) => DoMeal(TrackerValue.MEAL_TYPE.SNACK);
		}


		/// <summary>
		/// Each toggle compares against a different enum value, so exactly one of them is on.
		/// </summary>
		void UpdateRadios()
		{
			_text.IsOn=(Meal_Source==MEAL_IMAGE_SOURCE.NONE);
			_photo.IsOn=(Meal_Source==MEAL_IMAGE_SOURCE.CAMERA);
			_gallery.IsOn=(Meal_Source==MEAL_IMAGE_SOURCE.GALLERY);
		}

        ~AddToFoodDiaryView()
        {
            CommonApp.CurrentCommonApp.Log ("Destructor called for AddToFoodDiaryView");
        }


        /// <summary>
        /// The task is not awaited here; the continuation clears handler_ and logs any fault, so
        /// the exception is not left unobserved.
        /// </summary>
        void DoMeal(TrackerValue.MEAL_TYPE meal_type)
        {
            handler_ = DoMealHandler(meal_type);

            handler_.ContinueWith((t) =>
            {
                handler_ = null;

                if (t.IsFaulted)
                    CommonApp.CurrentCommonApp.Log("Ignored task faulted with {0}", t.Exception.Message);
            });
        }


        async Task DoMealHandler(TrackerValue.MEAL_TYPE meal_type)
        {
            

            Meal_Classification = meal_type;
            Meal_Image = null;
            // With source NONE, handler2_ stays null, no fetch is awaited, and the editor opens
            // with no image.
            handler2_ = null;

            try
            {
                if (Meal_Source == MEAL_IMAGE_SOURCE.CAMERA)
                    handler2_ = CommonApp.CurrentCommonApp.getCameraImage();

                if (Meal_Source == MEAL_IMAGE_SOURCE.GALLERY)
                    handler2_ = CommonApp.CurrentCommonApp.getGalleryImage();

                if (handler2_!=null)
                    Meal_Image = await handler2_;

                // The type test is false for null, so this tells whether the picker returned a
                // file.
                if (Meal_Image is Miberio.IMediaFile)
                {
                    CommonApp.CurrentCommonApp.Log("Have Food media file");
                }
                else
                {
                    CommonApp.CurrentCommonApp.Log("No Food media file");
                }

            
                // If the image fetch throws, this push is skipped and DoMeal's continuation logs
                // the fault.
                CommonApp.CurrentCommonApp.PushDirect (new MealEditorView (this),Direction.HORIZONTAL);
            }
            finally
            {
                handler2_ = null;
            }

        }

		void DoToggle(object sender,EventArgs e)
		{
			// A sender that is not a PinkBlueImageButton is ignored and leaves the source
			// unchanged.
			PinkBlueImageButton s = sender as PinkBlueImageButton;
			if (s is PinkBlueImageButton)
			{
				if (s==_photo)
					Meal_Source=MEAL_IMAGE_SOURCE.CAMERA;
				if (s==_gallery)
					Meal_Source=MEAL_IMAGE_SOURCE.GALLERY;
				if (s==_text)
					Meal_Source=MEAL_IMAGE_SOURCE.NONE;
				UpdateRadios();
			}
		}

		public void Done()
		{
			DateTime dt=DateTime.UtcNow;

			Dictionary<string,object> cols=new Dictionary<string,object>();

			if (Meal_Calories>0)
				cols.Add("Meal-Calories", Meal_Calories);
			if (Meal_Fat>0)
				cols.Add("Meal-Fat", Meal_Fat);
			if (Meal_VitaminK>0)
				cols.Add("Meal-Vitamin-K", Meal_VitaminK);
			if (Meal_SatFat>0)
				cols.Add("Meal-Saturated-Fat", Meal_SatFat);
			if (Meal_Carbohydrate>0)
				cols.Add("Meal-Carbohydrate",Meal_Carbohydrate);
			if (Meal_Sugar>0)
				cols.Add("Meal-Sugar",Meal_Sugar);
			if (Meal_Fibre>0)
				cols.Add("Meal-Fibre",Meal_Fibre);
			if (Meal_Protein>0)
				cols.Add("Meal-Protein",Meal_Protein);
			if (Meal_Salt>0)
				cols.Add("Meal-Salt",Meal_Salt);
			if (Meal_CarbCount>0)
				cols.Add("Meal-Carb-Count",Meal_CarbCount);
			if (Meal_InsulinCount>0)
				cols.Add("Meal-Insulin-Count",Meal_InsulinCount);
			if (Meal_Image is Miberio.IMediaFile)
				cols.Add("Meal-Image",Meal_Image.getBase64 ());

			// The classification is always stored, as the integer value of its enum.
			cols.Add("Meal-Classification", (int)Meal_Classification);

			// With MEAL_GOODBAD.NONE, neither a Good-Meal nor a Bad-Meal column is added.
			if (Meal_GoodBad == MEAL_GOODBAD.GOOD)
				cols.Add ("Good-Meal",1);

			if (Meal_GoodBad == MEAL_GOODBAD.BAD)
				cols.Add ("Bad-Meal",1);

			if (!string.IsNullOrWhiteSpace (Meal_Description))
				cols.Add ("Meal-Description", Meal_Description);

			if (Meal_Save)
			{
				cols.Add ("Meal-Save-Tag", 1);
			}

			// The same UTC time is passed for both timestamps, and every call gets a new Guid, so
			// calling Done twice stores two separate entries.
			CommonApp.CurrentCommonApp.getDataModel().SetData(SourceName.Application,Guid.NewGuid(),dt,dt,null,cols,true);

			done_ ();
        }

        /// <summary>
        /// string.Format runs before the catalog lookup, so the lookup key already contains the
        /// translated title. A new Action is created on every get.
        /// </summary>
        public Action HelpAction { get { return new Action(() => CommonApp.CurrentCommonApp.PushDirect(WebFactory.MakeWebPage("help/#/food", Vernacular.Catalog.GetString(string.Format("{0} Help", Title)), null, null, null, null, null), Direction.HORIZONTAL)); } }

	}
}
