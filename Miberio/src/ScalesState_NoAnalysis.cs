/*
 * Shown when the scales return a weight without body-composition values. The page is built on each
 * entry from the weight in TempWeight. Button 1 discards the weight and moves to the error state.
 * Button 2 stores the weight alone under the body-analyser source and ends the flow.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

using Newtonsoft.Json;

using Xamarin.Forms.Xaml;
using SelviTro;

namespace Miberio
{
	public class ScalesState_NoAnalysis : GenericState<BluetoothSmartScales>
	{
		BluetoothSmartScales model_;
		public ScalesState_NoAnalysis(BluetoothSmartScales model) : base(model, "No Analysis")
		{
			model_ = model;
			TopText = Vernacular.Catalog.GetString ("");
			BottomText = Vernacular.Catalog.GetString ("");
			Button1Label = Vernacular.Catalog.GetString ("");
		}

		public override void StateStarted() 
		{
			base.StateStarted ();
			// The content is built here rather than in the constructor, because TempWeight is only
			// set just before this state is entered.
			Content = new ScalesNoAnalysisPage(this, model_.TempWeight);
		}

		public override void OnButton1() 
		{
            model_.TempWeight = 0.0;
			State = StateMachine.State_Error;
		}

        public override void OnButton2() 
		{
            DateTime now = DateTime.Now;
            String source = "scales/body-analyser";

            var values = new Dictionary<String, Object>();
            values.Add("Weight", model_.TempWeight);

            StateMachine.DataModel.SetData(source, Guid.NewGuid(), now, now, null, values);
            // The weight is reset after saving so that a later visit cannot store it twice.
            model_.TempWeight = 0.0;
            Done();
		}
	}
}
