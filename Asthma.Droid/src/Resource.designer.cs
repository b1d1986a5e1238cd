#pragma warning disable 1591

namespace Asthma.Droid
{
	
	
	/// <summary>
	///  Auto-generated class for accessing resources with identifiers
	/// </summary>
	public partial class Resource
	{
		
		public partial class String
		{
			
			public const int Vernacular_P0_0 = 2131361873;
			
			public const int Vernacular_P0_1 = 2131361874;
			
			public const int Vernacular_P0_100secondstogo4646 = 2131361875;
			
			public const int Vernacular_P0_1046 = 2131361876;
			
			public const int Vernacular_P0_1146 = 2131361877;
			
			public const int Vernacular_P0_1230125 = 2131361878;
			
			public const int Vernacular_P0_12301251231125 = 2131361879;
			
			public const int Vernacular_P0_123012546123112546123212546 = 2131361880;
			
			public const int Vernacular_P0_12301254712311251232125 = 2131361881;
			
			public const int Vernacular_P0_12301258594101231125 = 2131361882;
			
			public const int Vernacular_P0_1230125Help = 2131361886;
			
			public const int Vernacular_P0_1230125PairingHelp = 2131361888;
			
			public const int Vernacular_P0_1230125dayago = 2131361883;
			
			public const int Vernacular_P0_1230125notrecorded = 2131361887;
			
			public const int Vernacular_P0_1230125secondstogo464646 = 2131361889;
			
			public const int Vernacular_P0_1230125teststogo = 2131361890;
			
			public const int Vernacular_P0_1230125testtogo = 2131361891;
			
			public const int Vernacular_P0_1230125today461231125 = 2131361894;
			
			public const int Vernacular_P0_12305837d125859412315837d125123058MMMyyyy125 = 2131361895;
			
			public const int Vernacular_P0_12305837dMMMyyyy125859412315837dMMMyyyy125 = 2131361896;
			
			public const int Vernacular_P0_123058D212558123158D2125 = 2131361897;
			
			public const int Vernacular_P0_123058D2125hours123158D2125minutes = 2131361898;
			
			public const int Vernacular_P0_123058F01251231125123258F11251233125 = 2131361901;
			
			public const int Vernacular_P0_123058dMMM125123058HH58mm1258594123158HH58mm125 = 2131361899;
			
			public const int Vernacular_P0_123058dMMMHH58mm1258594123158dMMMHH58mm125 = 2131361900;
			
			public const int Vernacular_P0_1246 = 2131361902;
			
			public const int Vernacular_P0_1346 = 2131361903;
			
			public const int Vernacular_P0_1446 = 2131361904;
			
			public const int Vernacular_P0_146 = 2131361905;
			
			public const int Vernacular_P0_15047200puffsremaining = 2131361906;
			
			public const int Vernacular_P0_1546 = 2131361907;
			
			public const int Vernacular_P0_15812301251231125over123212546 = 2131361908;
			
			public const int Vernacular_P0_1581230125123158F012546 = 2131361909;
			
			public const int Vernacular_P0_158123012546123112546 = 2131361910;
			
			public const int Vernacular_P0_158123012546123158F012546 = 2131361911;
			
			public const int Vernacular_P0_158Norecording46 = 2131361912;
			
			public const int Vernacular_P0_158Notrecorded46 = 2131361913;
			
			public const int Vernacular_P0_1646 = 2131361914;
			
			public const int Vernacular_P0_1746 = 2131361915;
			
			public const int Vernacular_P0_1846 = 2131361916;
			
			public const int Vernacular_P0_1946 = 2131361917;
			
			public const int Vernacular_P0_1monthago = 2131361918;
			
			public const int Vernacular_P0_1yearago = 2131361919;
			
			public const int Vernacular_P0_2 = 2131361920;
			
			public const int Vernacular_P0_2046 = 2131361921;
			
			public const int Vernacular_P0_246 = 2131361922;
			
			public const int Vernacular_P0_24h = 2131361923;
			
			public const int Vernacular_P0_25812301251231125over123212546 = 2131361924;
			
			public const int Vernacular_P0_2581230125123158F012546 = 2131361925;
			
			public const int Vernacular_P0_258123012546123112546 = 2131361926;
			
			public const int Vernacular_P0_258123012546123158F012546 = 2131361927;
			
			public const int Vernacular_P0_258Norecording46 = 2131361928;
			
			public const int Vernacular_P0_258Notrecorded46 = 2131361929;
			
			public const int Vernacular_P0_2Puffseverymorning = 2131361930;
			
			public const int Vernacular_P0_2Puffseverynight = 2131361931;
			
			public const int Vernacular_P0_2Puffswhennecessary = 2131361932;
			
			public const int Vernacular_P0_2Puffswhenneeded = 2131361933;
			
			public const int Vernacular_P0_3 = 2131361934;
			
			public const int Vernacular_P0_30 = 2131361935;
			
			public const int Vernacular_P0_30daysago58 = 2131361936;
			
			public const int Vernacular_P0_346 = 2131361937;
			
			public const int Vernacular_P0_3477tabletsremaining = 2131361938;
			
			public const int Vernacular_P0_35812301251231125over123212546 = 2131361939;
			
			public const int Vernacular_P0_3581230125123158F012546 = 2131361940;
			
			public const int Vernacular_P0_358123012546123112546 = 2131361941;
			
			public const int Vernacular_P0_358123012546123158F012546 = 2131361942;
			
			public const int Vernacular_P0_358Norecording46 = 2131361943;
			
			public const int Vernacular_P0_358Notrecorded46 = 2131361944;
			
			public const int Vernacular_P0_365 = 2131361945;
			
			public const int Vernacular_P0_365daysago58 = 2131361946;
			
			public const int Vernacular_P0_37 = 2131361947;
			
			public const int Vernacular_P0_3Teststogo = 2131361949;
			
			public const int Vernacular_P0_3monthsago = 2131361948;
			
			public const int Vernacular_P0_4 = 2131361950;
			
			public const int Vernacular_P0_40241Howmuchofaproblemisyourasthmawhenyourun44exerciseorplaysports63 = 2131361951;
			
			public const int Vernacular_P0_434745sametimeyesterday = 2131361952;
			
			public const int Vernacular_P0_446 = 2131361953;
			
			public const int Vernacular_P0_45123058F01251231125123258F11251233125 = 2131361954;
			
			public const int Vernacular_P0_5 = 2131361955;
			
			public const int Vernacular_P0_546 = 2131361956;
			
			public const int Vernacular_P0_646 = 2131361957;
			
			public const int Vernacular_P0_7 = 2131361958;
			
			public const int Vernacular_P0_746 = 2131361959;
			
			public const int Vernacular_P0_8451 = 2131361960;
			
			public const int Vernacular_P0_8457 = 2131361961;
			
			public const int Vernacular_P0_846 = 2131361962;
			
			public const int Vernacular_P0_8am = 2131361963;
			
			public const int Vernacular_P0_8pm = 2131361964;
			
			public const int Vernacular_P0_90 = 2131361965;
			
			public const int Vernacular_P0_9047200puffsremaining = 2131361966;
			
			public const int Vernacular_P0_90daysago58 = 2131361967;
			
			public const int Vernacular_P0_946 = 2131361968;
			
			public const int Vernacular_P0_AbandonTest = 2131361969;
			
			public const int Vernacular_P0_Aboutyourasthmaattack = 2131361970;
			
			public const int Vernacular_P0_MiberioBloodPressure2Monitor = 2131361971;
			
			public const int Vernacular_P0_Miberiocannotfindacameraorphotolibrarytoaccess = 2131361972;
			
			public const int Vernacular_P0_ActivatedFirmware = 2131361973;
			
			public const int Vernacular_P0_ActiveTime = 2131361974;
			
			public const int Vernacular_P0_ActiveTime1230125 = 2131361975;
			
			public const int Vernacular_P0_Activity = 2131361976;
			
			public const int Vernacular_P0_ActivityNudge = 2131361978;
			
			public const int Vernacular_P0_ActivityStatistics = 2131361979;
			
			public const int Vernacular_P0_ActivityTarget = 2131361980;
			
			public const int Vernacular_P0_ActivityTargets = 2131361981;
			
			public const int Vernacular_P0_Activityduration1230125 = 2131361977;
			
			public const int Vernacular_P0_ActualWeight581230125 = 2131361982;
			
			public const int Vernacular_P0_Add = 2131361983;
			
			public const int Vernacular_P0_AddData = 2131361987;
			
			public const int Vernacular_P0_AddWidget = 2131361990;
			
			public const int Vernacular_P0_AddaPUFFClicker = 2131361984;
			
			public const int Vernacular_P0_AddaReminder = 2131361985;
			
			public const int Vernacular_P0_Addareminderforeachtimeofthedaythatyouneedtotakethismedication = 2131361986;
			
			public const int Vernacular_P0_AddorRemoveaPUFFClicker = 2131361988;
			
			public const int Vernacular_P0_AddtoDashboard = 2131361989;
			
			public const int Vernacular_P0_Alargepressurefluctuationoccurredduringmeasurement = 2131361991;
			
			public const int Vernacular_P0_Alarm1451230125581231125 = 2131361992;
			
			public const int Vernacular_P0_Alarm1isDisabled = 2131361993;
			
			public const int Vernacular_P0_Alarm2451230125581231125 = 2131361994;
			
			public const int Vernacular_P0_Alarm2isDisabled = 2131361995;
			
			public const int Vernacular_P0_Alarm3451230125581231125 = 2131361996;
			
			public const int Vernacular_P0_Alarm3isDisabled = 2131361997;
			
			public const int Vernacular_P0_AlarmRepeat = 2131361998;
			
			public const int Vernacular_P0_AlarmTime = 2131362000;
			
			public const int Vernacular_P0_Alarms = 2131361999;
			
			public const int Vernacular_P0_Aligntheredarrowtothelargebloodvesselinyourarm = 2131362001;
			
			public const int Vernacular_P0_All = 2131362002;
			
			public const int Vernacular_P0_AllyourdatamaynotyethavebeenloadedfromtheCloudserver4610Toensureitisloaded44clickon39Load39below44orontheCloudiconinthemainmenu4610ThiswilltakeyoutotheUploadSettingspage46 = 2131362003;
			
			public const int Vernacular_P0_Anabnormalresultwasobtained = 2131362004;
			
			public const int Vernacular_P0_Anabnormalsensoroscillationoccurred = 2131362005;
			
			public const int Vernacular_P0_Analysing464646 = 2131362006;
			
			public const int Vernacular_P0_Anewreportisready = 2131362007;
			
			public const int Vernacular_P0_Answerthem44thinkingofhowyourasthmahasbeeninthelast4weeks46 = 2131362008;
			
			public const int Vernacular_P0_Answerthesequestionstounderstandhowincontrolyourasthmais = 2131362009;
			
			public const int Vernacular_P0_AnupgradeisavailableforthefirmwareonyourBuddyBand246 = 2131362010;
			
			public const int Vernacular_P0_Appetite = 2131362011;
			
			public const int Vernacular_P0_Appetite1230125 = 2131362012;
			
			public const int Vernacular_P0_Appetitenotrecorded = 2131362013;
			
			public const int Vernacular_P0_Appetitenotrecordedtoday = 2131362014;
			
			public const int Vernacular_P0_AreporthasbeenpreparedforyourcliniciansattheTorvovikChildren39sHospital46 = 2131362015;
			
			public const int Vernacular_P0_Areyourfeetverydry63 = 2131362016;
			
			public const int Vernacular_P0_Areyoursettingsforage44genderandheightaccurate63 = 2131362017;
			
			public const int Vernacular_P0_Areyousureyouwishtodeletethisdata6310Protectedvalueswillnotbedeleted46 = 2131362018;
			
			public const int Vernacular_P0_Areyouwearingsocks63 = 2131362019;
			
			public const int Vernacular_P0_Availablemonitors = 2131362020;
			
			public const int Vernacular_P0_AverageDailyStepTotal = 2131362021;
			
			public const int Vernacular_P0_AveragingMode = 2131362022;
			
			public const int Vernacular_P0_Awake = 2131362023;
			
			public const int Vernacular_P0_Awood44lino44tiled44orotherhardfloorisrequired46 = 2131362024;
			
			public const int Vernacular_P0_BMI = 2131362053;
			
			public const int Vernacular_P0_BMI1230125 = 2131362054;
			
			public const int Vernacular_P0_BMInotrecorded = 2131362055;
			
			public const int Vernacular_P0_BMR = 2131362056;
			
			public const int Vernacular_P0_BMR1230125 = 2131362057;
			
			public const int Vernacular_P0_BMRnotrecorded = 2131362058;
			
			public const int Vernacular_P0_BadEntry = 2131362025;
			
			public const int Vernacular_P0_BaseMetabolicRate = 2131362027;
			
			public const int Vernacular_P0_Basedonwhatyou39veenteredsofar44thefollowingalarmshavebeensetup46 = 2131362026;
			
			public const int Vernacular_P0_Begin = 2131362028;
			
			public const int Vernacular_P0_BeginMedicationSetup = 2131362029;
			
			public const int Vernacular_P0_Bestever = 2131362030;
			
			public const int Vernacular_P0_Biomarkers = 2131362031;
			
			public const int Vernacular_P0_BloodCholesterol = 2131362032;
			
			public const int Vernacular_P0_BloodCholesterol1230125 = 2131362033;
			
			public const int Vernacular_P0_BloodCholesterolnotrecorded = 2131362034;
			
			public const int Vernacular_P0_BloodGlucose = 2131362035;
			
			public const int Vernacular_P0_BloodGlucose1230125 = 2131362037;
			
			public const int Vernacular_P0_BloodGlucosenotrecorded = 2131362039;
			
			public const int Vernacular_P0_BloodKetone = 2131362040;
			
			public const int Vernacular_P0_BloodPressure = 2131362043;
			
			public const int Vernacular_P0_BloodPressure1230125over1231125 = 2131362044;
			
			public const int Vernacular_P0_BloodPressure2 = 2131362045;
			
			public const int Vernacular_P0_BloodPressureMonitor = 2131362047;
			
			public const int Vernacular_P0_BloodPressurenotrecorded = 2131362048;
			
			public const int Vernacular_P0_Bloodglucose1230125 = 2131362036;
			
			public const int Vernacular_P0_Bloodglucosenotrecorded = 2131362038;
			
			public const int Vernacular_P0_Bloodketone1230125 = 2131362041;
			
			public const int Vernacular_P0_Bloodketonenotrecorded = 2131362042;
			
			public const int Vernacular_P0_Bloodpressuremeasurementsuccessful = 2131362046;
			
			public const int Vernacular_P0_Blowashardandfastasyoucan46 = 2131362049;
			
			public const int Vernacular_P0_BluetoothLowEnergyisnotsupportedonthisdevice46YouwillnotbeabletouseanyofourBluetoothdevices46 = 2131362051;
			
			public const int Vernacular_P0_BluetoothScales = 2131362052;
			
			public const int Vernacular_P0_Bluetoothisturnedoff46PleaseturnBluetoothoninyourdevicesettingstoproceed46 = 2131362050;
			
			public const int Vernacular_P0_BodyAnalyser = 2131362059;
			
			public const int Vernacular_P0_BodyComposition = 2131362060;
			
			public const int Vernacular_P0_BodyFat = 2131362063;
			
			public const int Vernacular_P0_BodyFat1230125 = 2131362064;
			
			public const int Vernacular_P0_BodyFatnotrecorded = 2131362066;
			
			public const int Vernacular_P0_BodyTemp = 2131362067;
			
			public const int Vernacular_P0_BodyTemperature = 2131362068;
			
			public const int Vernacular_P0_BodyTemperature1230125 = 2131362070;
			
			public const int Vernacular_P0_BodyTemperaturenotrecorded = 2131362072;
			
			public const int Vernacular_P0_BodyWater = 2131362073;
			
			public const int Vernacular_P0_Bodycompositionanalysisrequiresanaccurateheighttobeentered4610Pleaseusetheheighteditoronthispagetoenteryourheight46 = 2131362061;
			
			public const int Vernacular_P0_BodycompositionanalysisrequiresyoutostandontheBodyAnalyserwithbarefeet46 = 2131362062;
			
			public const int Vernacular_P0_Bodyfatnotrecorded = 2131362065;
			
			public const int Vernacular_P0_Bodytemperature1230125 = 2131362069;
			
			public const int Vernacular_P0_Bodytemperaturenotrecorded = 2131362071;
			
			public const int Vernacular_P0_Bodywater1230125 = 2131362074;
			
			public const int Vernacular_P0_Bodywater37notrecorded = 2131362075;
			
			public const int Vernacular_P0_Bodywaternotrecorded = 2131362076;
			
			public const int Vernacular_P0_BondingFailed46Pressnexttotryagain46 = 2131362077;
			
			public const int Vernacular_P0_Bondingwithyour1230125 = 2131362078;
			
			public const int Vernacular_P0_Bondingwithyour123012546Ifyougetapopupaskingyouifyouwishtopair44pleasesayYes = 2131362079;
			
			public const int Vernacular_P0_Bone = 2131362080;
			
			public const int Vernacular_P0_BoneMass = 2131362081;
			
			public const int Vernacular_P0_BoneMass1230125 = 2131362083;
			
			public const int Vernacular_P0_BoneMassnotrecorded = 2131362085;
			
			public const int Vernacular_P0_Bonemass1230125 = 2131362082;
			
			public const int Vernacular_P0_Bonemassnotrecorded = 2131362084;
			
			public const int Vernacular_P0_Breathing = 2131362087;
			
			public const int Vernacular_P0_Breathing1230125 = 2131362088;
			
			public const int Vernacular_P0_Breathingnotrecorded = 2131362089;
			
			public const int Vernacular_P0_BriefView = 2131362090;
			
			public const int Vernacular_P0_BuddyBand = 2131362091;
			
			public const int Vernacular_P0_BuddyBand2 = 2131362092;
			
			public const int Vernacular_P0_BuddyBand2461230125 = 2131362093;
			
			public const int Vernacular_P0_BuddyBand246Taptosetup46 = 2131362094;
			
			public const int Vernacular_P0_BuddyBand2FirmwareUpgrade = 2131362095;
			
			public const int Vernacular_P0_BuddyBand2NotSupported = 2131362096;
			
			public const int Vernacular_P0_BuddyBand2Settings = 2131362097;
			
			public const int Vernacular_P0_BugReport = 2131362098;
			
			public const int Vernacular_P0_BuyNow = 2131362099;
			
			public const int Vernacular_P0_C45reactiveProtein = 2131362100;
			
			public const int Vernacular_P0_CReactiveprotein1230125 = 2131362164;
			
			public const int Vernacular_P0_CReactiveproteinnotrecorded = 2131362165;
			
			public const int Vernacular_P0_Calendarevent = 2131362101;
			
			public const int Vernacular_P0_CalorieIntake = 2131362102;
			
			public const int Vernacular_P0_Calories = 2131362103;
			
			public const int Vernacular_P0_CaloriesBurned = 2131362104;
			
			public const int Vernacular_P0_Caloriesburned1230125 = 2131362105;
			
			public const int Vernacular_P0_Can39tconnecttothe123012546 = 2131362106;
			
			public const int Vernacular_P0_Can39tconnecttothemeter46 = 2131362107;
			
			public const int Vernacular_P0_Can39tsendbugreport = 2131362108;
			
			public const int Vernacular_P0_Cancel = 2131362109;
			
			public const int Vernacular_P0_CarbohydrateCount = 2131362110;
			
			public const int Vernacular_P0_CarbohydrateIntake = 2131362111;
			
			public const int Vernacular_P0_Cardiovascular = 2131362112;
			
			public const int Vernacular_P0_Careplansettingsforeverydaycare = 2131362113;
			
			public const int Vernacular_P0_Careplansettingswhenfeelingworse = 2131362114;
			
			public const int Vernacular_P0_Careplansettingswhenhavinganasthmaattack = 2131362115;
			
			public const int Vernacular_P0_Category = 2131362116;
			
			public const int Vernacular_P0_Centimetres = 2131362117;
			
			public const int Vernacular_P0_Change = 2131362118;
			
			public const int Vernacular_P0_ChangeMeter = 2131362120;
			
			public const int Vernacular_P0_ChangeSinceGoalSet = 2131362123;
			
			public const int Vernacular_P0_Changelog = 2131362119;
			
			public const int Vernacular_P0_Changemonitor = 2131362121;
			
			public const int Vernacular_P0_Changemonitortype = 2131362122;
			
			public const int Vernacular_P0_Changingtoupgrademode = 2131362124;
			
			public const int Vernacular_P0_Charts = 2131362125;
			
			public const int Vernacular_P0_CheckSettings = 2131362126;
			
			public const int Vernacular_P0_CheckSettingsNow = 2131362127;
			
			public const int Vernacular_P0_Checktheboxtospecifyaweightgain = 2131362128;
			
			public const int Vernacular_P0_ChooseImage = 2131362130;
			
			public const int Vernacular_P0_ChooseaPuffClickerbelowtoconfigureit46 = 2131362129;
			
			public const int Vernacular_P0_Choosethemeterbelowwiththecorrectserialnumber46Theserialnumbercanbefoundinsidethebatterycompartment46 = 2131362131;
			
			public const int Vernacular_P0_ChoosethetypeofPulseOximeterthatyouhave = 2131362132;
			
			public const int Vernacular_P0_Choosethetypesofnotificationthatyouwishtoreceiveusingthesubmenu = 2131362133;
			
			public const int Vernacular_P0_ChoosewhichofyourCustomTrackersyouwouldliketolinktoyourBuddyBand2 = 2131362134;
			
			public const int Vernacular_P0_Chooseyourbloodpressuremonitor = 2131362135;
			
			public const int Vernacular_P0_ChosenTracker = 2131362136;
			
			public const int Vernacular_P0_ChosenWidget = 2131362137;
			
			public const int Vernacular_P0_ClearAll = 2131362138;
			
			public const int Vernacular_P0_Clenil100mcg = 2131362139;
			
			public const int Vernacular_P0_CollectingData = 2131362141;
			
			public const int Vernacular_P0_CollectionFailed = 2131362142;
			
			public const int Vernacular_P0_Collectionfailed46PressNexttotryagain46 = 2131362143;
			
			public const int Vernacular_P0_ColoredBars = 2131362144;
			
			public const int Vernacular_P0_Configuring = 2131362146;
			
			public const int Vernacular_P0_Connected = 2131362147;
			
			public const int Vernacular_P0_Connected44preparingtomeasure464646 = 2131362148;
			
			public const int Vernacular_P0_Connecting = 2131362149;
			
			public const int Vernacular_P0_Connecting464646 = 2131362150;
			
			public const int Vernacular_P0_Connectingtothe1230125thatyouhaveselected = 2131362151;
			
			public const int Vernacular_P0_Connectingtoyour1230125 = 2131362152;
			
			public const int Vernacular_P0_ConnectingtoyourPeakFlowMeter = 2131362153;
			
			public const int Vernacular_P0_ConnectingtoyourThermometer = 2131362155;
			
			public const int Vernacular_P0_Connectingtoyourpulseoximeter = 2131362154;
			
			public const int Vernacular_P0_Connectiontothedevicehasbeenlost = 2131362156;
			
			public const int Vernacular_P0_Consciousness = 2131362157;
			
			public const int Vernacular_P0_Consciousness1230125 = 2131362158;
			
			public const int Vernacular_P0_Consciousnessnotrecorded = 2131362159;
			
			public const int Vernacular_P0_Cough = 2131362160;
			
			public const int Vernacular_P0_Cough1230125 = 2131362161;
			
			public const int Vernacular_P0_Coughnotrecorded = 2131362162;
			
			public const int Vernacular_P0_Craig39sBrownInhaler = 2131362163;
			
			public const int Vernacular_P0_CreateGoal = 2131362166;
			
			public const int Vernacular_P0_CreateNewGoal = 2131362167;
			
			public const int Vernacular_P0_CurrentBMI = 2131362168;
			
			public const int Vernacular_P0_CurrentStatus58 = 2131362169;
			
			public const int Vernacular_P0_CurrentWeight = 2131362170;
			
			public const int Vernacular_P0_CustomTrackers = 2131362171;
			
			public const int Vernacular_P0_CustomWidget = 2131362172;
			
			public const int Vernacular_P0_D = 2131362173;
			
			public const int Vernacular_P0_Daily = 2131362176;
			
			public const int Vernacular_P0_DailyTotals = 2131362177;
			
			public const int Vernacular_P0_Dashboard = 2131362178;
			
			public const int Vernacular_P0_DashboardEdit = 2131362179;
			
			public const int Vernacular_P0_DataDetail = 2131362180;
			
			public const int Vernacular_P0_DataView = 2131362183;
			
			public const int Vernacular_P0_Datahasbeendownloadedbackto58 = 2131362181;
			
			public const int Vernacular_P0_Datatobeuploaded58 = 2131362182;
			
			public const int Vernacular_P0_DateofBirth = 2131362184;
			
			public const int Vernacular_P0_DaysIntoProgramme = 2131362185;
			
			public const int Vernacular_P0_DaysToCompletion = 2131362186;
			
			public const int Vernacular_P0_DeepSleep = 2131362189;
			
			public const int Vernacular_P0_Delete = 2131362190;
			
			public const int Vernacular_P0_DeleteExistingGoal = 2131362191;
			
			public const int Vernacular_P0_DeleteReading = 2131362192;
			
			public const int Vernacular_P0_Detail = 2131362193;
			
			public const int Vernacular_P0_DetailedEdit = 2131362194;
			
			public const int Vernacular_P0_DiaBP = 2131362195;
			
			public const int Vernacular_P0_DiastolicBloodPressure = 2131362196;
			
			public const int Vernacular_P0_DiastolicBloodPressure1230125 = 2131362198;
			
			public const int Vernacular_P0_Diastolicbloodpressure1230125 = 2131362197;
			
			public const int Vernacular_P0_Diastolicbloodpressurenotrecorded = 2131362199;
			
			public const int Vernacular_P0_DidyouCough63451230125testtogo = 2131362200;
			
			public const int Vernacular_P0_DidyouCough6345Lasttest = 2131362203;
			
			public const int Vernacular_P0_Displayscustomtracker40123012541 = 2131362204;
			
			public const int Vernacular_P0_Displayshowyourstepcountcomparestoyesterdayatthistime = 2131362205;
			
			public const int Vernacular_P0_Displaystoday39sstepcountsofar = 2131362206;
			
			public const int Vernacular_P0_Displaysweightchangesinceyousetyourgoal = 2131362207;
			
			public const int Vernacular_P0_Displaysyourcurrentsupplementaryoxygenstatus = 2131362208;
			
			public const int Vernacular_P0_DisplaysyourmostrecentBMIvalue = 2131362215;
			
			public const int Vernacular_P0_DisplaysyourmostrecentC45reactiveProteinmeasurement = 2131362221;
			
			public const int Vernacular_P0_DisplaysyourmostrecentConsciousnessrating = 2131362223;
			
			public const int Vernacular_P0_DisplaysyourmostrecentHbA1cmeasurement = 2131362228;
			
			public const int Vernacular_P0_DisplaysyourmostrecentINRmeasurement = 2131362230;
			
			public const int Vernacular_P0_DisplaysyourmostrecentP46Aeruginosa351measurement = 2131362234;
			
			public const int Vernacular_P0_DisplaysyourmostrecentP46Aeruginosa352measurement = 2131362235;
			
			public const int Vernacular_P0_Displaysyourmostrecentactivitytime = 2131362209;
			
			public const int Vernacular_P0_Displaysyourmostrecentappetiterating = 2131362210;
			
			public const int Vernacular_P0_Displaysyourmostrecentbasemetabolicrate = 2131362211;
			
			public const int Vernacular_P0_Displaysyourmostrecentbloodcholesterolmeasurement = 2131362212;
			
			public const int Vernacular_P0_Displaysyourmostrecentbloodglucosemeasurement = 2131362213;
			
			public const int Vernacular_P0_Displaysyourmostrecentbloodpressuremeasurement = 2131362214;
			
			public const int Vernacular_P0_Displaysyourmostrecentbodyfatmeasurement = 2131362216;
			
			public const int Vernacular_P0_Displaysyourmostrecentbodytemperature = 2131362217;
			
			public const int Vernacular_P0_Displaysyourmostrecentbodywatermeasurement = 2131362218;
			
			public const int Vernacular_P0_Displaysyourmostrecentbonemeasurement = 2131362219;
			
			public const int Vernacular_P0_Displaysyourmostrecentbreathingrating = 2131362220;
			
			public const int Vernacular_P0_Displaysyourmostrecentcaloriesburned = 2131362222;
			
			public const int Vernacular_P0_Displaysyourmostrecentcoughrating = 2131362224;
			
			public const int Vernacular_P0_Displaysyourmostrecentdistancewalked = 2131362225;
			
			public const int Vernacular_P0_Displaysyourmostrecentenergyrating = 2131362226;
			
			public const int Vernacular_P0_Displaysyourmostrecentforcedexhalationvolumemeasurement = 2131362227;
			
			public const int Vernacular_P0_Displaysyourmostrecentheartratemeasurement = 2131362229;
			
			public const int Vernacular_P0_Displaysyourmostrecentmusclemassmeasurement = 2131362231;
			
			public const int Vernacular_P0_Displaysyourmostrecentnecksizemeasurement = 2131362232;
			
			public const int Vernacular_P0_Displaysyourmostrecentoxygenmeasurement = 2131362233;
			
			public const int Vernacular_P0_Displaysyourmostrecentpainscorerating = 2131362236;
			
			public const int Vernacular_P0_Displaysyourmostrecentpeakflowmeasurement = 2131362237;
			
			public const int Vernacular_P0_Displaysyourmostrecentpercentageforcedexhalationvolumetarget = 2131362238;
			
			public const int Vernacular_P0_Displaysyourmostrecentpercentagepeakflowtarget = 2131362239;
			
			public const int Vernacular_P0_Displaysyourmostrecentrespirationratemeasurement = 2131362240;
			
			public const int Vernacular_P0_Displaysyourmostrecentrestingmetabolicrate = 2131362241;
			
			public const int Vernacular_P0_Displaysyourmostrecentroomtemperature = 2131362242;
			
			public const int Vernacular_P0_Displaysyourmostrecentsleepanalysis = 2131362243;
			
			public const int Vernacular_P0_Displaysyourmostrecentvisceralfatmeasurement = 2131362244;
			
			public const int Vernacular_P0_Displaysyourmostrecentwaisthipratiomeasurement = 2131362245;
			
			public const int Vernacular_P0_Displaysyourmostrecentweightvalue = 2131362246;
			
			public const int Vernacular_P0_Displaysyourmostrecentwellnessrating = 2131362247;
			
			public const int Vernacular_P0_Distance = 2131362248;
			
			public const int Vernacular_P0_DistanceWalked = 2131362249;
			
			public const int Vernacular_P0_Distancewalked1230125 = 2131362250;
			
			public const int Vernacular_P0_DisturbedSleep = 2131362251;
			
			public const int Vernacular_P0_DoThisLater = 2131362256;
			
			public const int Vernacular_P0_Don39tshowthisguideagain = 2131362254;
			
			public const int Vernacular_P0_Done = 2131362255;
			
			public const int Vernacular_P0_DoubleTapSpeed = 2131362257;
			
			public const int Vernacular_P0_Download = 2131362258;
			
			public const int Vernacular_P0_DownloadData = 2131362259;
			
			public const int Vernacular_P0_Downloading464646 = 2131362260;
			
			public const int Vernacular_P0_DownloadingNewData = 2131362261;
			
			public const int Vernacular_P0_DownloadingOldData = 2131362262;
			
			public const int Vernacular_P0_Edit = 2131362263;
			
			public const int Vernacular_P0_EditAlarm1 = 2131362264;
			
			public const int Vernacular_P0_EditAlarm2 = 2131362265;
			
			public const int Vernacular_P0_EditAlarm3 = 2131362266;
			
			public const int Vernacular_P0_EditData = 2131362267;
			
			public const int Vernacular_P0_EditPuffSchedule = 2131362268;
			
			public const int Vernacular_P0_Email = 2131362269;
			
			public const int Vernacular_P0_EndDate = 2131362270;
			
			public const int Vernacular_P0_EndTime = 2131362271;
			
			public const int Vernacular_P0_Energy = 2131362272;
			
			public const int Vernacular_P0_Energy1230125 = 2131362273;
			
			public const int Vernacular_P0_Energylevel1230125 = 2131362274;
			
			public const int Vernacular_P0_Energylevelnotrecorded = 2131362275;
			
			public const int Vernacular_P0_Energynotrecorded = 2131362276;
			
			public const int Vernacular_P0_Enter = 2131362277;
			
			public const int Vernacular_P0_EnterPincode = 2131362278;
			
			public const int Vernacular_P0_EnterWeightNow = 2131362279;
			
			public const int Vernacular_P0_EnterYourCurrentHeight = 2131362281;
			
			public const int Vernacular_P0_EnterYourStartingWeight = 2131362282;
			
			public const int Vernacular_P0_EnterYourTargetDate = 2131362283;
			
			public const int Vernacular_P0_EnterYourTargetWeight = 2131362284;
			
			public const int Vernacular_P0_Enteryourbloodpressuremanually = 2131362280;
			
			public const int Vernacular_P0_Error = 2131362285;
			
			public const int Vernacular_P0_Error58Noheightfound = 2131362286;
			
			public const int Vernacular_P0_Example5839250mg39 = 2131362287;
			
			public const int Vernacular_P0_ExerciseSchedules = 2131362288;
			
			public const int Vernacular_P0_F0 = 2131362289;
			
			public const int Vernacular_P0_F1 = 2131362290;
			
			public const int Vernacular_P0_F2 = 2131362291;
			
			public const int Vernacular_P0_FEV8321 = 2131362300;
			
			public const int Vernacular_P0_FEV832137 = 2131362301;
			
			public const int Vernacular_P0_FEV8321Target = 2131362302;
			
			public const int Vernacular_P0_Failed = 2131362292;
			
			public const int Vernacular_P0_Fast = 2131362293;
			
			public const int Vernacular_P0_Fasting = 2131362294;
			
			public const int Vernacular_P0_Fat = 2131362295;
			
			public const int Vernacular_P0_FatIntake = 2131362296;
			
			public const int Vernacular_P0_FeetandInches = 2131362297;
			
			public const int Vernacular_P0_Female = 2131362298;
			
			public const int Vernacular_P0_FetchingFirmware = 2131362299;
			
			public const int Vernacular_P0_FibreIntake = 2131362303;
			
			public const int Vernacular_P0_FindingyourPeakFlowMeter = 2131362304;
			
			public const int Vernacular_P0_Finish = 2131362305;
			
			public const int Vernacular_P0_Finishnowandsave = 2131362306;
			
			public const int Vernacular_P0_FirmwareUpgrade = 2131362307;
			
			public const int Vernacular_P0_FirmwareVersion = 2131362308;
			
			public const int Vernacular_P0_First44let39smakesurewehaveyourcurrentweight46 = 2131362309;
			
			public const int Vernacular_P0_FirstName = 2131362310;
			
			public const int Vernacular_P0_Fitthecuffsecurelyusingthevelcropatches = 2131362311;
			
			public const int Vernacular_P0_FittoData = 2131362312;
			
			public const int Vernacular_P0_Followthisguidetomakesureyougetanaccuratebloodpressurereading46 = 2131362313;
			
			public const int Vernacular_P0_ForceMetric = 2131362321;
			
			public const int Vernacular_P0_ForcedExhalationVolume = 2131362314;
			
			public const int Vernacular_P0_Forcedexhalationvolume1230125 = 2131362315;
			
			public const int Vernacular_P0_Forcedexhalationvolumenotrecorded = 2131362317;
			
			public const int Vernacular_P0_Forcedexhalatonvolume1230125 = 2131362319;
			
			public const int Vernacular_P0_Forcedexhalatonvolumenotrecorded = 2131362320;
			
			public const int Vernacular_P0_Forget = 2131362322;
			
			public const int Vernacular_P0_ForgetthisPUFFClicker = 2131362326;
			
			public const int Vernacular_P0_Forgetthismonitor = 2131362323;
			
			public const int Vernacular_P0_Forgetthismonitor63 = 2131362324;
			
			public const int Vernacular_P0_Forgetthismonitorbeforeconnectingtoadifferentone = 2131362325;
			
			public const int Vernacular_P0_Forgottenyourpassword63Clickhere = 2131362327;
			
			public const int Vernacular_P0_FreeUKP43PdirectfromMiberio = 2131362328;
			
			public const int Vernacular_P0_Fri = 2131362329;
			
			public const int Vernacular_P0_Friday = 2131362330;
			
			public const int Vernacular_P0_FullView = 2131362333;
			
			public const int Vernacular_P0_Gain = 2131362335;
			
			public const int Vernacular_P0_Gallery = 2131362336;
			
			public const int Vernacular_P0_Gender = 2131362337;
			
			public const int Vernacular_P0_GenerateAdditionalReport = 2131362338;
			
			public const int Vernacular_P0_GetReadyforthetest = 2131362339;
			
			public const int Vernacular_P0_GiveyourPUFFClickeranametohelpyoudifferentiateitfromanyotherPUFFClickersyoumayown46Forexample4439Schoolbagreliever39or4439Homepreventer39 = 2131362340;
			
			public const int Vernacular_P0_Glucometer = 2131362341;
			
			public const int Vernacular_P0_Glucose = 2131362342;
			
			public const int Vernacular_P0_GlucoseReadingType = 2131362343;
			
			public const int Vernacular_P0_GoodSleep = 2131362344;
			
			public const int Vernacular_P0_HBA1C1230125 = 2131362346;
			
			public const int Vernacular_P0_HBA1Cnotrecorded = 2131362347;
			
			public const int Vernacular_P0_HR = 2131362370;
			
			public const int Vernacular_P0_HbA1c = 2131362345;
			
			public const int Vernacular_P0_HbA8321c = 2131362348;
			
			public const int Vernacular_P0_HeartRate = 2131362349;
			
			public const int Vernacular_P0_Heartrate1230125 = 2131362350;
			
			public const int Vernacular_P0_Heartratenotrecorded = 2131362351;
			
			public const int Vernacular_P0_Height = 2131362352;
			
			public const int Vernacular_P0_HeightUnits = 2131362353;
			
			public const int Vernacular_P0_Hide = 2131362354;
			
			public const int Vernacular_P0_HighestDailyStepTotal = 2131362355;
			
			public const int Vernacular_P0_HistoricalData = 2131362356;
			
			public const int Vernacular_P0_HoldyourcamerauptotheQRcodeontheBloodPressure2monitorsoitappearsinfocusbelow46 = 2131362357;
			
			public const int Vernacular_P0_HomePreventer = 2131362358;
			
			public const int Vernacular_P0_Howareyoufeelingtoday63 = 2131362359;
			
			public const int Vernacular_P0_Howareyourenergylevelstoday63 = 2131362360;
			
			public const int Vernacular_P0_However44ifyouareexperiencinganyproblemswithyourasthma44youshouldseeyourdoctorornurse46 = 2131362361;
			
			public const int Vernacular_P0_However44ifyouareexperiencingsymptomsyourdoctorornursemaybeabletohelpyou46 = 2131362362;
			
			public const int Vernacular_P0_Howisyourappetitetoday63 = 2131362363;
			
			public const int Vernacular_P0_Howisyourasthmatoday63 = 2131362364;
			
			public const int Vernacular_P0_Howisyourbreathingtoday63 = 2131362365;
			
			public const int Vernacular_P0_Howisyourcoughtoday63 = 2131362366;
			
			public const int Vernacular_P0_Howmanydosesareinthismedication63 = 2131362367;
			
			public const int Vernacular_P0_Howmanyhoursshouldyouleavebetweendosesofthismedication63 = 2131362368;
			
			public const int Vernacular_P0_Howtofitthecuffcorrectly464646 = 2131362369;
			
			public const int Vernacular_P0_I39vebeenunabletogoaboutmynormalroutinebecauseofthisattack = 2131362371;
			
			public const int Vernacular_P0_INR = 2131362414;
			
			public const int Vernacular_P0_INR1230125 = 2131362415;
			
			public const int Vernacular_P0_INRnotrecorded = 2131362416;
			
			public const int Vernacular_P0_Iamalabel = 2131362372;
			
			public const int Vernacular_P0_Iamathome = 2131362373;
			
			public const int Vernacular_P0_Iamatschool = 2131362374;
			
			public const int Vernacular_P0_IamnotatschoolbecauseIamunwellduetomyasthma = 2131362375;
			
			public const int Vernacular_P0_IamnotatschoolbecauseIamunwellduetosomethingelse = 2131362376;
			
			public const int Vernacular_P0_Iamonholidayorvisitingsomewherefortheday = 2131362377;
			
			public const int Vernacular_P0_Iamwheezing = 2131362378;
			
			public const int Vernacular_P0_Ican39tdothis = 2131362379;
			
			public const int Vernacular_P0_IcontinuetakingPrednisoloneeverymorningforthismanydays464646 = 2131362380;
			
			public const int Vernacular_P0_IdentifyyourBloodPressure2monitor = 2131362381;
			
			public const int Vernacular_P0_Identifyyourmonitor = 2131362382;
			
			public const int Vernacular_P0_Idle = 2131362383;
			
			public const int Vernacular_P0_Idon39tknowwhatcausedthisattack = 2131362384;
			
			public const int Vernacular_P0_Ifthedisplayisupsidedown44clickthebutton46 = 2131362385;
			
			public const int Vernacular_P0_Ifthedisplayisupsidedown44clickthebuttononthePulseOximeter46 = 2131362386;
			
			public const int Vernacular_P0_Iftheweightshowniswrong44youcanenteritmanually44orclickonthescalesicontomeasureitnow46 = 2131362387;
			
			public const int Vernacular_P0_Ifyoudon39tseetheBluetoothsymbolinthedisplay44clickandholdthebuttontoturnonBluetooth46 = 2131362388;
			
			public const int Vernacular_P0_Ifyoudothis44youwillhavetore45pairyourBuddyBand2backtothisdeviceifyouwishtosynchronisesteps = 2131362389;
			
			public const int Vernacular_P0_Ifyoudothis44youwillhavetore45pairyourPUFFClickerbacktothisdeviceifyouwishtosynchronisedata = 2131362390;
			
			public const int Vernacular_P0_IfyouhaveadifferentThermometer44press39ChangeMeter39 = 2131362391;
			
			public const int Vernacular_P0_Ifyouhaveanewmeterorhaveusedthismeterwithanotherdevice44press39Change39 = 2131362392;
			
			public const int Vernacular_P0_Ifyourchild39sscoreis19orless44itmaybeasignthatyourchild39sasthmaisnotascontrolledasitcouldbe46Talktoyourdoctorabouttheresults46 = 2131362393;
			
			public const int Vernacular_P0_Ifyouwishtoremovetheexistinggoal44usetheDeletebutton46 = 2131362394;
			
			public const int Vernacular_P0_Ihadtogotohospitalbecauseofthisattack = 2131362395;
			
			public const int Vernacular_P0_Ihaveadrycough = 2131362396;
			
			public const int Vernacular_P0_Ihaveawetcough = 2131362397;
			
			public const int Vernacular_P0_IhavebeengivenPrednisolonetabletstotakewhenI39mfeelingworse464646 = 2131362398;
			
			public const int Vernacular_P0_Ihavedonemyphysioexercises = 2131362399;
			
			public const int Vernacular_P0_Ihavehadanasthmaattack = 2131362400;
			
			public const int Vernacular_P0_Ihavehadcontactwithmedicalstaffaboutmyasthma = 2131362401;
			
			public const int Vernacular_P0_Ihavehadcontactwithmedicalstaffaboutsomethingelse = 2131362402;
			
			public const int Vernacular_P0_Ihavestartedacourseofantibioticsorincreasedthedoseofanexistingcourse = 2131362403;
			
			public const int Vernacular_P0_Ihavestartedtakingsteroids44orincreasedthedoseofmyexistingsteroids = 2131362404;
			
			public const int Vernacular_P0_IhaveusedanEpiPen = 2131362405;
			
			public const int Vernacular_P0_Imperial = 2131362407;
			
			public const int Vernacular_P0_InactivityTime = 2131362409;
			
			public const int Vernacular_P0_Inches = 2131362410;
			
			public const int Vernacular_P0_Incomingcall = 2131362411;
			
			public const int Vernacular_P0_Inflatingthecuff = 2131362412;
			
			public const int Vernacular_P0_InhalerUseSummary = 2131362413;
			
			public const int Vernacular_P0_InspiredO8322 = 2131362417;
			
			public const int Vernacular_P0_Inspiredsupplementaryoxygen1230125 = 2131362418;
			
			public const int Vernacular_P0_Inspiredsupplementaryoxygennotrecorded = 2131362419;
			
			public const int Vernacular_P0_InsulinCount = 2131362420;
			
			public const int Vernacular_P0_IrregularHeartbeat = 2131362421;
			
			public const int Vernacular_P0_Isyour1230125displayingthefollowingnumber63 = 2131362422;
			
			public const int Vernacular_P0_It39llonlytakeacoupleofminutes44sopress39Begin39whenyou39reready46 = 2131362423;
			
			public const int Vernacular_P0_It39sabigproblem44Ican39tdowhatIwanttodo = 2131362424;
			
			public const int Vernacular_P0_It39salittleproblem44butit39sokay = 2131362425;
			
			public const int Vernacular_P0_It39saproblemandIdon39tlikeit = 2131362426;
			
			public const int Vernacular_P0_It39sasignI39mfeelingworsewhenI39musingmyRelievermoretimesaweekthan464646 = 2131362427;
			
			public const int Vernacular_P0_It39sasignI39mfeelingworsewhenmyPeakFlowisbelow464646 = 2131362428;
			
			public const int Vernacular_P0_It39sasignI39mhavinganasthmaattackifIneedtotakemyRelievermorefrequentlythanthismanyhours464646 = 2131362429;
			
			public const int Vernacular_P0_It39sasignI39mhavinganasthmaattackifmyPeakFlowisbelow464646 = 2131362430;
			
			public const int Vernacular_P0_It39snotaproblem = 2131362431;
			
			public const int Vernacular_P0_Itakethismany5mgPrednisolonetabletsimmediatelywhenI39mfeelingworse464646 = 2131362432;
			
			public const int Vernacular_P0_Itcontainsasummaryofdatayou39vecollectedaboutyourchild39scondition46Thisallowstheclinicianstoseehowtheyareadheringtotheirmedicationandhowincontrolofoftheirconditiontheyare46 = 2131362433;
			
			public const int Vernacular_P0_ItisfreetojoinAsthma43me33 = 2131362434;
			
			public const int Vernacular_P0_Itwasn39tpossibletocompletethebodycompositionanalysis44followthesestepstofigureoutwhatwentwrong46 = 2131362435;
			
			public const int Vernacular_P0_KeepNiceandCalm101230125secondtogo = 2131362437;
			
			public const int Vernacular_P0_Ketone = 2131362440;
			
			public const int Vernacular_P0_Kilograms = 2131362442;
			
			public const int Vernacular_P0_L = 2131362444;
			
			public const int Vernacular_P0_L47min = 2131362445;
			
			public const int Vernacular_P0_LargeGraphs = 2131362446;
			
			public const int Vernacular_P0_Last3dailysteptotals5812301251231125steps4612321251233125steps4612341251235125steps46 = 2131362447;
			
			public const int Vernacular_P0_LastMeasured581230125 = 2131362448;
			
			public const int Vernacular_P0_LastName = 2131362449;
			
			public const int Vernacular_P0_Lastrecorded = 2131362450;
			
			public const int Vernacular_P0_Lasttest = 2131362451;
			
			public const int Vernacular_P0_LatestSleepRecording = 2131362452;
			
			public const int Vernacular_P0_LessonSchedules = 2131362454;
			
			public const int Vernacular_P0_Load = 2131362455;
			
			public const int Vernacular_P0_Loading464646123012537 = 2131362456;
			
			public const int Vernacular_P0_Loggingin464646 = 2131362457;
			
			public const int Vernacular_P0_Login = 2131362458;
			
			public const int Vernacular_P0_Lookattheline44andgetyourfingerseatedcomfortablysothepulseisniceandregular46Click39Start39torecordyourvalue46 = 2131362459;
			
			public const int Vernacular_P0_Lookingfora1230125 = 2131362460;
			
			public const int Vernacular_P0_LookingforaPeakFlowMeter = 2131362461;
			
			public const int Vernacular_P0_LookingforaThermometer = 2131362462;
			
			public const int Vernacular_P0_Lookingfornearbymonitors464646 = 2131362463;
			
			public const int Vernacular_P0_Lookingforyourpulseoximeter = 2131362464;
			
			public const int Vernacular_P0_Lostyourpulse = 2131362465;
			
			public const int Vernacular_P0_LowestDailyStepTotal = 2131362466;
			
			public const int Vernacular_P0_LungFunction = 2131362467;
			
			public const int Vernacular_P0_Makesureyourmeterhasbatteriesandisinrange46 = 2131362469;
			
			public const int Vernacular_P0_Makesureyourmeterhasbatteriesandisinrange4610Ifyouhaveadifferentmeter44press39ChangeMeter39 = 2131362470;
			
			public const int Vernacular_P0_Male = 2131362471;
			
			public const int Vernacular_P0_ManageNotifications = 2131362472;
			
			public const int Vernacular_P0_ManualDataEntry = 2131362473;
			
			public const int Vernacular_P0_ManualEntry = 2131362474;
			
			public const int Vernacular_P0_Measure = 2131362475;
			
			public const int Vernacular_P0_MeasureWeightNow = 2131362486;
			
			public const int Vernacular_P0_MeasurementSchedules = 2131362477;
			
			public const int Vernacular_P0_Measurementinprogress = 2131362476;
			
			public const int Vernacular_P0_Measurementwillstartautomaticallyafterafewseconds = 2131362478;
			
			public const int Vernacular_P0_MeasuresBloodGlucose = 2131362480;
			
			public const int Vernacular_P0_Measuresactivityandsleep = 2131362479;
			
			public const int Vernacular_P0_Measuresbloodpressureandheartrate = 2131362481;
			
			public const int Vernacular_P0_Measuresbodyandroomtemperature = 2131362482;
			
			public const int Vernacular_P0_Measuresoxygensaturationandheartrate = 2131362483;
			
			public const int Vernacular_P0_Measurespeakflowandforcedexhalationvolume = 2131362484;
			
			public const int Vernacular_P0_Measuresweight44bodyfat44etc46 = 2131362485;
			
			public const int Vernacular_P0_Measureyourtemperature = 2131362487;
			
			public const int Vernacular_P0_Measuring = 2131362488;
			
			public const int Vernacular_P0_Measuringyourbloodpressure464646 = 2131362489;
			
			public const int Vernacular_P0_Measuringyouroxygenlevels = 2131362490;
			
			public const int Vernacular_P0_MedicalContact = 2131362491;
			
			public const int Vernacular_P0_MedicationAlarms = 2131362492;
			
			public const int Vernacular_P0_MedicationNameandStrength = 2131362494;
			
			public const int Vernacular_P0_MedicationPhoto = 2131362495;
			
			public const int Vernacular_P0_MedicationReminder = 2131362496;
			
			public const int Vernacular_P0_MedicationTiming = 2131362497;
			
			public const int Vernacular_P0_MedicationType = 2131362498;
			
			public const int Vernacular_P0_MedicationandPhysio = 2131362493;
			
			public const int Vernacular_P0_Medium = 2131362499;
			
			public const int Vernacular_P0_Menu = 2131362500;
			
			public const int Vernacular_P0_Metric = 2131362501;
			
			public const int Vernacular_P0_Mon = 2131362511;
			
			public const int Vernacular_P0_Monday = 2131362512;
			
			public const int Vernacular_P0_Monitoring = 2131362513;
			
			public const int Vernacular_P0_Monitorisready = 2131362514;
			
			public const int Vernacular_P0_Monthly = 2131362515;
			
			public const int Vernacular_P0_Muscle = 2131362516;
			
			public const int Vernacular_P0_MuscleMass = 2131362517;
			
			public const int Vernacular_P0_MuscleMass1230125 = 2131362519;
			
			public const int Vernacular_P0_MuscleMassnotrecorded = 2131362521;
			
			public const int Vernacular_P0_Musclemass1230125 = 2131362518;
			
			public const int Vernacular_P0_Musclemassnotrecorded = 2131362520;
			
			public const int Vernacular_P0_MyCurrentMedications = 2131362523;
			
			public const int Vernacular_P0_MyPUFFClickers = 2131362525;
			
			public const int Vernacular_P0_Myasthmatriggers464646 = 2131362522;
			
			public const int Vernacular_P0_MypersonalbestPeakFlow464646 = 2131362524;
			
			public const int Vernacular_P0_N0 = 2131362526;
			
			public const int Vernacular_P0_NHSNumber = 2131362537;
			
			public const int Vernacular_P0_NeckSize = 2131362527;
			
			public const int Vernacular_P0_Necksize1230125 = 2131362528;
			
			public const int Vernacular_P0_Necksizenotrecorded = 2131362529;
			
			public const int Vernacular_P0_NetworkError45RetryLater = 2131362530;
			
			public const int Vernacular_P0_NeverMeasured = 2131362531;
			
			public const int Vernacular_P0_Neverrecorded = 2131362532;
			
			public const int Vernacular_P0_NewFirmwareAvailable = 2131362533;
			
			public const int Vernacular_P0_Next = 2131362534;
			
			public const int Vernacular_P0_Next44decidehowlongyouwanttotake46Youcansetadatedirectly44oranumberofweeks46 = 2131362535;
			
			public const int Vernacular_P0_Nickname = 2131362538;
			
			public const int Vernacular_P0_No = 2131362539;
			
			public const int Vernacular_P0_NoReadingType = 2131362546;
			
			public const int Vernacular_P0_NoReadings = 2131362545;
			
			public const int Vernacular_P0_NoWeightRecorded = 2131362555;
			
			public const int Vernacular_P0_Nochangesinceyourtargetwasset = 2131362540;
			
			public const int Vernacular_P0_Nodatatodisplay = 2131362541;
			
			public const int Vernacular_P0_Noheartbeatwasdetected = 2131362542;
			
			public const int Vernacular_P0_None = 2131362543;
			
			public const int Vernacular_P0_Noneofyourdatawillbelost46 = 2131362544;
			
			public const int Vernacular_P0_Norecording46 = 2131362547;
			
			public const int Vernacular_P0_NotAsleep = 2131362550;
			
			public const int Vernacular_P0_NotConfigured = 2131362551;
			
			public const int Vernacular_P0_NotStarted = 2131362554;
			
			public const int Vernacular_P0_Nota1230125 = 2131362548;
			
			public const int Vernacular_P0_NotaMember63 = 2131362549;
			
			public const int Vernacular_P0_Note58TurningnotificationsonwillreducethetimethatyourBuddyBand2batterylastsbetweencharges = 2131362552;
			
			public const int Vernacular_P0_Notifications = 2131362553;
			
			public const int Vernacular_P0_OK = 2131362556;
			
			public const int Vernacular_P0_Onceset44doubletapthebuttononyourBuddyBand2toaddavalueforthatdayforyourchosenCustomTracker = 2131362557;
			
			public const int Vernacular_P0_Onceset44itisnotnecessaryfortheBuddyBand2tomaintainaconnectiontotheappforthealarmstowork = 2131362558;
			
			public const int Vernacular_P0_OnlySynchroniseoverWiFi = 2131362560;
			
			public const int Vernacular_P0_OnlydothisifyouhaveareplacementmonitororarebeingadvisedtodosobytheMiberiosupportteam = 2131362559;
			
			public const int Vernacular_P0_Or44ifyouhaveadifferenttypeofbloodpressuremonitor464646 = 2131362561;
			
			public const int Vernacular_P0_Or464646 = 2131362562;
			
			public const int Vernacular_P0_Other = 2131362563;
			
			public const int Vernacular_P0_Oxygen = 2131362564;
			
			public const int Vernacular_P0_Oxygensaturation1230125 = 2131362565;
			
			public const int Vernacular_P0_Oxygensaturationnotrecorded = 2131362566;
			
			public const int Vernacular_P0_P46Aeruginosa351 = 2131362567;
			
			public const int Vernacular_P0_P46Aeruginosa352 = 2131362568;
			
			public const int Vernacular_P0_PEF = 2131362586;
			
			public const int Vernacular_P0_PEFTarget = 2131362587;
			
			public const int Vernacular_P0_PUFFClicker = 2131362634;
			
			public const int Vernacular_P0_PUFFClickerName = 2131362635;
			
			public const int Vernacular_P0_PainScore = 2131362569;
			
			public const int Vernacular_P0_PainScore1230125 = 2131362571;
			
			public const int Vernacular_P0_Painscore1230125 = 2131362570;
			
			public const int Vernacular_P0_Painscorenotrecorded = 2131362572;
			
			public const int Vernacular_P0_PairingHelp = 2131362573;
			
			public const int Vernacular_P0_Pairingwithyour1230125 = 2131362574;
			
			public const int Vernacular_P0_PairingwithyourMeter = 2131362575;
			
			public const int Vernacular_P0_PasswordRequired = 2131362576;
			
			public const int Vernacular_P0_PeakFlow = 2131362577;
			
			public const int Vernacular_P0_PeakFlow37 = 2131362581;
			
			public const int Vernacular_P0_PeakFlowMeter = 2131362582;
			
			public const int Vernacular_P0_Peakflow1230125 = 2131362579;
			
			public const int Vernacular_P0_Peakflownotrecorded = 2131362583;
			
			public const int Vernacular_P0_Pedometer = 2131362585;
			
			public const int Vernacular_P0_PercentageFEV8321 = 2131362589;
			
			public const int Vernacular_P0_PercentageForcedExhalationVolume = 2131362590;
			
			public const int Vernacular_P0_PercentagePeakFlow = 2131362591;
			
			public const int Vernacular_P0_Photo = 2131362592;
			
			public const int Vernacular_P0_Placescalesonasuitablesurface44thenpressnext46 = 2131362593;
			
			public const int Vernacular_P0_Placethethermometeragainstyourtempleandclickthe39Scan39button = 2131362594;
			
			public const int Vernacular_P0_PlaceyourfingerinthePulseOximeterandpressthebuttontoswitchiton46Onceontapnext46Ifyouhaveadifferentkindofdevice44tapChange = 2131362595;
			
			public const int Vernacular_P0_PleasecheckyourheightiscorrectsowecancalculateBMI46 = 2131362596;
			
			public const int Vernacular_P0_Pleasefollowtheinstructionsbelowtocompletetheinstallation = 2131362597;
			
			public const int Vernacular_P0_Pleasemakesurethebatteriesarechargedandthe1230125isn39tbeingusedbyanyotherdevice46 = 2131362598;
			
			public const int Vernacular_P0_Pleasemakesurethebatteriesarechargedandthemeterisn39tbeingusedbyanyotherdevice46 = 2131362599;
			
			public const int Vernacular_P0_Pleasenotethatnotallnotificationtypeswillworkonallsmartdevices = 2131362600;
			
			public const int Vernacular_P0_Pleaseputyour1230125intopairingmodeandthenpushitsbutton46 = 2131362601;
			
			public const int Vernacular_P0_Pleaseputyourmeterinpairingmode46Whenready44press39Next39 = 2131362602;
			
			public const int Vernacular_P0_Pleaseswitchyourmonitoroffandonagain44thenpressNext4610Ifyouhaveadifferentkindofmonitor44pressChange46 = 2131362603;
			
			public const int Vernacular_P0_Pleaseswitchyourmonitoroffandonagain44thenpressNext4610Ifyouwanttouseadifferentdevicethanbefore44pressChange46 = 2131362604;
			
			public const int Vernacular_P0_Pleasewaitwhileyourdataisdownloaded = 2131362605;
			
			public const int Vernacular_P0_Points = 2131362606;
			
			public const int Vernacular_P0_PointsandMedals = 2131362607;
			
			public const int Vernacular_P0_Pointsandmedals58Youhave1230125points441231125goldmedals441232125silvermedalsand1233125bronzemedals = 2131362608;
			
			public const int Vernacular_P0_Positionthebottomofthecuffafinger39swidthaboveyourelbow = 2131362609;
			
			public const int Vernacular_P0_Post45Prandial = 2131362610;
			
			public const int Vernacular_P0_Pounds = 2131362611;
			
			public const int Vernacular_P0_Pre45Prandial = 2131362612;
			
			public const int Vernacular_P0_Prednisolone5mg = 2131362613;
			
			public const int Vernacular_P0_Prepareyourmonitor = 2131362614;
			
			public const int Vernacular_P0_Press39Begin39whenyou39reready46 = 2131362615;
			
			public const int Vernacular_P0_Press39Next39totrytakinganotherreading = 2131362616;
			
			public const int Vernacular_P0_Pressanybuttononthethermometertoswitchiton44thenpressnext46 = 2131362617;
			
			public const int Vernacular_P0_Presseitherofthereadingbuttonsonthemonitor = 2131362618;
			
			public const int Vernacular_P0_Pressnexttotryagain46 = 2131362619;
			
			public const int Vernacular_P0_Pressthe39GenerateAdditionalReport39buttonwhenyouareready44thiswillgenerateasummaryofthedatayou39vecollectedaboutyourchild39scondition46Youcanthenreviewitandsendtoyourclinicianwhenready46 = 2131362620;
			
			public const int Vernacular_P0_PressthePairingHelpbuttonbelowforinstructions46 = 2131362621;
			
			public const int Vernacular_P0_Pressureexceededtheupperlimit = 2131362622;
			
			public const int Vernacular_P0_Preventer = 2131362623;
			
			public const int Vernacular_P0_PreventerInhaler = 2131362624;
			
			public const int Vernacular_P0_PreventerPUFFClicker = 2131362625;
			
			public const int Vernacular_P0_PreventerPuffs = 2131362626;
			
			public const int Vernacular_P0_Progress = 2131362627;
			
			public const int Vernacular_P0_Protected = 2131362628;
			
			public const int Vernacular_P0_ProteinIntake = 2131362629;
			
			public const int Vernacular_P0_PuffSchedule = 2131362637;
			
			public const int Vernacular_P0_Puffsremaining5815047200 = 2131362638;
			
			public const int Vernacular_P0_Puffsremaining587047200 = 2131362639;
			
			public const int Vernacular_P0_Puffsremaining589047200 = 2131362640;
			
			public const int Vernacular_P0_PulseOximeter = 2131362641;
			
			public const int Vernacular_P0_PulseOximeter2 = 2131362642;
			
			public const int Vernacular_P0_Putthecuffonyourarm44thenturnthemonitorON = 2131362643;
			
			public const int Vernacular_P0_QuickAsthmaSurvey = 2131362644;
			
			public const int Vernacular_P0_QuickMeasure = 2131362645;
			
			public const int Vernacular_P0_RMR = 2131362673;
			
			public const int Vernacular_P0_RMR1230125 = 2131362674;
			
			public const int Vernacular_P0_RMRnotrecorded = 2131362675;
			
			public const int Vernacular_P0_ReadingError = 2131362647;
			
			public const int Vernacular_P0_Readingbloodpressure = 2131362646;
			
			public const int Vernacular_P0_Readingyourmeasurements = 2131362648;
			
			public const int Vernacular_P0_Readyourbloodpressure = 2131362649;
			
			public const int Vernacular_P0_Readytomeasureyourbloodpressure464646 = 2131362650;
			
			public const int Vernacular_P0_Reconnected = 2131362651;
			
			public const int Vernacular_P0_Reconnectingto1230125 = 2131362652;
			
			public const int Vernacular_P0_Reconnectingtodevice = 2131362653;
			
			public const int Vernacular_P0_ReconnectingtoyourPeakFlowMeter = 2131362654;
			
			public const int Vernacular_P0_Register45Ages13andOver = 2131362655;
			
			public const int Vernacular_P0_Register45AgesUnder13 = 2131362656;
			
			public const int Vernacular_P0_Registering = 2131362657;
			
			public const int Vernacular_P0_Reliever = 2131362658;
			
			public const int Vernacular_P0_RelieverInhaler = 2131362660;
			
			public const int Vernacular_P0_RelieverPUFFClicker = 2131362661;
			
			public const int Vernacular_P0_RelieverPuffs = 2131362662;
			
			public const int Vernacular_P0_RelieverforSchool = 2131362659;
			
			public const int Vernacular_P0_Remove = 2131362663;
			
			public const int Vernacular_P0_Remove1230125widget = 2131362664;
			
			public const int Vernacular_P0_Removeyourshoesandsocks44thenstandontheBodyAnalyser46 = 2131362665;
			
			public const int Vernacular_P0_RequestingVersion = 2131362667;
			
			public const int Vernacular_P0_Requestingversion = 2131362666;
			
			public const int Vernacular_P0_RespRate = 2131362671;
			
			public const int Vernacular_P0_RespirationRate = 2131362668;
			
			public const int Vernacular_P0_Respirationrate1230125 = 2131362669;
			
			public const int Vernacular_P0_Respirationratenotrecorded = 2131362670;
			
			public const int Vernacular_P0_RestingMetabolicRate = 2131362672;
			
			public const int Vernacular_P0_RoomTemp = 2131362676;
			
			public const int Vernacular_P0_RoomTemperature = 2131362677;
			
			public const int Vernacular_P0_Roomtemperature1230125 = 2131362678;
			
			public const int Vernacular_P0_Roomtemperaturenotrecorded = 2131362679;
			
			public const int Vernacular_P0_Salamol100mcg = 2131362680;
			
			public const int Vernacular_P0_SaltIntake = 2131362681;
			
			public const int Vernacular_P0_Sat = 2131362682;
			
			public const int Vernacular_P0_SaturatedFatIntake = 2131362683;
			
			public const int Vernacular_P0_Saturday = 2131362684;
			
			public const int Vernacular_P0_Save = 2131362685;
			
			public const int Vernacular_P0_Score1230125as1046Bestever46 = 2131362686;
			
			public const int Vernacular_P0_Score1230125as146Worstever46 = 2131362687;
			
			public const int Vernacular_P0_Score1230125as246 = 2131362688;
			
			public const int Vernacular_P0_Score1230125as346 = 2131362689;
			
			public const int Vernacular_P0_Score1230125as446 = 2131362690;
			
			public const int Vernacular_P0_Score1230125as546 = 2131362691;
			
			public const int Vernacular_P0_Score1230125as646 = 2131362692;
			
			public const int Vernacular_P0_Score1230125as746 = 2131362693;
			
			public const int Vernacular_P0_Score1230125as846 = 2131362694;
			
			public const int Vernacular_P0_Score1230125as946 = 2131362695;
			
			public const int Vernacular_P0_Score5820to2445OnTarget = 2131362696;
			
			public const int Vernacular_P0_Score582545WellDone = 2131362697;
			
			public const int Vernacular_P0_Score58Lessthan2045OffTarget = 2131362698;
			
			public const int Vernacular_P0_Scrollthroughtheinstructionsbelowtoremindyourselfofthepairingprocess46 = 2131362699;
			
			public const int Vernacular_P0_Select = 2131362701;
			
			public const int Vernacular_P0_SelectPulseOximeter = 2131362704;
			
			public const int Vernacular_P0_SelectPulseOximeter2 = 2131362705;
			
			public const int Vernacular_P0_Selectallthestatementsthatapplytoyoutodayandthelast24hours = 2131362702;
			
			public const int Vernacular_P0_Selected58 = 2131362703;
			
			public const int Vernacular_P0_Selecttheentryinthelistwiththesame245digitnumberasyour1230125 = 2131362706;
			
			public const int Vernacular_P0_Selectyour1230125 = 2131362707;
			
			public const int Vernacular_P0_SelectyourPeakFlowmeter = 2131362708;
			
			public const int Vernacular_P0_SendInitPacket = 2131362710;
			
			public const int Vernacular_P0_SendLater = 2131362711;
			
			public const int Vernacular_P0_SendReportNow = 2131362712;
			
			public const int Vernacular_P0_Sendanadditionalreport = 2131362709;
			
			public const int Vernacular_P0_Sendsizes = 2131362713;
			
			public const int Vernacular_P0_SentActivateRequest = 2131362714;
			
			public const int Vernacular_P0_SentData1230125471231125123212537 = 2131362715;
			
			public const int Vernacular_P0_SentInitEndpacket = 2131362716;
			
			public const int Vernacular_P0_SentInitStartpacket = 2131362717;
			
			public const int Vernacular_P0_SentPacketNotificationRequest = 2131362718;
			
			public const int Vernacular_P0_SentReceiveFirmwareRequest = 2131362719;
			
			public const int Vernacular_P0_SentStartpacket = 2131362720;
			
			public const int Vernacular_P0_SentValidateRequest = 2131362721;
			
			public const int Vernacular_P0_SetNotifications = 2131362722;
			
			public const int Vernacular_P0_Settingup = 2131362723;
			
			public const int Vernacular_P0_Settingupyourmonitor = 2131362724;
			
			public const int Vernacular_P0_Settingupyourthermometerforbodytemperature = 2131362725;
			
			public const int Vernacular_P0_Setup = 2131362726;
			
			public const int Vernacular_P0_SetupNewMedication = 2131362728;
			
			public const int Vernacular_P0_SetupandconfigureyourBuddyBand2 = 2131362727;
			
			public const int Vernacular_P0_Setupto3alarmstoyourBuddyBand2 = 2131362729;
			
			public const int Vernacular_P0_SetyourBuddyBand2toalertyouwhenyoursmartdevicereceivesmessagesorcalls = 2131362730;
			
			public const int Vernacular_P0_SetyourBuddyBand2toautomaticallyenterandleaveSleepModeatsettimeseachday = 2131362731;
			
			public const int Vernacular_P0_SetyourBuddyBand2toremindyoutogetmovingafteraperiodofinactivity = 2131362732;
			
			public const int Vernacular_P0_Show = 2131362733;
			
			public const int Vernacular_P0_Showingdatafor1230125 = 2131362734;
			
			public const int Vernacular_P0_Sincegoalset = 2131362735;
			
			public const int Vernacular_P0_Sinceyourtargetwasset44youhavegained = 2131362736;
			
			public const int Vernacular_P0_Sinceyourtargetwasset44youhavelost = 2131362737;
			
			public const int Vernacular_P0_Sitdowncomfortably46Youwillblowuptothreetimesandwewillusethebestresult46Pressnextwhenyouareready46 = 2131362738;
			
			public const int Vernacular_P0_Sitdownwithyourarmrestingonatable = 2131362739;
			
			public const int Vernacular_P0_Skip = 2131362740;
			
			public const int Vernacular_P0_Skipthischeckinfuture40Itcanbere45enabledfromtheSettingspage41 = 2131362741;
			
			public const int Vernacular_P0_Sleep = 2131362742;
			
			public const int Vernacular_P0_SleepModeEndTime = 2131362743;
			
			public const int Vernacular_P0_SleepModeSchedule = 2131362744;
			
			public const int Vernacular_P0_SleepModeStartTime = 2131362745;
			
			public const int Vernacular_P0_SleepQuality = 2131362746;
			
			public const int Vernacular_P0_SleepSpanStatistics = 2131362749;
			
			public const int Vernacular_P0_Sleepquality1230125 = 2131362747;
			
			public const int Vernacular_P0_Sleepqualitynotrecorded = 2131362748;
			
			public const int Vernacular_P0_Sleepspansummary58Starttime58123012546Endtime58123112546Sleepquality123212546Goodsleeptime58123312546Disturbedsleeptime123412546Awaketime123512546 = 2131362750;
			
			public const int Vernacular_P0_Slow = 2131362751;
			
			public const int Vernacular_P0_Socialmedia47SMS = 2131362752;
			
			public const int Vernacular_P0_SomeAndroiddevicesdonotsupportthisfeature = 2131362753;
			
			public const int Vernacular_P0_Somethingwentwrong464646 = 2131362754;
			
			public const int Vernacular_P0_Somethingwentwrong46PressNexttotryagain46 = 2131362755;
			
			public const int Vernacular_P0_StandardRanges = 2131362757;
			
			public const int Vernacular_P0_Standonthescales46 = 2131362758;
			
			public const int Vernacular_P0_Start = 2131362759;
			
			public const int Vernacular_P0_StartTime = 2131362761;
			
			public const int Vernacular_P0_StartingWeight = 2131362760;
			
			public const int Vernacular_P0_Staycalm44stillandquiet46Trynottotalk44asthiscanaffecttheresult46 = 2131362762;
			
			public const int Vernacular_P0_StepCount123058F0125 = 2131362764;
			
			public const int Vernacular_P0_StepTarget = 2131362771;
			
			public const int Vernacular_P0_StepTotalsSummary40Last7Days41 = 2131362772;
			
			public const int Vernacular_P0_StepTotalssummary40last7days4158Averagesteptotal123012546Loweststeptotal1231125123212546Higheststeptotal1233125123412546 = 2131362773;
			
			public const int Vernacular_P0_Stepcount123058F0125 = 2131362763;
			
			public const int Vernacular_P0_Steps = 2131362766;
			
			public const int Vernacular_P0_StepsProgress = 2131362767;
			
			public const int Vernacular_P0_Stepsprogress58123058F0125lessstepsthanthistimeyesterday = 2131362768;
			
			public const int Vernacular_P0_Stepsprogress58123058F0125morestepsthanthistimeyesterday = 2131362769;
			
			public const int Vernacular_P0_Stepsprogress58Samestepsasthistimeyesterday = 2131362770;
			
			public const int Vernacular_P0_Steroid = 2131362774;
			
			public const int Vernacular_P0_StonesandPounds = 2131362776;
			
			public const int Vernacular_P0_Straponthemonitorasshowninthepicture44thenpressnext = 2131362777;
			
			public const int Vernacular_P0_Straponyourmonitor = 2131362778;
			
			public const int Vernacular_P0_StrideLength = 2131362779;
			
			public const int Vernacular_P0_SugarIntake = 2131362780;
			
			public const int Vernacular_P0_Summary = 2131362781;
			
			public const int Vernacular_P0_Sun = 2131362782;
			
			public const int Vernacular_P0_Sunday = 2131362783;
			
			public const int Vernacular_P0_Supplementaryoxygen1230125 = 2131362784;
			
			public const int Vernacular_P0_Supplementaryoxygennotrecorded = 2131362785;
			
			public const int Vernacular_P0_Survey58Areyouincontrolofyourasthma63 = 2131362786;
			
			public const int Vernacular_P0_Survey58Howisyourasthmatoday63 = 2131362787;
			
			public const int Vernacular_P0_Switchonthethermometer = 2131362788;
			
			public const int Vernacular_P0_SwitchtoCarerMode = 2131362789;
			
			public const int Vernacular_P0_SwitchtoPatientMode = 2131362790;
			
			public const int Vernacular_P0_Symptoms = 2131362791;
			
			public const int Vernacular_P0_Synchronise = 2131362792;
			
			public const int Vernacular_P0_SynchroniseNow = 2131362793;
			
			public const int Vernacular_P0_Synchronising = 2131362794;
			
			public const int Vernacular_P0_Synchronising464646 = 2131362795;
			
			public const int Vernacular_P0_SysBP = 2131362796;
			
			public const int Vernacular_P0_SystolicBloodPressure = 2131362797;
			
			public const int Vernacular_P0_SystolicBloodPressure1230125 = 2131362799;
			
			public const int Vernacular_P0_Systolicbloodpressure1230125 = 2131362798;
			
			public const int Vernacular_P0_Systolicbloodpressurenotrecorded = 2131362800;
			
			public const int Vernacular_P0_Take1tableteverymorning = 2131362802;
			
			public const int Vernacular_P0_Take2puffsintheevening = 2131362803;
			
			public const int Vernacular_P0_Take2puffsinthemorning = 2131362804;
			
			public const int Vernacular_P0_Take2puffswhennecessary = 2131362805;
			
			public const int Vernacular_P0_TakePicture = 2131362815;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioBloodPressureMonitor = 2131362806;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioBodyAnalyser = 2131362807;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioContactlessThermometer = 2131362808;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioPulseOximeter = 2131362809;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioPulseOximeterorPulseOximeter2 = 2131362810;
			
			public const int Vernacular_P0_TakeaquickmeasurementwithyourMiberioSmartOnePeakFlow = 2131362811;
			
			public const int Vernacular_P0_Takeareading = 2131362812;
			
			public const int Vernacular_P0_Takeareading464646 = 2131362813;
			
			public const int Vernacular_P0_Takenoteoftheserialnumberindicatedonyourmonitor46 = 2131362814;
			
			public const int Vernacular_P0_Tapheretosetagoal = 2131362816;
			
			public const int Vernacular_P0_TaptoSetUp = 2131362818;
			
			public const int Vernacular_P0_Taptosetaweightgoal = 2131362817;
			
			public const int Vernacular_P0_TargetBMI = 2131362819;
			
			public const int Vernacular_P0_TargetWeight = 2131362821;
			
			public const int Vernacular_P0_TargetWeight581230125 = 2131362822;
			
			public const int Vernacular_P0_TargetWeightGain = 2131362823;
			
			public const int Vernacular_P0_TargetWeightLoss = 2131362824;
			
			public const int Vernacular_P0_Targets = 2131362820;
			
			public const int Vernacular_P0_Temperature = 2131362825;
			
			public const int Vernacular_P0_Thankyouforcompletingthesurvey46 = 2131362826;
			
			public const int Vernacular_P0_Thankyouforcompletingthesurveytogether46 = 2131362827;
			
			public const int Vernacular_P0_Thecuffisblocked = 2131362828;
			
			public const int Vernacular_P0_Thecuffistoolooseorisleaking = 2131362829;
			
			public const int Vernacular_P0_Thelastreadingtakendoesnotappeartoberecent46Wewillonlyrecordvaluestakeninthelastfewminutes46 = 2131362830;
			
			public const int Vernacular_P0_ThelistbelowshowsalltheDevicesthatareinrange46 = 2131362831;
			
			public const int Vernacular_P0_Themonitorshouldbelevelwithyourheart = 2131362832;
			
			public const int Vernacular_P0_Theorderinwhichyouselectistheorderthechartsaredisplayed46 = 2131362833;
			
			public const int Vernacular_P0_Thereisafirmwareupgradeavailable46Usethistoinstallthisupgradenow46 = 2131362834;
			
			public const int Vernacular_P0_Therewasanerror46 = 2131362835;
			
			public const int Vernacular_P0_Thermometer = 2131362836;
			
			public const int Vernacular_P0_Thesevaluesareusedtocompletethebodycompositionanalysis46 = 2131362837;
			
			public const int Vernacular_P0_Thisallowsyoutoaddareminderwhenyouneedtotakeadoseandensurethatyoucompletethefullcourse46 = 2131362838;
			
			public const int Vernacular_P0_Thisattackwascausedbyoneofmyusualtriggers = 2131362839;
			
			public const int Vernacular_P0_Thisattackwascausedbysomethingdifferent = 2131362840;
			
			public const int Vernacular_P0_ThiscanbemanuallyoverriddenonyourBuddyBand2ifyouhavealatenightorearlymorning = 2131362841;
			
			public const int Vernacular_P0_Thisdataincludes = 2131362842;
			
			public const int Vernacular_P0_Thisdatedoesnotcorrespondwithanyactiveweightgoals46 = 2131362843;
			
			public const int Vernacular_P0_ThisfeatureisautomaticallydisabledwhenSleepModeisactive = 2131362844;
			
			public const int Vernacular_P0_Thisisarateof1230125perweek = 2131362845;
			
			public const int Vernacular_P0_Thissurveycontains5multiplechoicequestions46 = 2131362846;
			
			public const int Vernacular_P0_Thiswillreplacethedatainthesereadingsfrom123058d12546 = 2131362847;
			
			public const int Vernacular_P0_Thiswillreplacethedatainthisreadingfrom123058d12546 = 2131362848;
			
			public const int Vernacular_P0_ThiswilltemporarilyoverridetheWiFiSetting46ItmayuseyourMobiledataallowance46 = 2131362849;
			
			public const int Vernacular_P0_Thu = 2131362850;
			
			public const int Vernacular_P0_Thursday = 2131362851;
			
			public const int Vernacular_P0_Today = 2131362852;
			
			public const int Vernacular_P0_Today39sSteps = 2131362853;
			
			public const int Vernacular_P0_Toreachyourtarget44youneedtogain = 2131362854;
			
			public const int Vernacular_P0_Toreachyourtarget44youneedtolose = 2131362855;
			
			public const int Vernacular_P0_Tosendabugreport44weneedtobeabletoaccessamailapplication = 2131362856;
			
			public const int Vernacular_P0_TotalSleep = 2131362857;
			
			public const int Vernacular_P0_Toworkproperly44theBodyAnalyserneedsyourHeight44AgeandGender46Pleasemakesuretheyarecorrect46 = 2131362858;
			
			public const int Vernacular_P0_Toworkproperly44theBuddyBandneedsyourStrideLength44HeightandWeight46Pleasemakesuretheyarecorrect46 = 2131362859;
			
			public const int Vernacular_P0_TrackerSelection = 2131362886;
			
			public const int Vernacular_P0_TryAgain = 2131362887;
			
			public const int Vernacular_P0_TryAnother1230125 = 2131362888;
			
			public const int Vernacular_P0_TryAnotherMeter = 2131362889;
			
			public const int Vernacular_P0_TrydampeningthemwithaclothbeforestandingontheBodyAnalyseragain46Becarefulnottoslip46 = 2131362890;
			
			public const int Vernacular_P0_Trytogetacloseupofthepharmacylabel44thiswillhelpyourclinicianswhentheyreviewyourdata46 = 2131362891;
			
			public const int Vernacular_P0_Tue = 2131362892;
			
			public const int Vernacular_P0_Tuesday = 2131362893;
			
			public const int Vernacular_P0_TurnonthePulseOximeter = 2131362894;
			
			public const int Vernacular_P0_Units = 2131362895;
			
			public const int Vernacular_P0_UnknownDevice = 2131362896;
			
			public const int Vernacular_P0_Unpair = 2131362897;
			
			public const int Vernacular_P0_UnpairBuddyBand2 = 2131362898;
			
			public const int Vernacular_P0_UnpairPUFFClicker = 2131362899;
			
			public const int Vernacular_P0_UpgradeNow = 2131362900;
			
			public const int Vernacular_P0_Upgradingyour1230125 = 2131362901;
			
			public const int Vernacular_P0_UploadDevices = 2131362902;
			
			public const int Vernacular_P0_UploadDisabled = 2131362903;
			
			public const int Vernacular_P0_UploadStatus = 2131362906;
			
			public const int Vernacular_P0_UploadingData = 2131362904;
			
			public const int Vernacular_P0_UploadingSettings = 2131362905;
			
			public const int Vernacular_P0_Usethecameraonyourdevicetotakeapictureofyourmedication46 = 2131362907;
			
			public const int Vernacular_P0_Usetheseoptionstodecidehowyourdataisdisplayed = 2131362908;
			
			public const int Vernacular_P0_Usethesetogglestodecidewhichofyourdatatrackersaredisplayedasgraphs46 = 2131362909;
			
			public const int Vernacular_P0_UsethetogglesbelowtochoosethetypesofnotificationthatyouwishtoreceiveonyourBuddyBand2 = 2131362910;
			
			public const int Vernacular_P0_UsethiscontroltounpairyourBuddyBand2fromthisdevice = 2131362911;
			
			public const int Vernacular_P0_UsethiscontroltounpairyourPUFFClickerfromthisdevice = 2131362912;
			
			public const int Vernacular_P0_UsethispageifyouhavebeeninstructedtodosobystaffattheTorvovikChildren39sHospital46 = 2131362913;
			
			public const int Vernacular_P0_Usethisscreentoaddnewreadings44inadditiontoanyotherdatayoumighthaveforthesameday46 = 2131362914;
			
			public const int Vernacular_P0_Valueisoutofrange46Pleasetryagain = 2131362915;
			
			public const int Vernacular_P0_Various = 2131362916;
			
			public const int Vernacular_P0_ViewReport = 2131362917;
			
			public const int Vernacular_P0_ViewResult = 2131362918;
			
			public const int Vernacular_P0_ViscFat = 2131362922;
			
			public const int Vernacular_P0_VisceralFat = 2131362919;
			
			public const int Vernacular_P0_Visceralfat1230125 = 2131362920;
			
			public const int Vernacular_P0_Visceralfatnotrecorded = 2131362921;
			
			public const int Vernacular_P0_Voicemail = 2131362923;
			
			public const int Vernacular_P0_Waist45hipRatio = 2131362924;
			
			public const int Vernacular_P0_Waisthipratio1230125 = 2131362925;
			
			public const int Vernacular_P0_Waisthiprationotrecorded = 2131362926;
			
			public const int Vernacular_P0_Waiting = 2131362927;
			
			public const int Vernacular_P0_WaitingforBluetooth464646 = 2131362929;
			
			public const int Vernacular_P0_Waitingforameasurement46Pleasetakeyourmeasurementnow46Themeasurementwillbeuploadedwhenyouremovethestripfromthemeter46 = 2131362928;
			
			public const int Vernacular_P0_Waitingforthemonitortostart = 2131362930;
			
			public const int Vernacular_P0_Waitingforthepulseoximetertofindyourpulse46 = 2131362931;
			
			public const int Vernacular_P0_Waitingforthepulseoximetertofindyourpulseagain46 = 2131362932;
			
			public const int Vernacular_P0_Waitingforyourmonitortocommunicate = 2131362933;
			
			public const int Vernacular_P0_WaitingtoStart = 2131362934;
			
			public const int Vernacular_P0_Waitingtostartthetest = 2131362935;
			
			public const int Vernacular_P0_Water = 2131362936;
			
			public const int Vernacular_P0_We39vesetasuggestedtargetweightthatwillgiveyouahealthyBMI46 = 2131362937;
			
			public const int Vernacular_P0_Wed = 2131362938;
			
			public const int Vernacular_P0_Wednesday = 2131362939;
			
			public const int Vernacular_P0_Week1230125 = 2131362940;
			
			public const int Vernacular_P0_Weekdays = 2131362941;
			
			public const int Vernacular_P0_Weekends = 2131362942;
			
			public const int Vernacular_P0_Weekly = 2131362943;
			
			public const int Vernacular_P0_Weeks = 2131362944;
			
			public const int Vernacular_P0_Weight = 2131362945;
			
			public const int Vernacular_P0_Weight1230125 = 2131362946;
			
			public const int Vernacular_P0_WeightChange = 2131362947;
			
			public const int Vernacular_P0_WeightLossGoal = 2131362948;
			
			public const int Vernacular_P0_WeightTarget = 2131362950;
			
			public const int Vernacular_P0_WeightTargetlastseton = 2131362951;
			
			public const int Vernacular_P0_WeightUnits = 2131362952;
			
			public const int Vernacular_P0_Weightnotrecorded = 2131362949;
			
			public const int Vernacular_P0_Wellbeing = 2131362953;
			
			public const int Vernacular_P0_Wellness = 2131362954;
			
			public const int Vernacular_P0_Wellness1230125 = 2131362955;
			
			public const int Vernacular_P0_Wellnessnotrecorded = 2131362956;
			
			public const int Vernacular_P0_Weneedtoidentifyyourmonitor46Pressandholdthepairbuttonuntilthedisplayshowsasabove46 = 2131362957;
			
			public const int Vernacular_P0_WewillstartyourEmailapplicationwithatemplatebugreport44includingsysteminformationandlogfiles46Pleasefillinasmuchinformationasyoucanaboutwhatyouweredoingandwhatwentwrong46 = 2131362958;
			
			public const int Vernacular_P0_Whatisthenameofthemedication63 = 2131362959;
			
			public const int Vernacular_P0_Whatisthestrengthofthemedication63 = 2131362960;
			
			public const int Vernacular_P0_Whattimeofthedayshouldyoutakethefirstdoseofthismedication63 = 2131362961;
			
			public const int Vernacular_P0_Whattypeofmedicationdoyouwishtoadd63 = 2131362962;
			
			public const int Vernacular_P0_WhenI39mfeelingworse44IcanincreasemyPreventerdoseto464646 = 2131362963;
			
			public const int Vernacular_P0_WhenI39mfeelingworse44IcanincreasemyRelieverdoseto464646 = 2131362964;
			
			public const int Vernacular_P0_Whenyourmeterisshownonthescreen44selectit46Thenumbershownisthelast4digitsoftheserialnumberonthebackofthemeter46 = 2131362965;
			
			public const int Vernacular_P0_Widget = 2131362967;
			
			public const int Vernacular_P0_Widgetaddedsuccessfully = 2131362968;
			
			public const int Vernacular_P0_Worstever = 2131362969;
			
			public const int Vernacular_P0_Wouldyouliketotakeaphotooruseyourgallery63 = 2131362970;
			
			public const int Vernacular_P0_Yes = 2131362971;
			
			public const int Vernacular_P0_Yesterday = 2131362972;
			
			public const int Vernacular_P0_Youalreadyhaveagoalsetup46Ifyousetupanewgoal44itwillreplacetheexistingone46 = 2131362973;
			
			public const int Vernacular_P0_Youcancancelhere44andMiberiowillcontinuetoworkoffline46Youwillberemindedagainnexttimeyoustarttheapp46 = 2131362974;
			
			public const int Vernacular_P0_Youcannotreducethisvaluehere46Pleaseusethedetailededitor46 = 2131362975;
			
			public const int Vernacular_P0_YoucanreturnyourBuddyBand2tothereleasefirmware46 = 2131362976;
			
			public const int Vernacular_P0_Youcanreviewthereportyourselfandsendwhenready46 = 2131362977;
			
			public const int Vernacular_P0_Youcanturnofforeditanyasnecessary46 = 2131362978;
			
			public const int Vernacular_P0_Youcanusethisformtoaddanewmedication46 = 2131362979;
			
			public const int Vernacular_P0_YouhavenotallowedthisApptousebluetooth46YouwillnotbeabletouseanyofourBluetoothdevices46 = 2131362980;
			
			public const int Vernacular_P0_Youhavereachedyourweighttarget = 2131362981;
			
			public const int Vernacular_P0_YourBMI = 2131362987;
			
			public const int Vernacular_P0_YourLast3BloodGlucoseReadings = 2131362991;
			
			public const int Vernacular_P0_YourLast3BloodKetoneReadings = 2131362993;
			
			public const int Vernacular_P0_YourLast3BloodPressureReadings = 2131362995;
			
			public const int Vernacular_P0_YourLast3BodyTemperatureReadings = 2131362997;
			
			public const int Vernacular_P0_YourLast3DailyStepTotals = 2131362999;
			
			public const int Vernacular_P0_YourLast3ForcedExhalationVolumeReadings = 2131363000;
			
			public const int Vernacular_P0_YourLast3OxygenReadings = 2131363002;
			
			public const int Vernacular_P0_YourLast3PeakFlowReadings = 2131363004;
			
			public const int Vernacular_P0_YourLast3WeightRecordings = 2131363007;
			
			public const int Vernacular_P0_YourScore = 2131363010;
			
			public const int Vernacular_P0_YourWeightHistory = 2131363012;
			
			public const int Vernacular_P0_Youractivityhasearnedyouthefollowing = 2131362982;
			
			public const int Vernacular_P0_Youranswerswillbecollatedattheendtogiveyouascore44whichwillhelpyouunderstandhowwellincontrolofyourasthmayouare46 = 2131362983;
			
			public const int Vernacular_P0_Yourasthmaappearstohavebeenreasonablywellcontrolledduringthepast4weeks46 = 2131362984;
			
			public const int Vernacular_P0_Yourasthmaappearstohavebeenundercontroloverthelast4weeks46 = 2131362985;
			
			public const int Vernacular_P0_Yourasthmamaynothavebeencontrolledduringthepast4weeks46 = 2131362986;
			
			public const int Vernacular_P0_Yourdatawillbedownloadedfromthecloudserver46Thedownloadwillstopwhenyouleavethispage46 = 2131362988;
			
			public const int Vernacular_P0_Yourdoctorornursecanrecommendanasthmaactionplantohelpimproveyourasthmacontrol46 = 2131362989;
			
			public const int Vernacular_P0_Yourhistoricalweightrecordings46 = 2131362990;
			
			public const int Vernacular_P0_Yourlast3bloodglucosereadings58 = 2131362992;
			
			public const int Vernacular_P0_Yourlast3bloodketonereadings58 = 2131362994;
			
			public const int Vernacular_P0_Yourlast3bloodpressurereadings58 = 2131362996;
			
			public const int Vernacular_P0_Yourlast3bodytemperaturereadings58 = 2131362998;
			
			public const int Vernacular_P0_Yourlast3forcedexhalationvolumereadings58 = 2131363001;
			
			public const int Vernacular_P0_Yourlast3oxygenreadings58 = 2131363003;
			
			public const int Vernacular_P0_Yourlast3peakflowreadings58 = 2131363005;
			
			public const int Vernacular_P0_Yourlast3weightrecordings = 2131363006;
			
			public const int Vernacular_P0_Yourmonitorhasbeensetupandisreadytouse46Pressnexttotakeareading46 = 2131363008;
			
			public const int Vernacular_P0_Yourpasswordhasbeenchanged44andyouneedtologinagain46 = 2131363009;
			
			public const int Vernacular_P0_Yourthermometer39suniqueIDcanbefoundonthewhitestickerinsidethebluebatterycover = 2131363011;
			
			public const int Vernacular_P0_Youshouldcompletethissurveywithyourparentorguardian44somakesureyouarebothready46 = 2131363013;
			
			public const int Vernacular_P0_Youshouldnowpassyourdevicetoyourparentorguardian44sothattheycananswerthenextfewquestions46 = 2131363014;
			
			public const int Vernacular_P0_Youwillanswersomequestionsfirst44andthenyouwillneedtopassyourdeviceovertoyouparentorguardiansotheycananswersomequestionsthemselves46 = 2131363015;
			
			public const int Vernacular_P0_Youwillhavetore45connectthisoradifferentmonitortotheMiberioappifyouwishtomeasureyourbloodpressureagain = 2131363016;
			
			public const int Vernacular_P0_bpm = 2131362086;
			
			public const int Vernacular_P0_cm = 2131362140;
			
			public const int Vernacular_P0_comparedtoyesterday = 2131362145;
			
			public const int Vernacular_P0_d47M = 2131362174;
			
			public const int Vernacular_P0_d47MHH58mm = 2131362175;
			
			public const int Vernacular_P0_dMMMHH58mm = 2131362252;
			
			public const int Vernacular_P0_dMMMyyyy = 2131362253;
			
			public const int Vernacular_P0_dd45MMM45yy = 2131362187;
			
			public const int Vernacular_P0_ddd44MMMMdd44yyyy = 2131362188;
			
			public const int Vernacular_P0_forcedexhalationvolume1230125oftargettoday = 2131362316;
			
			public const int Vernacular_P0_forcedexhalationvolumepercentageoftargetnotrecorded = 2131362318;
			
			public const int Vernacular_P0_ft = 2131362331;
			
			public const int Vernacular_P0_ft47in = 2131362332;
			
			public const int Vernacular_P0_g = 2131362334;
			
			public const int Vernacular_P0_imperial = 2131362406;
			
			public const int Vernacular_P0_in = 2131362408;
			
			public const int Vernacular_P0_kcal = 2131362436;
			
			public const int Vernacular_P0_kg = 2131362441;
			
			public const int Vernacular_P0_km = 2131362443;
			
			public const int Vernacular_P0_lb = 2131362453;
			
			public const int Vernacular_P0_m = 2131362468;
			
			public const int Vernacular_P0_mg47L = 2131362504;
			
			public const int Vernacular_P0_mg47dL = 2131362503;
			
			public const int Vernacular_P0_mg47dl = 2131362502;
			
			public const int Vernacular_P0_miles = 2131362505;
			
			public const int Vernacular_P0_min = 2131362506;
			
			public const int Vernacular_P0_minutes = 2131362507;
			
			public const int Vernacular_P0_mmHg = 2131362508;
			
			public const int Vernacular_P0_mmol47L = 2131362509;
			
			public const int Vernacular_P0_mmol47mol = 2131362510;
			
			public const int Vernacular_P0_ng47ml = 2131362536;
			
			public const int Vernacular_P0_peakflow1230125oftargettoday = 2131362580;
			
			public const int Vernacular_P0_peakflow_serial46png = 2131362578;
			
			public const int Vernacular_P0_peakflowpercentageoftargetnotrecorded = 2131362584;
			
			public const int Vernacular_P0_percent = 2131362588;
			
			public const int Vernacular_P0_pseudomonasaeruginosa11230125 = 2131362630;
			
			public const int Vernacular_P0_pseudomonasaeruginosa1notrecorded = 2131362631;
			
			public const int Vernacular_P0_pseudomonasaeruginosa21230125 = 2131362632;
			
			public const int Vernacular_P0_pseudomonasaeruginosa2notrecorded = 2131362633;
			
			public const int Vernacular_P0_puffs = 2131362636;
			
			public const int Vernacular_P0_sec = 2131362700;
			
			public const int Vernacular_P0_st = 2131362756;
			
			public const int Vernacular_P0_steps = 2131362765;
			
			public const int Vernacular_P0_stone = 2131362775;
			
			public const int Vernacular_P0_t = 2131362801;
			
			public const int Vernacular_P0_tracker_icon_bmi = 2131362860;
			
			public const int Vernacular_P0_tracker_icon_bp = 2131362861;
			
			public const int Vernacular_P0_tracker_icon_calories = 2131362862;
			
			public const int Vernacular_P0_tracker_icon_cholesterol = 2131362863;
			
			public const int Vernacular_P0_tracker_icon_duration = 2131362864;
			
			public const int Vernacular_P0_tracker_icon_glucose = 2131362865;
			
			public const int Vernacular_P0_tracker_icon_inr = 2131362866;
			
			public const int Vernacular_P0_tracker_icon_lungs = 2131362867;
			
			public const int Vernacular_P0_tracker_icon_measurement = 2131362868;
			
			public const int Vernacular_P0_tracker_icon_peak_flow = 2131362869;
			
			public const int Vernacular_P0_tracker_icon_protein = 2131362870;
			
			public const int Vernacular_P0_tracker_icon_pulse = 2131362871;
			
			public const int Vernacular_P0_tracker_icon_sleep_quality = 2131362872;
			
			public const int Vernacular_P0_tracker_icon_spo2 = 2131362873;
			
			public const int Vernacular_P0_tracker_icon_steps = 2131362874;
			
			public const int Vernacular_P0_tracker_icon_temp = 2131362875;
			
			public const int Vernacular_P0_tracker_icon_weight = 2131362876;
			
			public const int Vernacular_P0_tracker_icon_wellness = 2131362877;
			
			public const int Vernacular_P0_trackercategory_activity = 2131362878;
			
			public const int Vernacular_P0_trackercategory_bio = 2131362879;
			
			public const int Vernacular_P0_trackercategory_cardio = 2131362880;
			
			public const int Vernacular_P0_trackercategory_composition = 2131362881;
			
			public const int Vernacular_P0_trackercategory_lungfunc = 2131362882;
			
			public const int Vernacular_P0_trackercategory_other = 2131362883;
			
			public const int Vernacular_P0_trackercategory_temp = 2131362884;
			
			public const int Vernacular_P0_trackercategory_wellbeing = 2131362885;
			
			public const int Vernacular_P0_whichareprotectedandcannotbeedited46Youcanincreasethesevaluesbutnotreducethembelowtheselimits46 = 2131362966;
			
			public const int Vernacular_P0_yyyy = 2131363017;
			
			public const int Vernacular_P1_1230125dayago = 2131361884;
			
			public const int Vernacular_P1_1230125testtogo = 2131361892;
			
			public const int Vernacular_P1_DidyouCough63451230125testtogo = 2131362201;
			
			public const int Vernacular_P1_KeepNiceandCalm101230125secondtogo = 2131362438;
			
			public const int Vernacular_P2_1230125dayago = 2131361885;
			
			public const int Vernacular_P2_1230125testtogo = 2131361893;
			
			public const int Vernacular_P2_DidyouCough63451230125testtogo = 2131362202;
			
			public const int Vernacular_P2_KeepNiceandCalm101230125secondtogo = 2131362439;
			
			public const int abc_action_bar_home_description = 2131361832;
			
			public const int abc_action_bar_home_description_format = 2131361833;
			
			public const int abc_action_bar_home_subtitle_description_format = 2131361834;
			
			public const int abc_action_bar_up_description = 2131361835;
			
			public const int abc_action_menu_overflow_description = 2131361836;
			
			public const int abc_action_mode_done = 2131361837;
			
			public const int abc_activity_chooser_view_see_all = 2131361838;
			
			public const int abc_activitychooserview_choose_application = 2131361839;
			
			public const int abc_capital_off = 2131361840;
			
			public const int abc_capital_on = 2131361841;
			
			public const int abc_font_family_body_1_material = 2131361853;
			
			public const int abc_font_family_body_2_material = 2131361854;
			
			public const int abc_font_family_button_material = 2131361855;
			
			public const int abc_font_family_caption_material = 2131361856;
			
			public const int abc_font_family_display_1_material = 2131361857;
			
			public const int abc_font_family_display_2_material = 2131361858;
			
			public const int abc_font_family_display_3_material = 2131361859;
			
			public const int abc_font_family_display_4_material = 2131361860;
			
			public const int abc_font_family_headline_material = 2131361861;
			
			public const int abc_font_family_menu_material = 2131361862;
			
			public const int abc_font_family_subhead_material = 2131361863;
			
			public const int abc_font_family_title_material = 2131361864;
			
			public const int abc_search_hint = 2131361842;
			
			public const int abc_searchview_description_clear = 2131361843;
			
			public const int abc_searchview_description_query = 2131361844;
			
			public const int abc_searchview_description_search = 2131361845;
			
			public const int abc_searchview_description_submit = 2131361846;
			
			public const int abc_searchview_description_voice = 2131361847;
			
			public const int abc_shareactionprovider_share_with = 2131361848;
			
			public const int abc_shareactionprovider_share_with_application = 2131361849;
			
			public const int abc_toolbar_collapse_description = 2131361850;
			
			public const int appbar_scrolling_view_behavior = 2131361865;
			
			public const int bottom_sheet_behavior = 2131361866;
			
			public const int character_counter_pattern = 2131361867;
			
			public const int common_google_play_services_enable_button = 2131361792;
			
			public const int common_google_play_services_enable_text = 2131361793;
			
			public const int common_google_play_services_enable_title = 2131361794;
			
			public const int common_google_play_services_install_button = 2131361795;
			
			public const int common_google_play_services_install_text = 2131361796;
			
			public const int common_google_play_services_install_title = 2131361797;
			
			public const int common_google_play_services_notification_ticker = 2131361798;
			
			public const int common_google_play_services_unknown_issue = 2131361809;
			
			public const int common_google_play_services_unsupported_text = 2131361799;
			
			public const int common_google_play_services_update_button = 2131361800;
			
			public const int common_google_play_services_update_text = 2131361801;
			
			public const int common_google_play_services_update_title = 2131361802;
			
			public const int common_google_play_services_updating_text = 2131361803;
			
			public const int common_google_play_services_wear_update_text = 2131361804;
			
			public const int common_open_on_phone = 2131361805;
			
			public const int common_signin_button_text = 2131361806;
			
			public const int common_signin_button_text_long = 2131361807;
			
			public const int fcm_fallback_notification_channel_label = 2131361810;
			
			public const int library_name = 2131361808;
			
			public const int mr_button_content_description = 2131361811;
			
			public const int mr_cast_button_connected = 2131361812;
			
			public const int mr_cast_button_connecting = 2131361813;
			
			public const int mr_cast_button_disconnected = 2131361814;
			
			public const int mr_chooser_searching = 2131361815;
			
			public const int mr_chooser_title = 2131361816;
			
			public const int mr_controller_album_art = 2131361817;
			
			public const int mr_controller_casting_screen = 2131361818;
			
			public const int mr_controller_close_description = 2131361819;
			
			public const int mr_controller_collapse_group = 2131361820;
			
			public const int mr_controller_disconnect = 2131361821;
			
			public const int mr_controller_expand_group = 2131361822;
			
			public const int mr_controller_no_info_available = 2131361823;
			
			public const int mr_controller_no_media_selected = 2131361824;
			
			public const int mr_controller_pause = 2131361825;
			
			public const int mr_controller_play = 2131361826;
			
			public const int mr_controller_stop = 2131361827;
			
			public const int mr_controller_stop_casting = 2131361828;
			
			public const int mr_controller_volume_slider = 2131361829;
			
			public const int mr_system_route_name = 2131361830;
			
			public const int mr_user_route_category_name = 2131361831;
			
			public const int password_toggle_content_description = 2131361868;
			
			public const int path_password_eye = 2131361869;
			
			public const int path_password_eye_mask_strike_through = 2131361870;
			
			public const int path_password_eye_mask_visible = 2131361871;
			
			public const int path_password_strike_through = 2131361872;
			
			public const int search_menu_title = 2131361851;
			
			public const int status_bar_notification_info_overflow = 2131361852;
		}
	}
}
#pragma warning restore 1591
