/*
 * Wraps the Xamarin.Forms MessagingCenter so that objects implementing small subscriber interfaces
 * receive app-wide notifications by message name. Each public subscribe method registers the
 * subscriber under a fixed message string with a closure from a private Make* factory, which holds
 * the subscriber only through a WeakReference and forwards the message to one interface method.
 * The Send helpers post messages from one shared sender object onto the main thread. Unsubscribe
 * removes registrations by testing which interfaces an object implements. Message string, sender
 * type and argument type must agree across all three parts for a message to be delivered or
 * removed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Xamarin.Forms;

namespace Miberio
{
	/// <summary>
	/// Bundles the four values of a data-updated message into one argument, because a
	/// MessagingCenter message carries at most one argument; SendDataUpdated fills it and
	/// MakeDataSubscriber unpacks it into IDataSubscriber.DataUpdated.
	/// </summary>
	internal class DataSubscriberInternal
	{
		public ISet<string> names;
		public ISet<string> sources;
		/// <summary>
		/// Both dates are passed through unchanged; nothing checks that min_date is not later than
		/// max_date.
		/// </summary>
		public DateTime min_date;
		public DateTime max_date;
	}

	public static class MessageCenterUtils
	{
		#region Local Subscriber
		/// <summary>
		/// The closure captures only the weak reference, so the registration held by
		/// MessagingCenter does not keep the subscriber alive through it; once the subscriber is
		/// collected, TryGetTarget fails and the message is dropped without error. Every other
		/// Make* factory below has this same shape.
		/// </summary>
		static private Action<object, ISet<string>> MakeLocalParamSubscriber( WeakReference<ILocalParamSubscriber> receiver )
		{
			return ( sender, obj ) =>
			{
				if( receiver.TryGetTarget( out ILocalParamSubscriber recv ) )
					recv.LocalParamsUpdated( obj );
			};
		}
		/// <summary>
		/// Uses the subscriber as the MessagingCenter key and passes no source filter, so a message
		/// from any object sender with an ISet&lt;string&gt; argument is delivered; Unsubscribe
		/// must name the same &lt;Object, ISet&lt;String&gt;&gt; type pair to remove it.
		/// </summary>
		static public void LocalParamsUpdated( ILocalParamSubscriber subscriber )
		{
			MessagingCenter.Subscribe( 
				subscriber, 
				"LocalParametersUpdatedMessage", 
				MakeLocalParamSubscriber( new WeakReference<ILocalParamSubscriber>( subscriber ) ) 
			);
		}
		#endregion Local Subscriber

		#region Params Subscriber
		/// <summary>
		/// The set argument reaches ParamsUpdated as received, with no null check or copy in
		/// between.
		/// </summary>
		static private Action<object, ISet<string>> MakeParamSubscriber( WeakReference<IParamSubscriber> receiver )
		{
			return ( sender, obj ) =>
			{
				if( receiver.TryGetTarget( out IParamSubscriber recv ) )
					recv.ParamsUpdated( obj );
			};
		}
		/// <summary>
		/// Only Send(String, ISet&lt;String&gt;) reaches this registration; a send of the same
		/// message name without an argument does not match, because MessagingCenter also matches on
		/// the argument type.
		/// </summary>
		static public void ParamsUpdated( IParamSubscriber subscriber )
		{
			MessagingCenter.Subscribe( 
				subscriber, 
				"ParametersUpdatedMessage", 
				MakeParamSubscriber( new WeakReference<IParamSubscriber>( subscriber ) ) 
			);
		}
		#endregion Params Subscriber

		#region Data Subscriber
		/// <summary>
		/// Reads the four fields straight off the bundle; SendDataUpdated creates a new bundle for
		/// every send, so the object itself is never null when produced by this class.
		/// </summary>
		static private Action<object, DataSubscriberInternal> MakeDataSubscriber( WeakReference<IDataSubscriber> receiver )
		{
			return ( sender, obj ) =>
			{
				if( receiver.TryGetTarget( out IDataSubscriber recv ) )
					recv.DataUpdated( obj.names, obj.sources, obj.min_date, obj.max_date );
			};
		}
		/// <summary>
		/// Registered with DataSubscriberInternal as the argument type, the same pair
		/// SendDataUpdated sends; a send of this name with no argument or with a set would not
		/// reach it.
		/// </summary>
		static public void DataUpdated( IDataSubscriber subscriber )
		{
			MessagingCenter.Subscribe( 
				subscriber, 
				"UserUpdatedMessage", 
				MakeDataSubscriber( new WeakReference<IDataSubscriber>( subscriber ) ) 
			);
		}
		#endregion Data Subscriber

		#region Avatar Subscriber
		/// <summary>
		/// Argument-free messages use Action&lt;object&gt;, so the subscription has object as
		/// sender type and no argument type, matching the Send(String) overload and the
		/// &lt;Object&gt; Unsubscribe calls.
		/// </summary>
		static private Action<object> MakeAvatarSubscriber( WeakReference<IAvatarSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IAvatarSubscriber recv ) )
					recv.AvatarChanged();
			};
		}
		static public void AvatarUpdated( IAvatarSubscriber subscriber )
		{
			MessagingCenter.Subscribe( 
				subscriber, 
				"AvatarChanged", 
				MakeAvatarSubscriber( new WeakReference<IAvatarSubscriber>( subscriber ) ) 
			);
		}
		#endregion Avatar Subscriber

		#region SyncSubscriber
		/// <summary>
		/// Same weak forwarding shape as the others, calling SyncStatusChanged.
		/// </summary>
		static private Action<object> MakeSyncStatusSubscriber( WeakReference<ISyncStatusSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ISyncStatusSubscriber recv ) )
					recv.SyncStatusChanged();
			};
		}
		static public void SubscribeToSyncStatus( ISyncStatusSubscriber subscriber )
		{
			MessagingCenter.Subscribe( 
				subscriber,
				"SyncStatusChanged",
				MakeSyncStatusSubscriber( new WeakReference<ISyncStatusSubscriber>( subscriber ) ) 
			);
		}
		#endregion SyncSubscriber

		#region MessageBadgeSubscriber
		static private Action<object> MakeMessageBadgeSubscriber( WeakReference<IMessageBadgeSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IMessageBadgeSubscriber recv ) )
					recv.MessageBadgeChanged();
			};
		}
		/// <summary>
		/// The message name MessageBadgeChanged is what Send(String) must use, compared exactly,
		/// case included.
		/// </summary>
		static public void MessageBadgeUpdated( IMessageBadgeSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"MessageBadgeChanged",
				MakeMessageBadgeSubscriber( new WeakReference<IMessageBadgeSubscriber>( subscriber ) ) 
			);
		}
		/// <summary>
		/// Built and registered the same way as the message badge, but for the separate
		/// ApplicationBadgeChanged message.
		/// </summary>
		static private Action<object> MakeApplicationBadgeSubscriber( WeakReference<IApplicationBadgeSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IApplicationBadgeSubscriber recv ) )
					recv.ApplicationBadgeChanged();
			};
		}
		static public void ApplicationBadgeUpdated( IApplicationBadgeSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"ApplicationBadgeChanged",
				MakeApplicationBadgeSubscriber( new WeakReference<IApplicationBadgeSubscriber>( subscriber ) ) 
			);
		}
		#endregion MessageBadgeSubscriber

		#region ThemeSubscriber
		static private Action<object> MakeThemeChangedSubscriber( WeakReference<IThemeChangedSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IThemeChangedSubscriber recv ) )
					recv.ThemeChanged();
			};
		}
		/// <summary>
		/// Registers under ThemeChanged using the same factory and interface as
		/// SubscribeToThemeChanged further down.
		/// </summary>
		static public void ThemeUpdated( IThemeChangedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"ThemeChanged",
				MakeThemeChangedSubscriber( new WeakReference<IThemeChangedSubscriber>( subscriber ) ) 
			);
		}
		#endregion ThemeSubscriber

		#region DaySubscriber
		static private Action<object> MakeDaySubscriber( WeakReference<IDaySubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IDaySubscriber recv ) )
					recv.DayUpdated();
			};
		}
		/// <summary>
		/// Listens for DayChanged with no argument; a live subscriber's DayUpdated runs on whatever
		/// thread the send is dispatched on, which is the main thread for the Send helpers here.
		/// </summary>
		static public void DayUpdated( IDaySubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"DayChanged",
				MakeDaySubscriber( new WeakReference<IDaySubscriber>( subscriber ) ) 
			);
		}
		#endregion DaySubscriber

		#region UserChanged
		static private Action<object> MakeUserChangedSubscriber( WeakReference<IUserChangedSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IUserChangedSubscriber recv ) )
					recv.UserChanged();
			};
		}
		/// <summary>
		/// The message name is UserChangedMessage, distinct from UserUpdatedMessage used by the
		/// data subscription, which carries arguments.
		/// </summary>
		static public void SubscribeToUserChanged( IUserChangedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"UserChangedMessage",
				MakeUserChangedSubscriber( new WeakReference<IUserChangedSubscriber>( subscriber ) ) 
			);
		}
		#endregion UserChanged

		#region AuthFailed
		static private Action<object> MakeAuthFailedSubscriber( WeakReference<IAuthFailedSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IAuthFailedSubscriber recv ) )
					recv.AuthFailed();
			};
		}
		/// <summary>
		/// Fires AuthFailed on the subscriber for each AuthFailed message; no argument describes
		/// the failure.
		/// </summary>
		static public void SubscribeToAuthFailed( IAuthFailedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"AuthFailed",
				MakeAuthFailedSubscriber( new WeakReference<IAuthFailedSubscriber>( subscriber ) ) 
			);
		}
		#endregion AuthFailed

		#region SyncComplete
		static private Action<object> MakeSyncCompleteSubscriber( WeakReference<ISyncCompleteSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ISyncCompleteSubscriber recv ) )
					recv.SyncComplete();
			};
		}
		/// <summary>
		/// The message name is SynchronisationComplete, spelled differently from the method name;
		/// senders must use this exact string.
		/// </summary>
		static public void SubscribeToSyncComplete( ISyncCompleteSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"SynchronisationComplete",
				MakeSyncCompleteSubscriber( new WeakReference<ISyncCompleteSubscriber>( subscriber ) ) 
			);
		}
		#endregion SyncComplete

		#region ThemeChanged
		/// <summary>
		/// Subscribes to the same ThemeChanged message through the same factory as ThemeUpdated.
		/// </summary>
		static public void SubscribeToThemeChanged( IThemeChangedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"ThemeChanged",
				MakeThemeChangedSubscriber( new WeakReference<IThemeChangedSubscriber>( subscriber ) ) 
			);
		}
		#endregion ThemeChanged

		#region Download
		static private Action<object> MakeDownloadCompleteSubscriber( WeakReference<IDownloadCompleteSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IDownloadCompleteSubscriber recv ) )
					recv.DownloadComplete();
			};
		}
		/// <summary>
		/// Listens for DownloadComplete with no argument.
		/// </summary>
		static public void SubscribeToDownloadComplete( IDownloadCompleteSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"DownloadComplete",
				MakeDownloadCompleteSubscriber( new WeakReference<IDownloadCompleteSubscriber>( subscriber ) ) 
			);
		}
		#endregion Download

		#region UploadStatus
		static private Action<object> MakeUploadStatusSubscriber( WeakReference<IUploadStatusSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IUploadStatusSubscriber recv ) )
					recv.UploadStatusChanged();
			};
		}
		/// <summary>
		/// Listens for UploadStatusChanged with no argument; the subscriber must read any status
		/// itself.
		/// </summary>
		static public void SubscribeToUploadStatus( IUploadStatusSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"UploadStatusChanged",
				MakeUploadStatusSubscriber( new WeakReference<IUploadStatusSubscriber>( subscriber ) ) 
			);
		}
		#endregion UploadStatus

		#region PhoneStepCounter
		/// <summary>
		/// The callback name PhoneStepCounterStatusChanged differs from the message name
		/// PhoneStepCounterChanged used to register.
		/// </summary>
		static private Action<object> MakePhoneStepCounterSubscriber( WeakReference<IPhoneStepCounterSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IPhoneStepCounterSubscriber recv ) )
					recv.PhoneStepCounterStatusChanged();
			};
		}
		static public void SubscribeToPhoneStepCounter( IPhoneStepCounterSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"PhoneStepCounterChanged",
				MakePhoneStepCounterSubscriber( new WeakReference<IPhoneStepCounterSubscriber>( subscriber ) ) 
			);
		}
		#endregion PhoneStepCounter

		#region TrackerImages
		static private Action<object> MakeTrackerImagesSubscriber( WeakReference<ITrackerImagesSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ITrackerImagesSubscriber recv ) )
					recv.TrackerImagesChanged();
			};
		}
		/// <summary>
		/// Listens for TrackerImagesChanged with no argument.
		/// </summary>
		static public void SubscribeToTrackerImages( ITrackerImagesSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"TrackerImagesChanged",
				MakeTrackerImagesSubscriber( new WeakReference<ITrackerImagesSubscriber>( subscriber ) ) 
			);
		}
		#endregion TrackerImages

		#region BB2Version
		/// <summary>
		/// Forwards to BB2AvailableVersionChanged; the method that registers it is named for
		/// firmware version.
		/// </summary>
		static private Action<object> MakeBB2VersionSubscriber( WeakReference<IBB2VersionSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IBB2VersionSubscriber recv ) )
					recv.BB2AvailableVersionChanged();
			};
		}
		static public void SubscribeToBB2FirmwareVersion( IBB2VersionSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"BB2VersionChanged",
				MakeBB2VersionSubscriber( new WeakReference<IBB2VersionSubscriber>( subscriber ) ) 
			);
		}
		#endregion BB2Version

		#region BB2Status
		static private Action<object> MakeBB2StatusSubscriber( WeakReference<IBB2StatusSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IBB2StatusSubscriber recv ) )
					recv.BB2StatusChanged();
			};
		}
		/// <summary>
		/// The message name used here does not begin with BB2 like the method name, so senders must
		/// copy the registered string exactly.
		/// </summary>
		static public void SubscribeToBB2Status( IBB2StatusSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"BuddyBand2StatusUpdated",
				MakeBB2StatusSubscriber( new WeakReference<IBB2StatusSubscriber>( subscriber ) ) 
			);
		}
		#endregion BB2Status

		#region WifiReachability
		static private Action<object> MakeWifiReachabilitySubscriber( WeakReference<IWifiReachabilitySubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IWifiReachabilitySubscriber recv ) )
					recv.WifiReachabilityChanged();
			};
		}
		/// <summary>
		/// Listens for WifiReachabilityChanged with no argument.
		/// </summary>
		static public void SubscribeToWifiReachability( IWifiReachabilitySubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"WifiReachabilityChanged",
				MakeWifiReachabilitySubscriber( new WeakReference<IWifiReachabilitySubscriber>( subscriber ) ) 
			);
		}
		#endregion WifiReachability

		#region Carer/Carree Changes
		/// <summary>
		/// Carers and carees use two separate factories, interfaces and messages, so an object
		/// needing both must call both subscribe methods.
		/// </summary>
		static private Action<object> MakeCarerChangedSubscriber( WeakReference<ICarerChangedSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ICarerChangedSubscriber recv ) )
					recv.CarersChanged();
			};
		}
		static private Action<object> MakeCareeChangedSubscriber( WeakReference<ICareeChangedSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ICareeChangedSubscriber recv ) )
					recv.CareesChanged();
			};
		}
		static public void SubscribeToCarerChanges( ICarerChangedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"CarersChanged",
				MakeCarerChangedSubscriber( new WeakReference<ICarerChangedSubscriber>( subscriber ) ) 
			);
		}
		static public void SubscribeToCareeChanges( ICareeChangedSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"CareesChanged",
				MakeCareeChangedSubscriber( new WeakReference<ICareeChangedSubscriber>( subscriber ) ) 
			);
		}
		#endregion CarerChanged

		#region HealthKitStatus
		static private Action<object> MakeHealthKitStatusSubscriber( WeakReference<IHealthKitStatusSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out IHealthKitStatusSubscriber recv ) )
					recv.HealthKitStatusChanged();
			};
		}
		/// <summary>
		/// This message name is lower case and hyphenated, unlike the others; matching is exact, so
		/// senders must use the same form.
		/// </summary>
		static public void SubscribeToHealthKitStatus( IHealthKitStatusSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"healthkit-status-changed",
				MakeHealthKitStatusSubscriber( new WeakReference<IHealthKitStatusSubscriber>( subscriber ) ) 
			);
		}
		#endregion HealthKitStatus

		#region TandCRequired
		static private Action<object> MakeTandCRequiredSubscriber( WeakReference<ITandCRequiredSubscriber> receiver )
		{
			return ( sender ) =>
			{
				if( receiver.TryGetTarget( out ITandCRequiredSubscriber recv ) )
					recv.TandCRequired();
			};
		}
		/// <summary>
		/// Registered under TandCChanged but forwarded to TandCRequired.
		/// </summary>
		static public void SubscribeToTandCStatus( ITandCRequiredSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"TandCChanged",
				MakeTandCRequiredSubscriber( new WeakReference<ITandCRequiredSubscriber>( subscriber ) ) 
			);
		}
		#endregion TandCRequired

		#region SubscriptionItemUpdate
		static private Action<object, ISet<string>> MakeSubscriptionItemUpdateSubscriber( WeakReference<ISubscriptionItemUpdateSubscriber> receiver )
		{
			return ( sender, obj ) =>
			{
				if( receiver.TryGetTarget( out ISubscriptionItemUpdateSubscriber recv ) )
					recv.SubscriptionItemUpdate( obj );
			};
		}
		/// <summary>
		/// Carries an ISet&lt;string&gt;, so it is delivered only by Send(String,
		/// ISet&lt;String&gt;).
		/// </summary>
		static public void SubscribeToSubscriptionItemUpdateStatus( ISubscriptionItemUpdateSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"SubscriptionItemUpdate",
				MakeSubscriptionItemUpdateSubscriber( new WeakReference<ISubscriptionItemUpdateSubscriber>( subscriber ) ) 
			);
		}
		#endregion SubscriptionItemUpdate

		#region FingerprintUpdate
		static private Action<object, ISet<string>> MakeFingerprintUpdateSubscriber( WeakReference<IFingerprintUpdateSubscriber> receiver )
		{
			return ( sender, obj ) =>
			{
				if( receiver.TryGetTarget( out IFingerprintUpdateSubscriber recv ) )
					recv.FingerprintItemUpdate( obj );
			};
		}
		/// <summary>
		/// Carries an ISet&lt;string&gt; like the subscription-item message and is removed in
		/// Unsubscribe with the same type pair.
		/// </summary>
		static public void SubscribeToFingerprintUpdateStatus( IFingerprintUpdateSubscriber subscriber )
		{
			MessagingCenter.Subscribe(
				subscriber,
				"FingerprintUpdate",
				MakeFingerprintUpdateSubscriber( new WeakReference<IFingerprintUpdateSubscriber>( subscriber ) ) 
			);
		}
		#endregion FingerprintUpdate

		/// <summary>
		/// Tests each interface independently, so an object implementing several loses all of those
		/// registrations in one call, and null or an object implementing none is left untouched.
		/// Each line repeats the exact message name and the sender and argument types used when
		/// subscribing: &lt;Object, ISet&lt;String&gt;&gt; for set messages, &lt;Object,
		/// DataSubscriberInternal&gt; for the data message, &lt;Object&gt; for the rest. A new
		/// subscription added to this class needs a matching line here or it stays registered.
		/// </summary>
		static public void Unsubscribe( Object subscriber )
		{
			if( subscriber is IDaySubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "DayChanged" );
			if( subscriber is IUserChangedSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "UserChangedMessage" );
			if( subscriber is IAuthFailedSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "AuthFailed" );
			if( subscriber is ISyncCompleteSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "SynchronisationComplete" );
			if( subscriber is IDownloadCompleteSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "DownloadComplete" );
			if( subscriber is IUploadStatusSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "UploadStatusChanged" );
			if( subscriber is IPhoneStepCounterSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "PhoneStepCounterChanged" );
			if( subscriber is ITrackerImagesSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "TrackerImagesChanged" );
			if( subscriber is IBB2VersionSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "BB2VersionChanged" );
			if( subscriber is IBB2StatusSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "BuddyBand2StatusUpdated" );
			if( subscriber is IWifiReachabilitySubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "WifiReachabilityChanged" );
			if( subscriber is IHealthKitStatusSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "healthkit-status-changed" );
			if( subscriber is ILocalParamSubscriber ) MessagingCenter.Unsubscribe< Object, ISet<String> >( subscriber, "LocalParametersUpdatedMessage" );
			if( subscriber is IParamSubscriber ) MessagingCenter.Unsubscribe< Object, ISet<String> >( subscriber, "ParametersUpdatedMessage" );
			if( subscriber is IDataSubscriber ) MessagingCenter.Unsubscribe< Object, DataSubscriberInternal >( subscriber, "UserUpdatedMessage" );
			if( subscriber is IAvatarSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "AvatarChanged" );
			if( subscriber is IMessageBadgeSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "MessageBadgeChanged" );
			if( subscriber is IApplicationBadgeSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "ApplicationBadgeChanged" );
			if( subscriber is ITandCRequiredSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "TandCChanged" );
			if( subscriber is ISubscriptionItemUpdateSubscriber ) MessagingCenter.Unsubscribe< Object, ISet<String> >( subscriber, "SubscriptionItemUpdate" );
			if( subscriber is ISyncStatusSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "SyncStatusChanged" );
			if( subscriber is IThemeChangedSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "ThemeChanged" );
			if( subscriber is ICarerChangedSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "CarersChanged" );
			if( subscriber is ICareeChangedSubscriber ) MessagingCenter.Unsubscribe< Object >( subscriber, "CareesChanged" );
			if( subscriber is IFingerprintUpdateSubscriber ) MessagingCenter.Unsubscribe< Object, ISet<String> >( subscriber, "FingerprintUpdate" );
		}

		#region Sender Helpers

		/// <summary>
		/// Every helper send uses this one object as sender; the subscriptions above pass no source
		/// filter, so they accept it like any other object sender.
		/// </summary>
		static private Object Sender = new Object();
		/// <summary>
		/// Queues the send onto the main thread and returns before any subscriber runs, so it can
		/// be called from a background thread and callbacks run on the main thread after the caller
		/// continues. Exceptions raised during the send are caught and written only to Debug
		/// output, never reaching the caller.
		/// </summary>
		static public void Send( String msg )
		{
			Device.BeginInvokeOnMainThread( () =>
			{
				try
				{
					MessagingCenter.Send( Sender, msg );
				}
				catch
				{
					Debug.WriteLine( $"[ERROR] failed to send message {msg}" );
				}
			} );
		}

		/// <summary>
		/// The set is captured by reference, so changes the caller makes to it before the queued
		/// send runs are what subscribers see.
		/// </summary>
		static public void Send( String msg, ISet<String> args )
		{
			Device.BeginInvokeOnMainThread( () =>
			{
				try
				{
					MessagingCenter.Send( Sender, msg, args );
				}
				catch
				{
					Debug.WriteLine( $"[ERROR] failed to send message {msg} with {args.Count} parameters" );
				}
			} );
		}

		/// <summary>
		/// Within this class only SendDataUpdated calls this overload; it differs from the set
		/// version only in the argument type, which decides which subscriptions match.
		/// </summary>
		static private void Send( String msg, DataSubscriberInternal args )
		{
			Device.BeginInvokeOnMainThread( () =>
			{
				try
				{
					MessagingCenter.Send( Sender, msg, args );
				}
				catch
				{
					// names?.Count gives null for a null names set, so the log line still formats.
					Debug.WriteLine( $"[ERROR] failed to send message {msg} with {args.names?.Count} parameters" );
				}
			} );
		}

		/// <summary>
		/// For example, SendDataUpdated({"a"}, {"b"}, d1, d2) queues one UserUpdatedMessage whose
		/// handler calls DataUpdated({"a"}, {"b"}, d1, d2) on each live IDataSubscriber.
		/// </summary>
		static public void SendDataUpdated( ISet<String> names, ISet<String> sources, DateTime min_date, DateTime max_date )
		{
			Send( "UserUpdatedMessage", new DataSubscriberInternal()
			{
				names = names,
				sources = sources,
				min_date = min_date,
				max_date = max_date,
			} );
		}
		#endregion Sender Helpers
	}
}
