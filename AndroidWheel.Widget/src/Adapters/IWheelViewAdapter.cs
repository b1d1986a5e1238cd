/*
 * Declares the managed side of a Java wheel adapter interface so that .NET code and Java code can
 * call each other through JNI. Each member's Register attribute gives the Java method name, its
 * JNI signature, and the handler on the invoker type in the WheelBinding assembly that bridges the
 * call. The interface provides an item count, a view for each index (given a view that may be
 * reused and the parent group), and an empty item view. It also lets DataSetObserver instances be
 * hooked in and out to hear of data changes.
 */
using Android.Runtime;

namespace AndroidWheel.Widget.Adapters {
	// Metadata.xml XPath interface reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']"
	[Register ("fenverel/wheel/widget/adapters/WheelViewAdapter", "", "AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker")]
	public partial interface IWheelViewAdapter : IJavaObject {
		
		/// <summary>
		/// This property is read-only because only a getter is bound. It maps to Java getItemsCount
		/// with JNI signature "()I", which means no arguments and an int result. The int here and
		/// the index parameter of GetItem share the same JNI type I.
		/// </summary>
		int ItemsCount {
			// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']/method[@name='getItemsCount' and count(parameter)=0]"
			[Register ("getItemsCount", "()I", "GetGetItemsCountHandler:AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker, WheelBinding")]
			get;
		}
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']/method[@name='getEmptyItem' and count(parameter)=2 and parameter[1][@type='android.view.View'] and parameter[2][@type='android.view.ViewGroup']]"
		[Register ("getEmptyItem", "(Landroid/view/View;Landroid/view/ViewGroup;)Landroid/view/View;", "GetGetEmptyItem_Landroid_view_View_Landroid_view_ViewGroup_Handler:AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker, WheelBinding")]
		global::Android.Views.View GetEmptyItem (global::Android.Views.View p0, global::Android.Views.ViewGroup p1);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']/method[@name='getItem' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='android.view.View'] and parameter[3][@type='android.view.ViewGroup']]"
		[Register ("getItem", "(ILandroid/view/View;Landroid/view/ViewGroup;)Landroid/view/View;", "GetGetItem_ILandroid_view_View_Landroid_view_ViewGroup_Handler:AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker, WheelBinding")]
		global::Android.Views.View GetItem (int p0, global::Android.Views.View p1, global::Android.Views.ViewGroup p2);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']/method[@name='registerDataSetObserver' and count(parameter)=1 and parameter[1][@type='android.database.DataSetObserver']]"
		[Register ("registerDataSetObserver", "(Landroid/database/DataSetObserver;)V", "GetRegisterDataSetObserver_Landroid_database_DataSetObserver_Handler:AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker, WheelBinding")]
		void RegisterDataSetObserver (global::Android.Database.DataSetObserver p0);
		
		// Metadata.xml XPath method reference: path="/api/package[@name='fenverel.wheel.widget.adapters']/interface[@name='WheelViewAdapter']/method[@name='unregisterDataSetObserver' and count(parameter)=1 and parameter[1][@type='android.database.DataSetObserver']]"
		[Register ("unregisterDataSetObserver", "(Landroid/database/DataSetObserver;)V", "GetUnregisterDataSetObserver_Landroid_database_DataSetObserver_Handler:AndroidWheel.Widget.Adapters.IWheelViewAdapterInvoker, WheelBinding")]
		void UnregisterDataSetObserver (global::Android.Database.DataSetObserver p0);
	}
}
