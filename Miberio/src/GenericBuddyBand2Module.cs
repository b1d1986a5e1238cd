/*
 * Supervises one band service and a fixed array of PuffClicker services, creating, updating or
 * tearing each one down as its proxy reports it active or inactive. The constructor builds the
 * proxies, brings up whatever is already active, then subscribes to data, local parameter,
 * parameter, user and day notifications, which all funnel into per-device config or summary
 * updates. A shared lockout flag is derived from armed_ and interlock_ and starts true. It is
 * pushed to each live service when it flips and handed to each new service at creation. Shims give
 * callers a handle that looks up the current instance on every call.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;
using Xamarin.Essentials;

using SelviTro;

namespace Miberio{
	public class GenericBuddyBand2Module : IBuddyBand2Module, IDataSubscriber, ILocalParamSubscriber, IParamSubscriber, IUserChangedSubscriber, IBuddyBand2Delegate, IPuffClickerDelegate, IDaySubscriber
    {
        private BuddyBand2Proxy bb2_proxy_;
        private BuddyBand2 bb2_instance_; // null when disabled

        /// <summary>
        /// pf_instances_ and pf_proxies_ are indexed by slot and both sized to
        /// Constants.PuffClickerInstances; a null entry in pf_instances_ means that slot has no
        /// running service.
        /// </summary>
        private PuffClicker[] pf_instances_;
        private PuffClickerProxy[] pf_proxies_;

        private DataModel model_;
        private IThread thread_;
        private ILogger logger_;
        private IBluetoothManager bt_;

        /// <summary>
        /// Last lockout value applied; OnLockout only acts when the newly derived value differs
        /// from it.
        /// </summary>
        private bool lockout_;
        private bool interlock_;
        private bool armed_;

        public GenericBuddyBand2Module(DataModel model, IThread thread, ILogger logger, IBluetoothManager bt)
        {
            model_ = model;
            thread_ = thread;
            logger_ = logger;
            bt_ = bt;
            interlock_ = false;
            // Starts locked out, which matches the derived value !armed_ || interlock_ while
            // disarmed.
            lockout_ = true;
            armed_ = false;
            pf_proxies_ = new PuffClickerProxy[Constants.PuffClickerInstances];
            pf_instances_ = new PuffClicker[Constants.PuffClickerInstances];

            bb2_proxy_ = new BuddyBand2Proxy(model);

            for (var i = 0; i < Constants.PuffClickerInstances; i++)
            {
                pf_proxies_[i] = new PuffClickerProxy(model, i);
            }

            // With no instance yet, an inactive band would make UpdateBuddyBandConfig do nothing,
            // so this guard only skips a no-op.
            if (bb2_proxy_.isActive())
            {
                UpdateBuddyBandConfig();
            }

			for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
				UpdatePuffClickerConfig(i);
			}

            // Subscriptions come after the initial setup, so the handlers find the proxies and
            // arrays already filled.
            MessageCenterUtils.DataUpdated(this);
            MessageCenterUtils.LocalParamsUpdated(this);
            MessageCenterUtils.ParamsUpdated(this);
            MessageCenterUtils.SubscribeToUserChanged(this);
            MessageCenterUtils.DayUpdated(this);
        }

        public void Shutdown()
        {

        }

        /// <summary>
        /// Suspending forces lockout whatever armed_ is; resuming only lifts it if the service is
        /// also armed.
        /// </summary>
        public void SuspendService()
        {
            interlock_ = true;
            OnLockout();
        }

        public void ResumeService()
        {
            interlock_ = false;
            OnLockout();
        }

        public void ArmService()
        {
            armed_ = true;
            OnLockout();
        }

        public void DisarmService()
        {
            armed_ = false;
            OnLockout();
        }

        /// <summary>
        /// Re-runs config for the band and every slot without asking the proxies which changes
        /// matter; DayUpdated reuses this for day changes.
        /// </summary>
        public void UserChanged()
        {
            UpdateBuddyBandConfig();

            for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
                UpdatePuffClickerConfig(i);
			}
        }

        public void DayUpdated()
		{
            UserChanged();
		}

        /// <summary>
        /// Config updates run before summary updates, so a device made active by this change is
        /// created and Init called first. The summary pass then, if the change is also
        /// summary-significant, calls UpdateSummary on it rather than creating it again.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            if(bb2_proxy_.DataChangesSignificantForConfig(names))
            {
                UpdateBuddyBandConfig();
            }

			for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
                if (pf_proxies_[i].DataChangesSignificantForConfig(names))
                {
                    UpdatePuffClickerConfig(i);
                }
			}

            if(bb2_proxy_.DataChangesSignificantForSummary(names))
            {
                UpdateBuddyBandSummary(names, sources);
            }

			for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
                if (pf_proxies_[i].DataChangesSignificantForSummary(names))
				{
                    UpdatePuffClickerSummary(i, names, sources);
				}
			}
        }

        public void LocalParamsUpdated(ISet<string> names)
        {
            if (bb2_proxy_.LocalParmChangesSignificant(names))
            {
                UpdateBuddyBandConfig();
            }

			for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
                if (pf_proxies_[i].LocalParmChangesSignificant(names))
                {
                    UpdatePuffClickerConfig(i);
                }
			}
        }

        public void ParamsUpdated(ISet<string> names)
        {
            if(bb2_proxy_.ParmChangesSignificant(names))
            {
                UpdateBuddyBandConfig();
            }

			for (var i = 0; i < Constants.PuffClickerInstances; i++)
			{
                if (pf_proxies_[i].ParmChangesSignificant(names))
                {
                    UpdatePuffClickerConfig(i);
                }
			}
        }

        private void OnLockout()
        {
            // Lockout is lifted only when armed and not suspended. Example: ArmService during
            // suspension derives true, equal to the stored value, so nothing is logged or pushed;
            // ResumeService then derives false and pushes it.
            bool lockout = !armed_ || interlock_;
            if(lockout != lockout_)
            {
                lockout_ = lockout;

                logger_.Log("Service lockout (Lockout {0}).", lockout);

                // Only live instances are told here; ones created later get lockout_ through their
                // constructor.
                if(bb2_proxy_.isActive() && bb2_instance_ != null)
                {
                    bb2_instance_.SetLockout(lockout_);
                }

                for(int i = 0; i < Constants.PuffClickerInstances; i++)
                {
                    if(pf_proxies_[i].isActive() && pf_instances_[i] != null)
                    {
                        pf_instances_[i].SetLockout(lockout_);
                    }
                }
            }
        }

		/// <summary>
		/// Active slot: create and Init on first use, otherwise refresh settings. Inactive slot:
		/// tear down and null the entry so a later activation builds a fresh instance.
		/// </summary>
		private void UpdatePuffClickerConfig(int i)
		{
			if (pf_proxies_[i].isActive())
			{
				if (pf_instances_[i] == null)
				{
					logger_.Log("Instantiating PF{0} service", i);
					pf_instances_[i] = new PuffClicker(model_, thread_, logger_, bt_, i, this, lockout_);
					pf_instances_[i].Init();
				}
				else
				{
					pf_instances_[i].UpdateSettings();
				}
			}
			else
			{
				if (pf_instances_[i] != null)
				{
					logger_.Log("Tearing Down PF{0} service", i);
					pf_instances_[i].TearDown();
					pf_instances_[i] = null;
				}
			}
		}

		/// <summary>
		/// Same lifecycle as UpdatePuffClickerConfig, applied to the single band instance.
		/// </summary>
		private void UpdateBuddyBandConfig()
		{
			if (bb2_proxy_.isActive())
			{
				if (bb2_instance_ == null)
				{
					logger_.Log("Instantiating BB2 service");
					bb2_instance_ = new BuddyBand2(model_, thread_, logger_, bt_, this, lockout_);
					bb2_instance_.Init();
				}
				else
				{
					bb2_instance_.UpdateSettings();
				}
			}
			else
			{
				if (bb2_instance_ != null)
				{
					logger_.Log("Tearing down BB2 service");
					bb2_instance_.TearDown();
					bb2_instance_ = null;
				}
			}
		}

        /// <summary>
        /// Summary counterpart of the config path. An existing instance gets the changed tracker
        /// and source names, while a missing one is created and initialised instead and the names
        /// are not passed to it.
        /// </summary>
        private void UpdatePuffClickerSummary(int i, ISet<string> trackers, ISet<string> sources)
        {
			if (pf_proxies_[i].isActive())
			{
				if (pf_instances_[i] == null)
				{
                    logger_.Log("Instantiating PF{0} service", i);
                    // As in the config path, the current lockout_ is handed over at creation.
                    pf_instances_[i] = new PuffClicker(model_, thread_, logger_, bt_, i, this, lockout_);
					pf_instances_[i].Init();
				}
				else
				{
                    pf_instances_[i].UpdateSummary(trackers, sources);
				}
			}
			else
			{
				if (pf_instances_[i] != null)
				{
					logger_.Log("Tearing Down PF{0} service", i);
					pf_instances_[i].TearDown();
					pf_instances_[i] = null;
				}
			}
        }

        private void UpdateBuddyBandSummary(ISet<string> trackers, ISet<string> sources)
        {
            if (bb2_proxy_.isActive())
            {
                if (bb2_instance_ == null)
                {
                    logger_.Log("Instantiating BB2 service");
                    // As in the PuffClicker summary path, the band is created with the current
                    // lockout_.
                    bb2_instance_ = new BuddyBand2(model_, thread_, logger_, bt_, this, lockout_);
                    bb2_instance_.Init();
                }
                else
                {
                    bb2_instance_.UpdateSummary(trackers, sources);
                }
            }
            else
            {
                if (bb2_instance_ != null)
                {
                    logger_.Log("Tearing down BB2 service");
                    bb2_instance_.TearDown();
                    bb2_instance_ = null;
                }
            }
        }

		public void BuddyBand2StatusChanged() 
		{
			MessageCenterUtils.Send("BuddyBand2StatusUpdated");
        }

        /// <summary>
        /// Each call returns a new shim holding the module rather than the band, so it keeps
        /// working across teardown and re-creation; its methods return null or do nothing while no
        /// band exists.
        /// </summary>
        public IBuddyBand2 getBuddyBand2()
        {
            return new BB2Shim(this);
        }

        /// <summary>
        /// Slots outside 0 to PuffClickerInstances - 1 get null instead of a shim.
        /// </summary>
        public IBuddyBand2 getPuffClicker(int slot)
        {
            if(slot < 0 || slot >= Constants.PuffClickerInstances)
            {
                return null;
            }
            return new PFShim(this, slot);
        }

		/// <summary>
		/// Sends the same message as the band, so listeners cannot tell which device changed;
		/// out-of-range slots send nothing.
		/// </summary>
		public void PuffClickerStatusChanged(int slot)
		{
			if (slot >= 0 && slot < Constants.PuffClickerInstances)
			{
				MessageCenterUtils.Send("BuddyBand2StatusUpdated");
			}
		}

		/// <summary>
		/// Forwards to whatever bb2_instance_ the module holds at call time.
		/// </summary>
		private class BB2Shim : IBuddyBand2
        {
            private GenericBuddyBand2Module master_;

            public BB2Shim(GenericBuddyBand2Module master)
            {
                master_ = master;
            }

            public BuddyBand2Status GetStatus()
            {
                if(master_.bb2_instance_ != null)
                {
                    return master_.bb2_instance_.GetStatus();
                }
                else
                {
                    return null;
                }
            }

            public void Reboot()
            {
                if(master_.bb2_instance_ != null)
                {
                    master_.bb2_instance_.Reboot();
                }
            }

            public void FileRaw(int steps, string text)
            {
                if(master_.bb2_instance_ != null)
                {
                    master_.bb2_instance_.FileRaw(steps, text);
                }
            }

			public void SendNotification(int ancs)
			{
				if (master_.bb2_instance_ != null)
				{
					master_.bb2_instance_.SendNotification(ancs);
				}
			}
		}

		/// <summary>
		/// Checks slot_ again on every call, so a shim only forwards to an in-range slot whose
		/// instance is currently non-null.
		/// </summary>
		private class PFShim : IBuddyBand2
		{
			private GenericBuddyBand2Module master_;
			private int slot_;

			public PFShim(GenericBuddyBand2Module master, int slot)
			{
				master_ = master;
				slot_ = slot;
			}

			public BuddyBand2Status GetStatus()
			{
				if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
				{
					if (master_.pf_instances_[slot_] != null)
					{
						return master_.pf_instances_[slot_].GetStatus();
					}
					else
					{
						return null;
					}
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
					if (master_.pf_instances_[slot_] != null)
					{
						master_.pf_instances_[slot_].Reboot();
					}
				}
			}

			public void FileRaw(int steps, string text)
			{
				if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
				{
					if (master_.pf_instances_[slot_] != null)
					{
						master_.pf_instances_[slot_].FileRaw(steps, text);
					}
				}
			}

			public void SendNotification(int ancs)
			{
				if (slot_ >= 0 && slot_ < Constants.PuffClickerInstances)
				{
					if (master_.pf_instances_[slot_] != null)
					{
						master_.pf_instances_[slot_].SendNotification(ancs);
					}
				}
			}
		}
	}
}
