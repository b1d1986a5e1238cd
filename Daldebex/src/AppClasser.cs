/*
 * Builds a two-tab help page and the list of measuring devices this app offers for upload.
 * A4UploadDevices passes a static list of three devices to its base class, together with the
 * measurement callback. Each device's MeasureEvent handler opens a measurement page on the current
 * app. That page reports results through OnMeasure, which forwards them to the callback kept in a
 * static field. Because the field is static, the callback of the most recently constructed
 * instance receives results for every device.
 */
using System.Collections.Generic;

using Xamarin.Forms;

using System;

using Vernacular;

using Miberio;



namespace Daldebex
{

    /// <summary>
    /// Page with tabs to help widgets for this app.
    /// </summary>
    public class HelpPage : TabLayout
    {
    	public HelpPage(DateTime? target_date=null)
    	{
            // Each tab holds a Factory lambda rather than a built view, so Help or the web page is
            // only created when that factory is invoked.
            List<TabLayout.TabDefinition> tabs = new List<TabLayout.TabDefinition>
                 {
                    new TabLayout.TabDefinition{
                            Label=Catalog.GetString("Device Support", "Help Page Tab"),
                            Factory= () => (View)WebFactory.MakeWebPage("help/#/help_list", Catalog.GetString("Device Support"))}, 	// complex factory to defer until required
                    new TabLayout.TabDefinition{
                            Label=Catalog.GetString("Support Info", "Help Page Tab"),
                            Factory= () => (View) new Help()}, 	// just a simple function
                 };
            SetTabs(tabs, 0);
	}
            
    }






    /// <summary>
    /// Handle the devices allowed for this app.
    /// </summary>
    public class A4UploadDevices : UploadDevices
    {

	/// <summary>
	/// List of devices for this app.
	/// </summary>
	static List<Miberio.UploadDevices.Activ8UploadDevice> add_devices = new List<Miberio.UploadDevices.Activ8UploadDevice>
	{
		new Activ8UploadDevice
			{
				// The two oximeter entries track the same values and differ only in icon and
				// handler, and each handler selects its own variant.
				Name=Catalog.GetString("Pulse Oximeter"),
				Description=Catalog.GetString("Measures oxygen saturation and heart rate"),
				Icon="device_icon_pulseox.png",
				Tracker=MetaData.OXYGEN,
				Tracker2=MetaData.PULSE,
				MeasureEvent=MeasurePulseOx1
			},
		new Activ8UploadDevice
			{
				Name=Catalog.GetString("Pulse Oximeter2"),
				Description=Catalog.GetString("Measures oxygen saturation and heart rate"),
				Icon="device_icon_pulseox2.png",
				Tracker=MetaData.OXYGEN,
				Tracker2=MetaData.PULSE,
				MeasureEvent=MeasurePulseOx2
			},
		new Activ8UploadDevice
			{
				Name=Catalog.GetString("Thermometer"),
				Description=Catalog.GetString("Measures body and room temperature"),
				Icon="device_icon_thermometer.png",
				Tracker=MetaData.BODY_TEMPERATURE,
				Tracker2=MetaData.ROOM_TEMPERATURE,
				MeasureEvent=MeasureTemperature
			}
	};

	/// <summary>
	/// The callback goes to the base class and is also kept in the static field, so the static
	/// handlers below can reach it.
	/// </summary>
	public A4UploadDevices(Action<IList<string>, string> _on_measure):
	base(_on_measure, add_devices, false) {
		on_measure_ = _on_measure;
	}



	static Action<IList<string>, string> on_measure_; // caution - shared between all possible devices at once

	static void OnMeasure(IList<string> trackers, string source)
	{
		// If no instance has been constructed yet, the field is null and measurement results are
		// dropped.
		if (on_measure_!=null)
			on_measure_(trackers, source);
	}


	static void MeasurePulseOx1(object sender, EventArgs args) 
	{
		// The variant is selected before Measure runs, so the selection is already set when the
		// page is created.
		PulseOxPage.SetPulseOx1();
		PulseOxPage pp = PulseOxPage.Measure(OnMeasure);
		CommonApp.CurrentCommonApp.PushDirect(pp);
	}


	static void MeasurePulseOx2(object sender, EventArgs args) 
	{
		PulseOxPage.SetPulseOx2();
		PulseOxPage pp = PulseOxPage.Measure(OnMeasure);
		CommonApp.CurrentCommonApp.PushDirect(pp);
	}


	/// <summary>
	/// Run a temperature measurement.
	/// </summary>
	static void MeasureTemperature(object sender, EventArgs args) 
	{
		// Unlike the oximeter handlers, no variant is selected first.
		View tp = TemperaturePage.Measure(OnMeasure);
		CommonApp.CurrentCommonApp.PushDirect(tp);
	}


    }


}
