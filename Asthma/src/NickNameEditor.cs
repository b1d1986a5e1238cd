using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	/// <summary>
	/// An entry that shows and edits the user's nick name (parameter "user-nickname"); the value is
	/// saved when editing completes or the entry loses focus.
	/// </summary>
	public class NickNameEditor : Entry, IParamSubscriber
	{
		const string PARAM = "user-nickname";
		DataModel model_;
		bool refreshing_;

		public NickNameEditor ()
		{
			model_ = CommonApp.CurrentCommonApp.getDataModel ();
			MessageCenterUtils.ParamsUpdated (this);
			Completed += Update;
			Unfocused += (sender, e) => Update (sender, e);
			Refresh ();
		}

		public void ParamsUpdated (ISet<string> names)
		{
			if (names == null || names.Contains (PARAM))
				Refresh ();
		}

		void Update (object sender, EventArgs args)
		{
			if (!refreshing_ && Text != model_.GetParameter (PARAM, ""))
				model_.SetParameter (PARAM, Text ?? "");
		}

		void Refresh ()
		{
			refreshing_ = true;
			try {
				Text = model_.GetParameter (PARAM, "");
			} finally {
				refreshing_ = false;
			}
		}
	}
}
