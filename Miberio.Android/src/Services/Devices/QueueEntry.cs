using System;

namespace Miberio.Android.Services.Devices
{
	/// <summary>
	/// One task of Activ8BTManager's queue, tagged with the device it is for.
	/// </summary>
	internal class QueueEntry
	{
		public QueueEntry(Action action, string label, Guid device)
		{
			this.action = action;
			this.label = label;
			this.device = device;
		}

		public Action action;
		public string label;
		public Guid device;
		public bool finished;
	}
}
