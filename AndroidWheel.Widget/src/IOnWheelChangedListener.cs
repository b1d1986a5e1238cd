using Android.Runtime;

namespace AndroidWheel.Widget {
	// Metadata.xml XPath interface reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelChangedListener']"
	[Register ("fenverel/wheel/widget/OnWheelChangedListener", "", "AndroidWheel.Widget.IOnWheelChangedListenerInvoker")]
	public partial interface IOnWheelChangedListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelChangedListener']/method[@name='onChanged' and count(parameter)=3 and parameter[1][@type='fenverel.wheel.widget.WheelView'] and parameter[2][@type='int'] and parameter[3][@type='int']]"
		[Register ("onChanged", "(Lkankan/wheel/widget/WheelView;II)V", "GetOnChanged_Lkankan_wheel_widget_WheelView_IIHandler:AndroidWheel.Widget.IOnWheelChangedListenerInvoker, WheelBinding")]
		void OnChanged (global::AndroidWheel.Widget.WheelView p0, int p1, int p2);
	}
}
