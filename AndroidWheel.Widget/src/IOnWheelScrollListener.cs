using Android.Runtime;

namespace AndroidWheel.Widget {
	// Metadata.xml XPath interface reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelScrollListener']"
	[Register ("fenverel/wheel/widget/OnWheelScrollListener", "", "AndroidWheel.Widget.IOnWheelScrollListenerInvoker")]
	public partial interface IOnWheelScrollListener : IJavaObject {
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelScrollListener']/method[@name='onScrollingFinished' and count(parameter)=1 and parameter[1][@type='fenverel.wheel.widget.WheelView']]"
		[Register ("onScrollingFinished", "(Lkankan/wheel/widget/WheelView;)V", "GetOnScrollingFinished_Lkankan_wheel_widget_WheelView_Handler:AndroidWheel.Widget.IOnWheelScrollListenerInvoker, WheelBinding")]
		void OnScrollingFinished (global::AndroidWheel.Widget.WheelView p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='OnWheelScrollListener']/method[@name='onScrollingStarted' and count(parameter)=1 and parameter[1][@type='fenverel.wheel.widget.WheelView']]"
		[Register ("onScrollingStarted", "(Lkankan/wheel/widget/WheelView;)V", "GetOnScrollingStarted_Lkankan_wheel_widget_WheelView_Handler:AndroidWheel.Widget.IOnWheelScrollListenerInvoker, WheelBinding")]
		void OnScrollingStarted (global::AndroidWheel.Widget.WheelView p0);
	}
}
