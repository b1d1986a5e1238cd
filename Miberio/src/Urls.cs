/*
 * Holds the base addresses, file names and feature switches the app uses for its API, web pages,
 * terms checks and firmware info. The static fields can be reassigned at run time, while the const
 * entries are fixed at compile time.
 */
using System;

namespace Miberio
{
	public static class Urls
	{
		public static String ApiUrl = "https://api.healthdata.example";
		public static String WebUrl = "https://data.healthdata.example";
		public static String ProbeUrl = "data.healthdata.example";
        /// <summary>
        /// Computed once at type initialization from the field values at that moment, so
        /// reassigning WebUrl or ApiUrl later does not change WebAppUrl or ImgUrl.
        /// </summary>
        public static String WebAppUrl = WebUrl + "/app/";
        public static String ImgUrl = ApiUrl;
		/// <summary>
		/// The terms-and-conditions version file that DataModel checks.
		/// </summary>
		public static String TermsUrl = "https://www.healthtracker.example/terms_management.xml";

		public static Boolean EnablePush = true;
		public static Boolean EnableTermsConditionsCheck = true;


		/// <summary>
		/// Base folder for firmware files; the info names below are bare file names with no folder,
		/// unlike TERMS_CONDITIONS_INFO, which is a full address.
		/// </summary>
		public const String FIRMWARE_BASE =
			"https://www.healthdata.example/assets/content/files/bb2firmware/";
		public const String BB2_TEST_FIRMWARE_INFO =
			"version_app4_test.xml";
		public const String BB2_RELEASE_FIRMWARE_INFO =
			"version_app4.xml";
		public const String PFP_TEST_FIRMWARE_INFO =
			"pfp_version_app4_test.xml";
		public const String PFP_RELEASE_FIRMWARE_INFO =
			"pfp_version_app4.xml";
		public const String TERMS_CONDITIONS_INFO =
			"https://www.healthdata.example/terms_management.xml";
	}
}
