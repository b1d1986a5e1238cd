using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Android.Content;
using Android.OS;
using Android.Util;
using SelviTro;

namespace Miberio.Droid
{
    /// <summary>
    /// Bridges this process and the BB2 service in both directions: model events go out as
    /// commands, and status or change broadcasts on StatusIntent come back. Device -1 means the
    /// BB2; 0 to PuffClickerInstances-1 are puff clicker slots.
    /// </summary>
    public class Buddyband2ServiceProxy : BroadcastReceiver, IDataSubscriber, ILocalParamSubscriber, IParamSubscriber, IUserChangedSubscriber
    {
        //
        // Notes: instead of synchronization of ALL changes with the master, we've
        // taken the approach of just some changes being synchronized (status, in particular).
        // Note that we don't need to send settings TO the master
        //
        public const string StatusIntent = "com.miberio.buddyband2.status";
        //
        // This class has two roles. First, it listens for locally generated events
        // (including status updates) and pushes them into the slave proxy via appropriate
        // broadcast messages (BUDDYBAND2_SERVICE_PROXY).
        // At the same time, it implements a broadcast receiver to receive updates from the
        // slave service and record them in local fields. 
        // Finally, it acts as an IBuddyBand2 (there should be two instances of this one for each BB2
        // instance).
        //
        Context context_;
        DataModel model_;
        ILogger logger_;

        BuddyBand2Proxy bb2_proxy_;
        /// <summary>
        /// Null until a status with nonzero status arrives for that device; shims return it as is.
        /// </summary>
        BuddyBand2Status bb2_status_;
        PuffClickerProxy[] pf_proxy_;
        BuddyBand2Status[] pf_status_;

        public Buddyband2ServiceProxy(Context context, DataModel model, ILogger logger)
        {
            //
            // Construction is the normal receiver pattern - there should only
            // be one instance of this
            //
            model_ = model;
            context_ = context;
            logger_ = logger;
            bb2_proxy_ = new BuddyBand2Proxy(model_);
            pf_proxy_ = new PuffClickerProxy[Constants.PuffClickerInstances];
            pf_status_ = new BuddyBand2Status[Constants.PuffClickerInstances];
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                pf_proxy_[i] = new PuffClickerProxy(model_, i);
            }

            //
            // Subscribe to data, parameter and user change notifications.
            //
            MessageCenterUtils.DataUpdated(this);
            MessageCenterUtils.LocalParamsUpdated(this);
            MessageCenterUtils.ParamsUpdated(this);
            MessageCenterUtils.SubscribeToUserChanged(this);
            //
            // Create the service and send it a user change so it gets started
            // with the right config. Also, request status of the master (NOT
            // SUFFICENT TO JUST START THE SERVICE - COULD BE A RACE)
            //
            Intent new_intent = new Intent("com.miberio.BuddyBand2Service");
            // Setting the package keeps the service start inside this app.
            new_intent.SetPackage(context_.PackageName);
            context_.StartService(new_intent);
            // The user change goes out before the status requests so the service is configured
            // first. Each device is asked for status explicitly, because starting the service
            // alone does not guarantee a status broadcast reaches this receiver.
            Buddyband2CommandReceiver.SendUserChange(context_, model.GetDefaultUser());
            Buddyband2CommandReceiver.SendStatus(context_, -1);
            for (int i=0; i<Constants.PuffClickerInstances;i++)
                Buddyband2CommandReceiver.SendStatus(context_, i);
            // From Tiramisu the registration takes an export flag. NotExported keeps broadcasts
            // from other apps out of OnReceive.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Tiramisu)
                context.RegisterReceiver(this, new IntentFilter(StatusIntent), ReceiverFlags.NotExported);
            else
                context.RegisterReceiver(this, new IntentFilter(StatusIntent));
        }


        /// <summary>
        /// Call once only: unregistering a receiver that is no longer registered throws.
        /// </summary>
        public void Shutdown()
        {
            context_.UnregisterReceiver(this);
            MessageCenterUtils.Unsubscribe(this);
        }

        //
        // Static methods encapsulate the packing/unpacking of data
        //
        public static void SendStatus(Context context, int device, int status, int battery, int version, int cstate, DateTime ctime)
        {
            Intent bloadcastMessage = new Intent(StatusIntent);
            bloadcastMessage.PutExtra("command", "status");
            bloadcastMessage.PutExtra("device", device);
            bloadcastMessage.PutExtra("status", status);
            bloadcastMessage.PutExtra("battery", battery);
            bloadcastMessage.PutExtra("version", version);
            bloadcastMessage.PutExtra("rawstate", cstate);
            bloadcastMessage.PutExtra("rawdate", ctime.toIsoString());
            context.SendBroadcast(bloadcastMessage);
        }


        public static void SendData(Context context, ISet<string> names, ISet<string> sources)
        {
            Intent bloadcastMessage = new Intent(StatusIntent);
            bloadcastMessage.PutExtra("command", "data");
            bloadcastMessage.PutExtra("names", SetToString(names));
            bloadcastMessage.PutExtra("sources", SetToString(sources));
            context.SendBroadcast(bloadcastMessage);
        }

        public static void SendParams(Context context, ISet<string> names)
        {
            Intent bloadcastMessage = new Intent(StatusIntent);
            bloadcastMessage.PutExtra("command", "params");
            bloadcastMessage.PutExtra("names", SetToString(names));
            context.SendBroadcast(bloadcastMessage);
        }

        public static void SendLocalParams(Context context, ISet<string> names)
        {
            Intent bloadcastMessage = new Intent(StatusIntent);
            bloadcastMessage.PutExtra("command", "lparams");
            bloadcastMessage.PutExtra("names", SetToString(names));
            context.SendBroadcast(bloadcastMessage);
        }

        /// <summary>
        /// Null and an empty set both become "", so the receiver sees both as null. Example:
        /// {"a","b"} gives "a,b". A name containing a comma is split in two on arrival.
        /// </summary>
        static string SetToString(ISet<string> names)
        {
            if (names == null)
            {
                return "";
            }
            return String.Join(",", names);
        }

        /// <summary>
        /// Inverse of SetToString: "" gives null, meaning no name list. A missing extra reaches
        /// Split and throws, which OnReceive's catch absorbs.
        /// </summary>
        static ISet<string> StringToSet(string names)
        {
            if (names == "")
            {
                return null;
            }
            else
            {
                return new HashSet<string>(names.Split(','));
            }
        }

        //
        // This is the receive method for updates from the BB2 service. 
        // 
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                string command = intent.GetStringExtra("command");
                // A missing command throws here, and the catch below drops the message.
                if (command.Equals("status"))
                {
                    int status = intent.GetIntExtra("status", -1);
                    int device = intent.GetIntExtra("device", -1);
                    int battery = intent.GetIntExtra("battery", -1);
                    int version = intent.GetIntExtra("version", -1);
                    int cstate = intent.GetIntExtra("rawstate", -1);
                    DateTime cdate = intent.GetStringExtra("rawdate").fromIsoString();
                    logger_.Log("Received BB2 status: device {0} status {1} battery {2} raw data {3}/{4}", 
                        device, (BuddyBand2PublicState)status, battery, cstate, cdate);
                    // A device at or above PuffClickerInstances updates nothing.
                    // BuddyBand2StatusUpdated is still sent for it.
                    if (device < 0)
                    {
                        bb2_status_ = GetSettings(status, battery, version, cstate, cdate);
                    } else if (device >= 0 && device < Constants.PuffClickerInstances)
                    {
                        pf_status_[device] = GetSettings(status, battery, version, cstate, cdate);
                    }
                    MessageCenterUtils.Send("BuddyBand2StatusUpdated");
                } else if (command.Equals("data"))
                {
                    ISet<string> names = StringToSet(intent.GetStringExtra("names"));
                    ISet<string> sources = StringToSet(intent.GetStringExtra("sources"));
                    // Data broadcasts carry no dates, so subscribers are given the widest possible
                    // range.
                    model_.SendDataUpdated(names, sources, DateTime.MinValue, DateTime.MaxValue);
                    logger_.Log("Received BB2 Data Change: {0}", Printable(names));
                }
                else if (command.Equals("params"))
                {
                    ISet<string> names = StringToSet(intent.GetStringExtra("names"));
                    model_.SendParametersUpdated(names);
                    logger_.Log("Received BB2 Parameter Change: {0}", Printable(names));
                }
                else if (command.Equals("lparams"))
                {
                    ISet<string> names = StringToSet(intent.GetStringExtra("names"));
                    model_.SendLocalParametersUpdated(names);
                    logger_.Log("Received BB2 Local Param Change: {0}", Printable(names));
                }
            } catch (Exception)
            {
                // Version 2 note: some message format changes may not fail when parsing, so not 100% safe from malformed messages, 
                // but shouldn't be a real problem since it's all on device even during development when evolving
            }
        }

        //
        // This class provides the required methods for subsystems (including the update handlers
        // coded above, and the local IBuddyBand2 interface below)
        //
        public void ShutdownService()
        {
            // Lockout takes no device, so it applies to the service as a whole.
            logger_.Log("Suppressing BB2 service");
            SendLockout(true);
        }

        public void RestartService()
        {
            logger_.Log("Reenabling BB2 service");
            SendLockout(false);
        }


        /// <summary>
        /// A new shim on each call. Shims read the proxy's fields live, so any instance sees the
        /// latest status.
        /// </summary>
        public IBuddyBand2 getBuddyBand2()
        {
            return new BB2Shim(this);
        }

        /// <summary>
        /// An out-of-range slot gives null rather than a shim.
        /// </summary>
        public IBuddyBand2 getPuffClicker(int slot)
        {
            if (slot >= 0 && slot < Constants.PuffClickerInstances)
            {
                return new PFShim(this, slot);
            }
            return null;
        }

        private class BB2Shim : IBuddyBand2
        {
            // Support the IBuddyBand2 interface: status simply reads the last status received, 
            // and the others send mesages to the slave's receiver
            Buddyband2ServiceProxy master_;
            public BB2Shim(Buddyband2ServiceProxy master)
            {
                master_ = master;
            }

            public BuddyBand2Status GetStatus()
            {
                return master_.bb2_status_;
            }

            /// <summary>
            /// -1 directs the command to the BB2 rather than a puff clicker slot.
            /// </summary>
            public void Reboot()
            {
                Buddyband2CommandReceiver.SendReboot(master_.context_, -1);
            }

            public void FileRaw(int steps, string text)
            {
                Buddyband2CommandReceiver.SendFileRawData(master_.context_, -1, steps, text);
            }

            public void SendNotification(int ancs)
            {
                Buddyband2CommandReceiver.SendNotification(master_.context_, -1, ancs, null, null);
            }
        }

        private class PFShim : IBuddyBand2
        {
            // Support the IBuddyBand2 interface: status simply reads the last status received, 
            // and the others send mesages to the slave's receiver
            Buddyband2ServiceProxy master_;
            int slot_;
            public PFShim(Buddyband2ServiceProxy master_, int slot)
            {
                this.master_ = master_;
                this.slot_ = slot;
            }

            public BuddyBand2Status GetStatus()
            {
                if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
                {
                    return master_.pf_status_[slot_];
                }
                else
                {
                    return null;
                }
            }

            public void Reboot()
            {
                if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
                {
                    Buddyband2CommandReceiver.SendReboot(master_.context_, slot_);
                }
            }

            public void FileRaw(int steps, string text)
            {
                if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
                {
                    Buddyband2CommandReceiver.SendFileRawData(master_.context_, slot_, steps, text);
                }
            }

            public void SendNotification(int ancs)
            {
                if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
                {
                    Buddyband2CommandReceiver.SendNotification(master_.context_, slot_, ancs, null, null);
                }
            }
        }

        //
        // Next are notifications from the model of changes. Changes in data and parameters 
        // may require sending updates to the buddyband so it can update settings, all of
        // that is done by the slave, just pushing the data through here. See above.
        //
        public void UserChanged()
        {
            Buddyband2CommandReceiver.SendUserChange(context_, model_.GetDefaultUser());
        }

        /// <summary>
        /// Checks config first, then summary, for the BB2 and then each slot. One data change can
        /// send a device both an update and a summary.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if (bb2_proxy_.DataChangesSignificantForConfig(names))
            {
                UpdateBuddyBand2Settings(-1);
            }

            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_proxy_[i].DataChangesSignificantForConfig(names))
                {
                    UpdateBuddyBand2Settings(i);
                }
            }

            if (bb2_proxy_.DataChangesSignificantForSummary(names))
            {
                UpdateBuddyBand2Summary(-1, names, sources);
            }
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_proxy_[i].DataChangesSignificantForSummary(names))
                {
                    UpdateBuddyBand2Summary(i, names, sources);
                }
            }
        }

        /// <summary>
        /// Only devices whose proxy finds the names significant are asked to refresh settings.
        /// </summary>
        public void LocalParamsUpdated(ISet<string> names)
        {
            if (bb2_proxy_.LocalParmChangesSignificant(names))
            {
                UpdateBuddyBand2Settings(-1);
            }
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_proxy_[i].LocalParmChangesSignificant(names))
                {
                    UpdateBuddyBand2Settings(i);
                }
            }
        }

        public void ParamsUpdated(ISet<string> names)
        {
            if (bb2_proxy_.ParmChangesSignificant(names))
            {
                UpdateBuddyBand2Settings(-1);
            }
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_proxy_[i].ParmChangesSignificant(names))
                {
                    UpdateBuddyBand2Settings(i);
                }
            }
        }

        //
        // Sending data/parameter updates 
        //
        public void UpdateBuddyBand2Summary(int device, ISet<string> trackers, ISet<string> sources)
        {
            Buddyband2CommandReceiver.SendSummary(context_, device, trackers, sources);
        }

        public void UpdateBuddyBand2Settings(int device)
        {
            Buddyband2CommandReceiver.SendUpdate(context_, device);
        }

        public void SendLockout(bool lockout)
        {
            Buddyband2CommandReceiver.SendLockout(context_, lockout);
        }

        /// <summary>
        /// For logging only. Null prints "Null", and each name is followed by a space, so {"a","b"}
        /// gives "a b ".
        /// </summary>
        string Printable(ISet<string> names)
        {
            if (names == null)
            {
                return "Null";
            }
            StringBuilder sb = new StringBuilder();
            foreach (string n in names)
            {
                sb.Append(n);
                sb.Append(" ");
            }
            return sb.ToString();
        }

        //
        // Unpackage a status intent (this is an abbreviated copy of the method
        // in BuddyBand2.cs). 
        //
        public BuddyBand2Status GetSettings(int status, int battery, int version, int cstate, DateTime cdate)
        {
            if (status == 0)
            {
                return null;
            }
            else
            {
                return new BuddyBand2Status((BuddyBand2PublicState)status, version, battery, (BuddyBand2RawCollectionState)cstate, cdate);
            }

        }
    }
}
