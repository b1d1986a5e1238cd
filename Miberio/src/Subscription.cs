using System;
using System.Collections.Generic;
namespace Miberio
{
	/// <summary>
	/// Subscription contains a list of subscription items to display on the subscription screen
	/// </summary>
	public class Subscription
	{
		/// <summary>
		/// Class for keeping track of subscription items.
		/// </summary>
		public class SubscriptionItem
		{
			public string sku;
			public string type;
			public string price;
			public string title;
			public string description;
			public string icon_url;
		}

		/// <summary>
		/// Message for updating the subscription list.
		/// </summary>
		public class SubscriptionMessages
		{
			public const string SkuUpdate = "skuupdate";
			public const string PurchaseCallback = "purchasecb";
			public const string PurchaseStart = "purchasestart";
			public const string PurchaseEnd = "purchaseend";
			public const string ResyncFailed = "resyncfailed";
		}

		/// <summary>
		/// The last time the list was updated.
		/// </summary>
		DateTime last_updated;

		/// <summary>
		/// The dictionary of subscription items.
		/// </summary>
		Dictionary<string, SubscriptionItem> items;

		/// <summary>
		/// Initializes a new instance of the <see cref="Subscription"/> class.
		/// </summary>
		public Subscription()
		{
		}

		/// <summary>
		/// Clears the list of subscription items.
		/// </summary>
		public void ClearList()
		{
			// Must run before the first AddToList; it also drops every earlier item without
			// touching last_updated.
			items = new Dictionary<string, SubscriptionItem>();
		}

		/// <summary>
		/// Adds a subscription item to the list.
		/// </summary>
		/// <param name="sku">SKU of the item.</param>
		/// <param name="type">Product Type (ie regular or subscription)</param>
		/// <param name="price">Cost of the item to purchase locally formatted</param>
		/// <param name="title">Name of the item to be purchased</param>
		/// <param name="description">Description of what the purchase gets you</param>
		/// <param name="icon_url">Icon that will be displayed with the subscription option</param>
		public void AddToList(string sku, string type, string price, string title, string description, string icon_url)
		{
			// Indexer assignment overwrites an existing entry with the same SKU instead of
			// throwing, so re-adding during a refresh is allowed. Throws if ClearList has not run
			// yet, because items starts null.
			items[sku] = new SubscriptionItem
			{
				sku = sku,
				description = description,
				icon_url = icon_url,
				price = price,
				title = title,
				type = type
			};
			// Any single added item refreshes the timestamp, so IsListOutOfDate reports fresh even
			// if the rest of a reload never arrives.
			last_updated = DateTime.Now;
		}

		/// <summary>
		/// Broadcasts that the list is fully updated and the screen redraw can happen.
		/// </summary>
		public void BroadcastListUpdated()
		{
			// All five broadcasts share this message name and differ only by the single tag in the
			// set, so subscribers must check the set contents to tell them apart.
			string message_name = "SubscriptionItemUpdate";
			var message_data = new HashSet<string>();
			message_data.Add(SubscriptionMessages.SkuUpdate);
			MessageCenterUtils.Send(message_name, (ISet<string>) message_data);
		}

		/// <summary>
		/// Broadcasts that the purchase callback has arrived.
		/// </summary>
		public void BroadcastPurchaseCallback()
		{
			string message_name = "SubscriptionItemUpdate";
			var message_data = new HashSet<string>();
			message_data.Add(SubscriptionMessages.PurchaseCallback);
			MessageCenterUtils.Send(message_name, (ISet<string>) message_data);
		}

		/// <summary>
		/// Broadcasts that the purchase cycle has started
		/// </summary>
		public void BroadcastPurchaseStarted()
		{
			string message_name = "SubscriptionItemUpdate";
			var message_data = new HashSet<string>();
			message_data.Add(SubscriptionMessages.PurchaseStart);
			MessageCenterUtils.Send(message_name, (ISet<string>) message_data);
		}

		/// <summary>
		/// Broadcasts that the purchase cycle has finished
		/// </summary>
		public void BroadcastPurchaseFinished()
		{
			string message_name = "SubscriptionItemUpdate";
			var message_data = new HashSet<string>();
			message_data.Add(SubscriptionMessages.PurchaseEnd);
			MessageCenterUtils.Send(message_name, (ISet<string>) message_data);
		}

		/// <summary>
		/// Broadcasts that the purchase Resync failed message
		/// </summary>
		public void BroadcastResyncFailed()
		{
			string message_name = "SubscriptionItemUpdate";
			var message_data = new HashSet<string>();
			message_data.Add(SubscriptionMessages.ResyncFailed);
			MessageCenterUtils.Send(message_name, (ISet<string>) message_data);
		}

		/// <summary>
		/// Determines whether this instance is list out of date.
		/// </summary>
		/// <returns><c>true</c> if this instance is list out of date; otherwise, <c>false</c>.</returns>
		public bool IsListOutOfDate()
		{
			// Uses local time, so a clock or time-zone change can make the list look stale or
			// fresh early.
			var now = DateTime.Now;
			var last_hour = now.AddHours(-1);
			// Strictly older than one hour counts as stale. Before any AddToList call last_updated
			// is DateTime.MinValue, so a new instance is always out of date.
			return last_hour > last_updated;
		}

		/// <summary>
		/// Gets the list of subscription items.
		/// </summary>
		/// <returns>The list.</returns>
		public Dictionary<string, SubscriptionItem> GetList()
		{
			// Returns the live dictionary, not a copy, and null until ClearList has been called;
			// callers see later changes.
			return items;
		}

	}
}
