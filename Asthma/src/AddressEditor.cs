using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Xamarin.Forms;
using Miberio;

namespace Asthma
{
	/// <summary>
	/// An entry for one line (0 to 3) of the user's address. The parameter "user-address" holds the
	/// address as a JSON list of one-entry dictionaries, one per line, in order (as
	/// CarePlanAsthmaAttack reads it); this editor shows its line and writes it back in place.
	/// </summary>
	public class AddressEditor : Entry, IParamSubscriber
	{
		const string PARAM = "user-address";
		DataModel model_;
		string def_;
		int line_;
		bool refreshing_;

		public AddressEditor (string def, int line)
		{
			model_ = CommonApp.CurrentCommonApp.getDataModel ();
			def_ = def;
			line_ = line;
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

		List<Dictionary<string, object>> ReadLines ()
		{
			List<Dictionary<string, object>> lines = null;
			try {
				lines = JsonConvert.DeserializeObject<List<Dictionary<string, object>>> (model_.GetParameter (PARAM, ""));
			} catch {
			}
			return lines ?? new List<Dictionary<string, object>> ();
		}

		void Update (object sender, EventArgs args)
		{
			if (refreshing_)
				return;
			var lines = ReadLines ();
			while (lines.Count <= line_)
				lines.Add (new Dictionary<string, object> { { "line" + (lines.Count + 1), "" } });
			string key = "line" + (line_ + 1);
			foreach (var k in lines [line_].Keys)
				key = k;
			if ((lines [line_] [key] as string) == (Text ?? ""))
				return;
			lines [line_] = new Dictionary<string, object> { { key, Text ?? "" } };
			model_.SetParameter (PARAM, JsonConvert.SerializeObject (lines));
		}

		void Refresh ()
		{
			refreshing_ = true;
			try {
				var lines = ReadLines ();
				string text = def_;
				if (line_ < lines.Count)
					foreach (var v in lines [line_].Values)
						text = v as string;
				Text = text;
			} finally {
				refreshing_ = false;
			}
		}
	}
}
