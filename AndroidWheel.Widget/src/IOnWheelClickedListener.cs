using Android.Runtime;

namespace AndroidWheel.Widget {
	// Metadata.xml XPath interface reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelClickedListener']"
	[Register ("fenverel/wheel/widget/OnWheelClickedListener", "", "AndroidWheel.Widget.IOnWheelClickedListenerInvoker")]
	public partial interface IOnWheelClickedListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelClickedListener']/method[@name='onItemClicked' and count(parameter)=2 and parameter[1][@type='fenverel.wheel.widget.WheelView'] and parameter[2][@type='int']]"
		[Register ("onItemClicked", "(Lkankan/wheel/widget/WheelView;I)V", "GetOnItemClicked_Lkankan_wheel_widget_WheelView_IHandler:AndroidWheel.Widget.IOnWheelClickedListenerInvoker, WheelBinding")]
		void OnItemClicked (global::AndroidWheel.Widget.WheelView p0, int p1);
	}
}
