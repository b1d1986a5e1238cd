using System;
using Android.Runtime;

namespace AndroidWheel.Widget {

	// Metadata.xml XPath interface reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='WheelAdapter']"
	[Register ("fenverel/wheel/widget/WheelAdapter", "", "AndroidWheel.Widget.IWheelAdapterInvoker")]
	public partial interface IWheelAdapter : IJavaObject {
		
		/// <summary>
		/// Total number of entries the wheel can show; a Java getItemsCount call is routed through
		/// the invoker named in the attribute.
		/// </summary>
		int ItemsCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='WheelAdapter']/method[@name='getItemsCount' and count(parameter)=0]"
			[Register ("getItemsCount", "()I", "GetGetItemsCountHandler:AndroidWheel.Widget.IWheelAdapterInvoker, WheelBinding")]
			get;
		}
		
		/// <summary>
		/// Declared as a plain int getter, so a value is needed on every call from Java.
		/// </summary>
		int MaximumLength {
			// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='WheelAdapter']/method[@name='getMaximumLength' and count(parameter)=0]"
			[Register ("getMaximumLength", "()I", "GetGetMaximumLengthHandler:AndroidWheel.Widget.IWheelAdapterInvoker, WheelBinding")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget']/interface[@name='WheelAdapter']/method[@name='getItem' and count(parameter)=1 and parameter[1][@type='int']]"
		[Register ("getItem", "(I)Ljava/lang/String;", "GetGetItem_IHandler:AndroidWheel.Widget.IWheelAdapterInvoker, WheelBinding")]
		string GetItem (int p0);
	}
}
