/*
 * Holds the string names of the app's routes as constants, so code that navigates or switches on a
 * route shares one spelling.
 */
namespace Asthma
{
    /// <summary>
    /// The values mix hyphens and underscores, for example "record-meal" and "medication_low", so
    /// any route text must match exactly. Because these are const, their values are compiled into
    /// every assembly that uses them, and changing one means rebuilding those callers.
    /// </summary>
    public sealed class Routes
    {
        public const string DASHBOARD = "dashboard";
        public const string STYLE_CHECK = "style-check";
        public const string LOGIN = "login";
        public const string LOGOUT = "logout";
        public const string NETWORK = "network";
        public const string REWARDS = "rewards";
        public const string REWARDS_CARER = "rewards-carer";
        public const string MESSAGES = "messages";
        public const string LEARN = "learn";
        public const string REGISTER = "register";
        public const string PUFFCLICKER = "puffclicker";
        public const string SURVEY = "survey";
        public const string SURVEYPLUS12 = "surveyplus12";
        public const string QUICKSURVEY = "quicksurvey";
        public const string MEDICATION = "medication";
        public const string CAREPLAN = "careplan";
        public const string GRAPHS = "graphs";
        public const string RECORD_MEAL = "record-meal";
        public const string MANUAL_DATA = "manual-data";
        public const string UPLOAD = "upload";
        public const string FOOD = "food";
        public const string GROUPS = "groups";
        public const string ADVENTURES = "adventures";
        public const string POST = "post";
        public const string SHOP = "shop";
        public const string CLINIC_REPORT = "clinicreport";
        public const string SETTINGS = "settings";
        public const string CHILDS_SETTINGS = "childs-settings";
        public const string CARER_SETTINGS = "carer-settings";
        public const string CAREE_SETTINGS_DIRECT = "caree-settings-direct";
        public const string CAREE_CHOICE = "caree-choice";
        public const string MANAGE_FAMILY = "manage-family";
        public const string HELP = "help";
        public const string MEDICATION_PRESCRIPTION = "medication_prescription";
        public const string MEDICATION_LOW = "medication_low";
        public const string MEDICATION_BATCH = "medication_batch";
        public const string MEASUREMENT = "measurement";
        public const string LESSON = "lesson";
        public const string BARCODE = "bar-code";
        public const string SUBSCRIPTION = "subscription";
        public const string TANDC = "tandc";
        public const string LEARNMORE = "learnmore";
    }
}
