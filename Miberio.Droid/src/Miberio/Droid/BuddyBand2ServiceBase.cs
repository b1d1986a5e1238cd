/*
 * Hosts one band device and a fixed number of puff clicker slots inside an Android service, and
 * creates, updates or tears down each one as its proxy reports it active or inactive. Commands
 * arrive as broadcasts through the command receiver, which calls the delegate methods here. Device
 * index -1 (or any negative value) addresses the band, and 0 up to
 * Constants.PuffClickerInstances-1 address clicker slots; the command handlers ignore larger
 * indexes. The shared model, logger, Bluetooth manager and current lockout flag are handed to
 * every device instance built. The service also acts as busy handler, thread provider and database
 * path source for the model and devices.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviTro;
using SelviTro.Droid;
using System.Threading;

namespace Miberio.Droid
{
    public abstract class BuddyBand2ServiceBase: Service,
        Miberio.Droid.Buddyband2CommandReceiver.Delegate, 
        IBusyHandler, 
        IThread, 
        IPuffClickerDelegate,
        IDataPaths,
        IBuddyBand2Delegate,
        DayTicker.IDelegate
        
    {
        Buddyband2CommandReceiver commands_;
        IBluetoothManager bluetooth_;
        ServiceDataModel model_;
        ILogger logger_;
        /// <summary>
        /// Live band instance. It is null while the band's proxy reports it inactive; the proxy
        /// itself lives as long as the service and reads its settings through the model.
        /// </summary>
        BuddyBand2 bb2_instance_;
        BuddyBand2Proxy bb2_proxy_;
        /// <summary>
        /// Indexed by slot. An entry is null while that slot is inactive or not yet evaluated.
        /// </summary>
        PuffClicker[] pf_instances_;
        PuffClickerProxy[] pf_proxies_;
        DayTicker ticker_;
        /// <summary>
        /// Last lockout state seen. Each device constructed later receives it, so a new instance
        /// starts in the current lockout state.
        /// </summary>
        bool lockout_;

        /// <summary>
        /// Prefix shared by the three database paths below; each subclass supplies it.
        /// </summary>
        public abstract String GetDBPrefix();

        public override void OnCreate()
        {
            base.OnCreate();
            lockout_ = false;

            // The logger is built first because every object created after it takes it.
            logger_ = new Logger(this, "svc", this);
            bluetooth_ = BluetoothManager.CreateBluetooth(this, this, logger_, null);
            // The model receives this service as its busy handler, thread provider, context and
            // path source.
            model_ = new ServiceDataModel(this, logger_, this, this, this);
            ticker_ = new DayTicker(this, logger_, this);


            pf_instances_ = new PuffClicker[4];
            pf_proxies_ = new PuffClickerProxy[4];
            // Proxies are built for every slot up front, so later handlers can index pf_proxies_
            // without null checks; only the instances come and go.
            bb2_proxy_ = new BuddyBand2Proxy(model_);


            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                pf_proxies_[i] = new PuffClickerProxy(model_, i);
            }

            // Evaluating each device once at start builds whatever the stored settings mark
            // active.
            OnUpdate(-1);
            
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                OnUpdate(i);
            }

            logger_.Log("Service created.");
            // Registered last, so no command reaches a handler before the model, proxies and
            // devices exist.
            commands_ = new Buddyband2CommandReceiver(this, logger_);
            commands_.Register(this);
        }


        /// <summary>
        /// Each path is the prefixed database name from DbName, resolved into the app's document
        /// folder. The three differ only in the flag and user id passed; the two without a user
        /// pass -1.
        /// </summary>
        public String getMachineDB()
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.GetDBPrefix(), true, -1));
        }

        public String getPrimaryDB()
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.GetDBPrefix(), false, -1));
        }

        public String getSecondaryDB(Int64 userid)
        {
            return DocPath.getDocumentPath(this, DataModelBase.DbName(this.GetDBPrefix(), false, userid));
        }


        public override void OnDestroy()
        {
            // Unregistering first means no new command arrives while devices are being torn down.
            UnregisterReceiver(commands_);
            if (bb2_instance_ != null)
            {
                bb2_instance_.TearDown();
                bb2_instance_ = null;
            }
            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_instances_[i] != null)
                {
                    pf_instances_[i].TearDown();
                    pf_instances_[i] = null;
                }
            }
            base.OnDestroy();
            logger_.Log("Service stopped.");
        }

       
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            logger_.Log("Service started");
            // Sticky asks Android to recreate the service after the system kills it.
            return StartCommandResult.Sticky;
        }


        public override IBinder OnBind(Intent intent)
        {
            // Binding is not offered; clients reach the service only through broadcasts.
            return null;
        }


        public void BuddyBand2StatusChanged()
        {
            // If the band is inactive, not built, or returns no status, a placeholder is sent
            // instead: state 0, battery -1, version -1, raw state 0 and time DateTime.MinValue.
            if (bb2_proxy_.isActive() && bb2_instance_ != null)
            {
                BuddyBand2Status status = bb2_instance_.GetStatus();

                if (status != null)
                {
                    Buddyband2ServiceProxy.SendStatus(this, -1, (int)status.State, status.Battery, status.Version, (int)status.RawDataState, status.RawDataTime);
                }
                else
                {
                    Buddyband2ServiceProxy.SendStatus(this, -1, 0, -1, -1, 0, DateTime.MinValue);
                }
            }
            else
            {
                Buddyband2ServiceProxy.SendStatus(this, -1, 0, -1, -1, 0, DateTime.MinValue);
            }
        }

        public void PuffClickerStatusChanged(int slot)
        {
            // Same reply as for the band, tagged with the slot number. A slot outside the range
            // still gets a placeholder sent under its own number.
            if (slot >= 0 && slot < Constants.PuffClickerInstances && pf_proxies_[slot].isActive() && pf_instances_[slot] != null)
            {
                BuddyBand2Status status = pf_instances_[slot].GetStatus();

                if (status != null)
                {
                    Buddyband2ServiceProxy.SendStatus(this, slot, (int)status.State, status.Battery, status.Version, (int)status.RawDataState, status.RawDataTime);
                }
                else
                {
                    Buddyband2ServiceProxy.SendStatus(this, slot, 0, -1, -1, 0, DateTime.MinValue);
                }
            }
            else
            {
                Buddyband2ServiceProxy.SendStatus(this, slot, 0, -1, -1, 0, DateTime.MinValue);
            }
        }

        public void OnLockout(bool lockout)
        {

            // Repeated values are dropped, so devices get SetLockout only when the state actually
            // flips. The stored value also reaches devices built later.
            if (lockout != lockout_)
            {
                lockout_ = lockout;


                logger_.Log("Service lockout (Lockout {0}).", lockout);
                if (bb2_proxy_.isActive() && bb2_instance_ != null)
                {
                    bb2_instance_.SetLockout(lockout_);
                }

                for (int i = 0; i < Constants.PuffClickerInstances; i++)
                {
                    if (pf_proxies_[i].isActive() && pf_instances_[i] != null)
                    {
                        pf_instances_[i].SetLockout(lockout_);
                    }
                }
            }

        }

        public void OnNotifcation(int device, int ancs)
        {
            logger_.Log("Command: Notification (Device {0})", device);

            // Negative values address the band. Indexes at or past the slot count fall through
            // both branches and do nothing.
            if (device < 0)
            {
                bb2_instance_.SendNotification(ancs);
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {

                pf_instances_[device].SendNotification(ancs);
            }
        }

        public void OnReboot(int device)
        {
            logger_.Log("Command: Reboot (Device {0})", device);

            if (device < 0)
            {
                bb2_instance_.Reboot();
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {

                pf_instances_[device].Reboot();
            }
        }


        public void OnFileRaw(int device, int steps, string text)
        {
            logger_.Log("Command: File Raw (Device {0}, steps {1})", device, steps);

            if (device < 0)
            {
                bb2_instance_.FileRaw(steps, text);
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {

                pf_instances_[device].FileRaw(steps, text);
            }
        }


        /// <summary>
        /// Only re-pushes settings to devices that are both active and built. Nothing is created or
        /// torn down here.
        /// </summary>
        public void DayOrZoneChanged()
        {
            logger_.Log("BB: Day or Zone Changed");

            if (bb2_proxy_.isActive() && bb2_instance_ != null)
            {
                bb2_instance_.UpdateSettings();
            }

            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                if (pf_proxies_[i].isActive() && pf_instances_[i] != null)
                {
                    pf_instances_[i].UpdateSettings();
                }
            }
        }

        public void OnUserChange(Int64 user_id)
        {
            logger_.Log("Command: User Change (UserID {0})", user_id);

            // The model is reloaded before the devices are re-evaluated, so each one is built,
            // updated or torn down from the new user's settings.
            model_.ReloadFromDb(user_id);

            OnUpdate(-1);

            for (int i = 0; i < Constants.PuffClickerInstances; i++)
            {
                OnUpdate(i);
            }

        }



        public void OnStatus(int device)
        {
            logger_.Log("Command: Status (Device {0})", device);

            if (device < 0)
            {
                BuddyBand2StatusChanged();
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {
                PuffClickerStatusChanged(device);
            }
        }

        /// <summary>
        /// Refreshes the proxy from the model, then takes one of three paths. Active and built gets
        /// UpdateSettings; active but unbuilt is constructed with the current lockout and then
        /// Init; inactive but built is torn down and its reference cleared. Inactive and unbuilt
        /// does nothing.
        /// </summary>
        public void OnUpdate(int device)
        {
            logger_.Log("Command: Update (Device {0})", device);

            if (device < 0)
            {
                bb2_proxy_.UpdateCurrentSettings();

                logger_.Log("Command: Update BB2 is {0}", bb2_proxy_.isActive() ? "active" : "not active");

                if (bb2_proxy_.isActive())
                {
                    if (bb2_instance_ != null)
                    {
                        bb2_instance_.UpdateSettings();
                    }
                    else
                    {
                        logger_.Log("Instantiating BB2 service");
                        bb2_instance_ = new BuddyBand2(model_, this, logger_, bluetooth_, this, lockout_);
                        bb2_instance_.Init();
                    }
                }
                else
                {
                    if (bb2_instance_ != null)
                    {
                        logger_.Log("Tearing Down BB2 service");
                        bb2_instance_.TearDown();
                        bb2_instance_ = null;
                    }
                }
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {
                pf_proxies_[device].UpdateCurrentSettings();

                logger_.Log("Command: Update PF Device {0} is {1}", device, pf_proxies_[device].isActive() ? "active" : "not active");

                if (pf_proxies_[device].isActive())
                {
                    if (pf_instances_[device] != null)
                    {
                        pf_instances_[device].UpdateSettings();
                    }
                    else
                    {
                        logger_.Log("Instantiating PF{0} service", device);
                        pf_instances_[device] = new PuffClicker(model_, this, logger_, bluetooth_, device, this, lockout_);
                        pf_instances_[device].Init();
                    }
                }
                else
                {
                    if (pf_instances_[device] != null)
                    {
                        logger_.Log("Tearing Down PF{0} service", device);
                        pf_instances_[device].TearDown();
                        pf_instances_[device] = null;
                    }
                }
            }
        }

        /// <summary>
        /// Same lifecycle as OnUpdate, except that an existing device receives the tracker and
        /// source sets. A device created here only runs Init and gets no summary call.
        /// </summary>
        public void OnSummary(int device, ISet<String> trackers, ISet<String> sources)
        {
            logger_.Log("Command: Update (Device {0})", device);
            
            if (device < 0)
            {
                bb2_proxy_.UpdateCurrentSettings();

                if (bb2_proxy_.isActive())
                {
                    if (bb2_instance_ != null)
                    {
                        bb2_instance_.UpdateSummary(trackers, sources);
                    }
                    else
                    {
                        logger_.Log("Instantiating BB2 service");
                        bb2_instance_ = new BuddyBand2(model_, this, logger_, bluetooth_, this, lockout_);
                        bb2_instance_.Init();
                    }
                }
                else
                {
                    if (bb2_instance_ != null)
                    {
                        logger_.Log("Tearing Down BB2 service");
                        bb2_instance_.TearDown();
                        bb2_instance_ = null;
                    }
                }
            }
            else if (device >= 0 && device < Constants.PuffClickerInstances)
            {
                pf_proxies_[device].UpdateCurrentSettings();

                if (pf_proxies_[device].isActive())
                {
                    if (pf_instances_[device] != null)
                    {
                        pf_instances_[device].UpdateSummary(trackers, sources);
                    }
                    else
                    {
                        logger_.Log("Instantiating PF{0} service", device);
                        pf_instances_[device] = new PuffClicker(model_, this, logger_, bluetooth_, device, this, lockout_);
                        pf_instances_[device].Init();
                    }
                }
                else
                {
                    if (pf_instances_[device] != null)
                    {
                        logger_.Log("Tearing Down PF{0} service", device);
                        pf_instances_[device].TearDown();
                        pf_instances_[device] = null;
                    }
                }
            }
        }

        //handlers
        public bool incBusy()
        {
            // No busy count is kept: incBusy returns false, decBusy ignores its argument, and
            // IsBusy always reports false.
            return false;
        }
        public void decBusy(bool bv)
        {
        }

        public bool IsBusy()
        {
            return false;
        }

        /// <summary>
        /// Converts to milliseconds and caps just under Int32.MaxValue so the int cast cannot
        /// overflow. For example, 2.5 seconds sleeps 2500 ms; zero or negative input returns at
        /// once.
        /// </summary>
        public void SyncSleep(Double seconds)
        {
            if (seconds > 0)
            {
                seconds *= 1000;
                if(seconds >= Int32.MaxValue - 10)
                {
                    seconds = Int32.MaxValue - 10;
                }
                System.Threading.Thread.Sleep((int)seconds);
            }
        }
        public Int64 ThreadId()
        {
            return System.Threading.Thread.CurrentThread.ManagedThreadId;
        }

        /// <summary>
        /// Starts a dedicated, named thread rather than a pool thread. The Thread object is not
        /// kept or joined.
        /// </summary>
        public void StartThread(string name, Action thread_func)
        {
            ThreadStart thread_start = new ThreadStart(thread_func);
            Thread thread = new Thread(thread_start);
            thread.Name = name;
            thread.Start();
        }

        /// <summary>
        /// Only logs the thread pool's available, maximum and minimum counts; no thread or pool
        /// setting is changed.
        /// </summary>
        public void ResetThreads()
        {
            int workerThreads, completionPortThreads;

            ThreadPool.GetAvailableThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Available Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
            ThreadPool.GetMaxThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Max Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
            ThreadPool.GetMinThreads(out workerThreads, out completionPortThreads);
            logger_.Log("Min Threads: Worker: {0} Completion: {1}", workerThreads, completionPortThreads);
        }

    }
}
