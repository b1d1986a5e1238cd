/*
 * Runs a background synchroniser that pushes local parameters and events to a server through
 * RestClient and pulls back parameters, tracker images, events, avatars and the carer and caree
 * lists. The constructor subscribes to message-center notifications and starts a sequencer thread.
 * Subscriber callbacks and kick set volatile flags and release a one-slot semaphore; the thread
 * wakes on that release or every 10 seconds, but runs a pass only when released. Every pass goes
 * through LockedPass, so sequencer and SpecialPass passes never overlap. Pass moves through terms,
 * push registration, avatar, caree and carer lists, then InnerPass per user, broadcasting each
 * state change and clearing the flags when it ends.
 */
using SelviTro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Miberio
{
    public class Synchroniser : IDataSubscriber, IParamSubscriber, ILocalParamSubscriber, ISyncStatusSubscriber
    {
        /// <summary>
        /// Events per page requested from the server through GetBatchSize; both network kinds use
        /// the same value, 500.
        /// </summary>
        private const int BATCH_SIZE_3G = 500;
        private const int BATCH_SIZE_WIFI = 500;

        /// <summary>
        /// Held weakly so the synchroniser does not keep the model alive; once it has been
        /// collected, main leaves its loop and SpecialPass returns DISABLED.
        /// </summary>
        private WeakReference<DataModel> weak_model_;
        private IThread thread_;
        private ILogger logger_;
        private IBusyHandler busy_;
        private RestClient rest_;
        /// <summary>
        /// Binary semaphore that starts at one, so the first wait in main succeeds at once and a
        /// pass runs straight after the startup delay. Any number of kicks between two waits adds
        /// up to one pass, because signal swallows the exception Release throws when the count is
        /// already at its maximum.
        /// </summary>
        private Semaphore signal_;
        private SemaphoreSlim pass_lock_ = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Read from other threads by GetState, IsActuallyUploading and SpecialPass, hence
        /// volatile. It is only assigned inside SetState, so every change is broadcast.
        /// </summary>
        private volatile SynchroniserState actual_state_;

        /// <summary>
        /// Set by kick or a forced SpecialPass and cleared together in Pass's finally block, so
        /// flags set before a pass last only until that pass ends.
        /// </summary>
        private volatile bool download_enabled_;
        private volatile bool upload_override_enabled_;
        private volatile bool ignore_errors_;

        /// <summary>
        /// Push registration token and the login token it was registered under. A null token_user_
        /// means the token still has to be registered, which HandleRegistration does on the next
        /// pass.
        /// </summary>
        private volatile RegistrationToken token_;
        private volatile string token_user_;

        public Synchroniser(IBusyHandler busy, ILogger logger, IThread thread, DataModel model)
        {
            this.thread_ = thread;
            this.logger_ = logger;
            this.busy_ = busy;
            this.rest_ = new RestClient(busy, logger);
            this.weak_model_ = new WeakReference<DataModel>(model);
            this.signal_ = new Semaphore(1, 1);

            this.token_user_ = null;
            this.ignore_errors_ = false;

            SetState(SynchroniserState.DISABLED);

            MessageCenterUtils.SubscribeToSyncStatus(this);
            MessageCenterUtils.DataUpdated(this);
            MessageCenterUtils.ParamsUpdated(this);
            MessageCenterUtils.LocalParamsUpdated(this);

            // main runs on its own thread; the constructor returns without waiting for it, and the
            // subscriptions above are already in place by then.
            this.thread_.StartThread("Sequencer", main);
        }

        /// <summary>
        /// Writes and broadcasts only on a real change, so the repeated SetState(UPLOADING_EVENTS)
        /// calls inside InnerPass's upload loop send no extra messages.
        /// </summary>
        private void SetState(SynchroniserState s)
        {
            if (s != actual_state_)
            {
                actual_state_ = s;
                SignalStatusChanged();
            }
        }

        /// <summary>
        /// True for every state not listed below (REGISTERING, the UPDATING and UPLOADING states,
        /// DOWNLOADING), which Pass sets only while it is running. The five listed states are where
        /// a pass leaves things between passes.
        /// </summary>
        public Boolean IsActuallyUploading()
        {
            switch (actual_state_)
            {
                case SynchroniserState.DISABLED:
                case SynchroniserState.IDLE:
                case SynchroniserState.NETWORK_ERROR:
                case SynchroniserState.NOT_AUTHED:
                case SynchroniserState.TANDC_INVALID:
                    return false;

                default:
                    return true;
            }
        }

        private void SignalStatusChanged()
        {
            MessageCenterUtils.Send("UploadStatusChanged");
        }

        public SynchroniserState GetState()
        {
            return actual_state_;
        }

        /// <summary>
        /// Does nothing when push is turned off in Urls. Under the lock it swaps in the new token,
        /// marks it unregistered and wakes the sequencer so HandleRegistration registers it on the
        /// next pass. With a null token the stored token and user are left as they are.
        /// </summary>
        public async Task set_token(RegistrationToken token)
        {
            if (!Urls.EnablePush)
            {
                return;
            }

            Tuple<RegistrationToken, String> unreg = null;

            lock (this)
            {
                unreg = Tuple.Create(token_, token_user_);
                if (token != null)
                {
                    token_ = token;
                    token_user_ = null;
                    signal();
                }
            }

            // The unregister call is awaited outside the lock, because C# does not allow await
            // inside a lock block. It is made only when the old token had been registered to a
            // login, and any failure is ignored.
            if (unreg != null && unreg.Item1 != null && unreg.Item2 != null)
            {
                try { await unreg.Item1.Unregister(rest_, unreg.Item2); } catch { }
            }
        }

        /// <summary>
        /// Unregisters straight away rather than waiting for the sequencer, using the same
        /// lock-then-await split as set_token.
        /// </summary>
        public async Task clear_token()
        {
            if (!Urls.EnablePush)
            {
                return;
            }

            // The token is kept and marked unregistered under the lock, as set_token does, so the
            // pass after the next login registers it again.
            Tuple<RegistrationToken, String> unreg = null;
            lock (this)
            {
                unreg = Tuple.Create(token_, token_user_);
                token_user_ = null;
            }

            if (unreg != null && unreg.Item1 != null && unreg.Item2 != null)
            {
                try { await unreg.Item1.Unregister(rest_, unreg.Item2); } catch { }
            }
        }

        /// <summary>
        /// Release throws SemaphoreFullException when the count is already one; swallowing it makes
        /// repeated signals between two waits act as a single wake-up.
        /// </summary>
        private void signal()
        {
            try { signal_.Release(); } catch { }
        }

        /// <summary>
        /// Turns off both overrides for the next pass and wakes the sequencer so that pass runs
        /// without them; ignore_errors_ is left as it is.
        /// </summary>
        public void clear_overrides()
        {
            download_enabled_ = false;
            upload_override_enabled_ = false;
            signal();
        }

        /// <summary>
        /// upload_override, download_enabled and retry_errors can each only turn their flag on
        /// here; Pass's finally block turns them off. The flags are set before signal so the pass
        /// this wakes sees them. Example: kick(retry_errors: true) lets the next pass run even if
        /// the previous one ended in NETWORK_ERROR.
        /// </summary>
        public void kick(bool upload_parms = false, bool upload_events = false, bool retry_errors = false, bool upload_override = false, bool download_enabled = false)
        {
            lock (this)
            {
                if (upload_override) upload_override_enabled_ = true;
                if (download_enabled) download_enabled_ = true;
                if (retry_errors) ignore_errors_ = true;
            }

            signal();
        }

        private void main()
        {
            DataModel model = null;
            logger_.Log("Synchroniser waiting to start");
            thread_.SyncSleep(10); // Wait 10 seconds before starting
            logger_.Log("Synchroniser started");

            // Each turn waits first and then checks that the model is still alive, so a collected
            // model ends the thread within about 10 seconds.
            while (true)
            {
                model = null;

                var kicked = signal_.WaitOne(10000); // Sleep for 10 seconds or until kicked

                if (!weak_model_.TryGetTarget(out model) || model == null)
                {
                    // This is the only way out of the loop; the sequencer thread ends here.
                    break;
                }

                try
                {
                    // A timeout only rechecks the model; a pass runs only when signal has released
                    // the semaphore.
                    if (!kicked)
                    {
                        continue;
                    }
                    // Blocking with Wait keeps sequencer passes strictly one after another on this
                    // thread; LockedPass still serialises them against a SpecialPass running
                    // elsewhere.
                    LockedPass(model).Wait();
                }
                finally
                {
                    // Drops the strong reference before the next wait, so the model can be
                    // collected while the thread sleeps.
                    model = null;
                }
            }
        }

        /// <summary>
        /// A model with sync disabled always refuses. Otherwise any one of wifi, the override flag
        /// or the "wifi-only-upload" local setting being off allows syncing. Example: on mobile
        /// data with wifi-only-upload true and no override, this returns false. InnerPass rechecks
        /// it between steps, so turning on the setting or losing wifi stops a pass at the next step
        /// boundary.
        /// </summary>
        private Boolean UploadAllowed(DataModel model)
        {
            if (model.isSyncDisabled())
            {
                return false;
            }

            var ca = CommonApp.CurrentCommonApp;

            if (ca.isWifiConnected()) return true;
            if (upload_override_enabled_) return true;
            if (!model.GetBoolLocalParameter("wifi-only-upload", false)) return true;
            return false;
        }

        private async Task Pass(DataModel model)
        {
            try
            {
                Log("Running Sync pass");

                // This is the only early exit that sets a state; the not-logged-in, error-state
                // and not-allowed exits below leave actual_state_ as it was.
                if (model.isSyncDisabled())
                {
                    Log("Synchroniser: Disabled");
                    SetState(SynchroniserState.DISABLED);
                    return;
                }

                // The user looked up with -2L is treated as the primary user, and a null Login
                // ends the pass before any server call.
                var primary_userdata = model.GetUserData(-2L, true);
                if (primary_userdata.Login == null)
                {
                    Log("Synchroniser: Not logged in");
                    return;
                }
                String token = model.PrimaryToken;

                // After a NETWORK_ERROR or NOT_AUTHED pass, each kicked pass returns here without
                // touching the server until a retry flag is set by kick(retry_errors),
                // SyncStatusChanged or a forced SpecialPass.
                if (!ignore_errors_)
                {
                    if ((actual_state_ == SynchroniserState.NETWORK_ERROR) || (actual_state_ == SynchroniserState.NOT_AUTHED))
                    {
                        Log("Synchroniser: In Error State");
                        return;
                    }
                }

                if (!UploadAllowed(model))
                {
                    Log("Not Synchronising");
                    return;
                }

                // TermsConditionsInDate is awaited before the validity check. A pass with invalid
                // terms ends in TANDC_INVALID and raises SendTandCRequiredEvent before any
                // registration or upload.
                await model.TermsConditionsInDate();

                if (!model.IsTandCValid())
                {
                    SetState(SynchroniserState.TANDC_INVALID);
                    model.SendTandCRequiredEvent();
                    return;
                }

                SetState(SynchroniserState.REGISTERING);

                await HandleRegistration(token);

                SetState(SynchroniserState.UPDATING_AVATAR);
                await DoUpdateAvatar(model);

                // Both list refreshes come before the per-user passes, and DoUpdateCarees ends
                // with SynchroniseCareesFromDb, which runs before GetCareeData is read below.
                SetState(SynchroniserState.UPDATING_PARMS);
                await DoUpdateCarees(model, token, primary_userdata);
                await DoUpdateCarers(model, token, primary_userdata);

                // When a default user is set (anything but -1), the primary user syncs without the
                // backlog download, and only the caree whose id matches the default user is
                // allowed to download. Without a default user, the primary user and every caree
                // may download.
                if (model.GetDefaultUser() != -1L)
                {
                    await InnerPass(model, token, primary_userdata, false);

                    List<UserData> all_users = model.GetCareeData();
                    foreach (UserData ud in all_users)
                    {
                        if (ud.UserId == model.GetDefaultUser())
                        {
                            await InnerPass(model, token, ud, true);
                            break;
                        }
                    }

                    SetState(SynchroniserState.IDLE);
                    return;
                }
                else
                {
                    await InnerPass(model, token, primary_userdata, true);

                    List<UserData> all_users = model.GetCareeData();
                    foreach (UserData ud in all_users)
                    {
                        await InnerPass(model, token, ud, true);
                    }

                    Log("Finished Sync Pass");

                    SetState(SynchroniserState.IDLE);
                    return;
                }
            }
            catch (NetworkAuthException ex)
            {
                Log("Network Authentication Error: {0}", ex.ToString());
                SetState(SynchroniserState.NOT_AUTHED);
                model.SendAuthFailedEvent();
            }
            catch (Exception ex)
            {
                Log("Generic Network Error:d {0}", ex.ToString());
                SetState(SynchroniserState.NETWORK_ERROR);
            }
            finally
            {
                upload_override_enabled_ = false;
                download_enabled_ = false;
                ignore_errors_ = false;
                model.SendSynchronisationCompleteEvent();
                model.SendDownloadCompleteEvent();
            }
        }

        /// <summary>
        /// Runs one pass now and tells how it ended. Forced, it runs past an earlier error and the
        /// wifi-only setting, as kick(retry_errors, upload_override) lets the next pass do.
        /// </summary>
        public async Task<SynchroniserPassResult> SpecialPass(bool force)
        {
            DataModel model;
            if (!weak_model_.TryGetTarget(out model) || model == null)
            {
                return SynchroniserPassResult.DISABLED;
            }
            if (force)
            {
                // Sets the same flags kick sets for retry_errors and upload_override, under the
                // same lock, before waiting for the pass.
                lock (this)
                {
                    upload_override_enabled_ = true;
                    ignore_errors_ = true;
                }
            }
            await LockedPass(model);
            // The result is read from actual_state_ after the pass, so IDLE, TANDC_INVALID and the
            // working states all map to OK. An early return that leaves an older DISABLED or error
            // state in place reports that state again.
            switch (actual_state_)
            {
                case SynchroniserState.DISABLED:
                    return SynchroniserPassResult.DISABLED;
                case SynchroniserState.NOT_AUTHED:
                    return SynchroniserPassResult.AUTH_ERROR;
                case SynchroniserState.NETWORK_ERROR:
                    return SynchroniserPassResult.NET_ERROR;
                default:
                    return SynchroniserPassResult.OK;
            }
        }

        // One pass at a time, whether the sequencer or SpecialPass runs it.
        private async Task LockedPass(DataModel model)
        {
            // SemaphoreSlim is used rather than lock because Pass awaits; releasing in finally
            // means a throwing Pass never leaves it held.
            await pass_lock_.WaitAsync();
            try
            {
                await Pass(model);
            }
            finally
            {
                pass_lock_.Release();
            }
        }

        public void Log(string fmt, params object[] args)
        {
            logger_.Log(fmt, args);
        }

        private int GetBatchSize()
        {
            var ca = CommonApp.CurrentCommonApp;

            var wifi = ca.isWifiConnected();

            // Both constants are 500, so either branch gives 500 events per page.
            return (wifi ? Synchroniser.BATCH_SIZE_WIFI : Synchroniser.BATCH_SIZE_3G);

        }

        /// <summary>
        /// Pages backwards through history older than the user's "load-time", moving that mark to
        /// the oldest event received. Returns true when downloading is off or nothing arrived,
        /// which ends InnerPass's download loop; any events received return false, so another round
        /// runs.
        /// </summary>
        private async Task<Boolean> DownloadHistoricalData(DataModel model, String token, UserData user)
        {
            if (!download_enabled_)
            {
                Log("Skipping Backlog");
                return true;
            }

            Boolean done = false;
            int count = 0;

            // Defaults to now, so the first backlog fetch for a user starts from the present and
            // works back.
            DateTime load_time = model.GetDateLocalParameter("load-time", System.DateTime.UtcNow, user.UserId);

            var oldLoadTime = load_time;

            Log("Backlog load time now {0}", load_time);
            int batch_size = GetBatchSize();
            Log("Fetching Backlog ({0} events)", batch_size);
            HashSet<String> all_types = new HashSet<string>();

            // Builds the type keys sent to the server: trackers with a server id go as "$"
            // followed by the id, the rest by name.
            user.xRunAction("DoDownload", (db) =>
                                  {
                                      all_types.Clear();
                                      foreach (Tracker tr in db.DeferredQuery<Tracker>("select * from Tracker"))
                                      {
                                          if (tr.ServerId > 0)
                                          {
                                              all_types.Add(String.Format("${0}", tr.ServerId));
                                          }
                                          else
                                          {
                                              all_types.Add(tr.Name);
                                          }
                                      }

                                      return true;
                                  });

            // One array of RawEvents is filled by RawEventEx.Fill and reused for every page.
            // GetBacklog fills it and calls back with the count, and RawEventEx.Recycle is handed
            // the array and count after each page is written.
            RawEvent[] batch = new RawEvent[50];

            RawEventEx.Fill(batch);

            HashSet<string> changed_trackers = new HashSet<string>();
            HashSet<string> changed_sources = new HashSet<string>();

            await rest_.GetBacklog(token, user.UserId, all_types, load_time, batch, batch_count =>
            {
                user.xRunWriteAction("DoDownload", (db) =>
                                 {
                                     int local_count = 0;

                                     for (int i = 0; i < batch_count; i++)
                                     {
                                         var evt = batch[i];
                                         model.InsertEvent(evt, true, changed_trackers, changed_sources, db);
                                         // load_time follows the oldest start_date seen, so the
                                         // next request resumes before it. Example: load-time
                                         // 10:00 and a page with starts at 9:30 and 8:15 saves
                                         // 8:15.
                                         if (evt.start_date < load_time)
                                         {
                                             load_time = evt.start_date;
                                         }

                                         local_count++;
                                     }
                                     model.SetDateLocalParameter("load-time", load_time, -1L, db);
                                     model.SendLocalParametersUpdated(new HashSet<string> { "load-time" });
                                     
                                     // count totals all pages of this call and decides below
                                     // whether the user is up to date.
                                     count += local_count;
                                     return true;
                                 });

                RawEventEx.Recycle(batch, batch_count);
            }, batch_size);

            Log("processed backlog: total {0} events, load time now {1}", count, load_time);

            // Listeners are told the range between the new and old load times; with no events,
            // "load-uptodate" is set for the user instead.
            if (count > 0)
            {
                model.SendDataUpdated(changed_trackers, changed_sources, load_time, oldLoadTime);
            }
            else
            {
                Log("we are up to date");
                model.SetBoolLocalParameter("load-uptodate", true, user.UserId);
                done = true;
            }

            return done;
        }

        private async Task DoUpdateTrackerImages(DataModel model, String token, UserData user)
        {
            // Reads the out-of-date images in one action, fetches each at 100 by 100 outside it,
            // then writes each back in its own write action.
            var images_to_fetch = new List<TrackerImage>();

            user.xRunAction("Update Tracker Images 1", (db) =>
                             {
                                 var images = db.Query<TrackerImage>("select * from TrackerImage where OutOfDate=?", true);
                                 if (images != null)
                                 {
                                     foreach (var image in images)
                                     {
                                         images_to_fetch.Add(image);
                                     }
                                 }

                                 return true;
                             });

            var changed = false;
            foreach (var image in images_to_fetch)
            {
                Log("Fetching {0}", image.Url);
                var raw = await rest_.GetImage(image.Url, 100f, 100f);
                // A null download leaves the image marked out of date, so a later pass tries it
                // again.
                if (raw != null)
                {
                    if (!DataModel.CompareArrays(raw, image.Image))
                    {
                        image.Image = raw;
                        changed = true;
                    }

                    // OutOfDate is cleared even when the bytes match, so an unchanged image is not
                    // fetched again; the changed event fires only when some image's bytes differ.
                    image.OutOfDate = false;

                    user.xRunWriteAction("Update Tracker Images 2", (db) =>
                    {
                        db.Update(image);
                        return true;
                    });
                }
            }

            if (changed)
            {
                model.SendTrackerImagesChangedEvent();
            }
            else
            {
                Log("Images Unchanged");
            }
        }

        /// <summary>
        /// Runs every server parameter through SetParameter in one write action and broadcasts only
        /// the ids SetParameter reports as changed; a null response changes nothing and sends no
        /// update.
        /// </summary>
        private async Task DoUpdateParms(DataModel model, String token, UserData user)
        {
            var new_parameters = await rest_.GetParameters(token, user.UserId).ConfigureAwait(false);

            var changed_params = new HashSet<string>();

            user.xRunWriteAction("DoUpdate", (db) =>
           {
               changed_params.Clear();
               if (new_parameters != null)
               {
                   foreach (var param in new_parameters)
                   {
                       if (model.SetParameter(param.id, param.value, true, -1L, db))
                       {
                           changed_params.Add(param.id);
                       }
                   }
               }
               return true;
           });

            if (changed_params.Count > 0)
            {
                model.SendParametersUpdated(changed_params);
            }
        }

        private async Task DoUpdateAvatar(DataModel model)
        {
            UserData ud = model.GetUserData(-2L, false);
            if (ud == null)
                return;

            Login ul = ud.Login;
            if (ul == null)
                return;

            String new_avatar_url = await rest_.FetchAvatarUrl(model.PrimaryToken, ul.UserId).ConfigureAwait(false);

            // New URL empty and stored URL empty: nothing changes. New URL equal to the stored
            // one: nothing changes. Any other case falls through, fetches the image at 128 by 128
            // and saves both URL and bytes on the login record.
            if (String.IsNullOrEmpty(new_avatar_url))
            {
                if (String.IsNullOrEmpty(ul.AvatarUrl))
                {
                    Log("Avatar not changed");
                    return;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(ul.AvatarUrl) && ul.AvatarUrl.Equals(new_avatar_url))
                {
                    Log("Avatar not changed");
                    return;
                }
            }

            var new_avatar = await rest_.GetImage(new_avatar_url, 128, 128);

            ul.AvatarData = new_avatar;
            ul.AvatarUrl = new_avatar_url;

            ud.xRunWriteAction("Update Avatar", (db) =>
            {
                db.Update(ul);
                return true;
            });

            Log("Updated Avatar");
            model.SendAvatarUpdated();
        }

        /// <summary>
        /// Pulls events changed since the user's "sync-time" one page at a time. Returns true once
        /// caught up and false when a full page means more may follow, which keeps InnerPass's loop
        /// going.
        /// </summary>
        private async Task<Boolean> DoUpdateEvents(DataModel model, String token, UserData user)
        {
            // Defaults to now in UTC, so a user with no saved value only receives changes made
            // from now on.
            DateTime sync_time = model.GetDateLocalParameter("sync-time", System.DateTime.UtcNow, user.UserId).ToUniversalTime();
            Int32 batch_size = GetBatchSize();

            Log("User {0} Sync From {1}", user.UserId, sync_time);

            var new_custom_trackers = await rest_.GetCustomTrackers(token, user.UserId).ConfigureAwait(false);

            // Every built-in type ...

            var all_types = new HashSet<string>(TrackerName.AllTypes);

            // Every custom type the server knows of (new custom type may have been created or existing one changed)

            foreach (var custom in new_custom_trackers)
            {
                all_types.Add(String.Format("${0}", custom.id));
            }

            // Item2 holds the events; Item1 is stored as the new sync-time when the reply is not a
            // full page.
            Tuple<DateTime, IEnumerable<RawEvent>> new_events =
                 await rest_.GetUpdates(token, user.UserId, all_types, sync_time, batch_size);

            var changed_trackers = new HashSet<string>();
            var changed_sources = new HashSet<string>();

            DateTime min_date = DateTime.MinValue;
            DateTime max_date = DateTime.MinValue;

            Boolean done = user.xRunWriteAction("DoUpdate", db =>
            {
                changed_trackers.Clear();
                min_date = DateTime.MinValue;
                max_date = DateTime.MinValue;

                if (new_custom_trackers != null)
                {
                    foreach (var t in new_custom_trackers)
                    {
                        model.UpdateRawCustomTracker(t, db);
                    }
                }

                int count = 0;

                if (new_events != null)
                {
                    RawEvent last = null;

                    foreach (var e in new_events.Item2)
                    {
                        var mod = e.modified.ToUniversalTime();
                        count += 1;
                        // Only events modified after sync_time are inserted, but every returned
                        // event counts toward the full-page check.
                        if (mod > sync_time)
                        {
                            model.InsertEvent(e, true, changed_trackers, changed_sources, db);
                            if (min_date == DateTime.MinValue || e.start_date < min_date)
                            {
                                min_date = e.start_date;
                            }
                            if (max_date == DateTime.MinValue || e.start_date > max_date)
                            {
                                max_date = e.start_date;
                            }

                            last = e;
                        }
                    }

                    // A full page moves sync-time to the modified time of the last inserted event,
                    // and the write action returns true. Example: page size 500 and 500 events
                    // returned gives another round from that time; 120 returned stores Item1 and
                    // finishes.
                    if (count == batch_size)
                    {
                        var new_sync_time = last.modified.ToUniversalTime();
                        model.SetDateLocalParameter("sync-time", new_sync_time, -1L, db);
                        Log("User {0} Downloaded {1} events, synced to {2} (sync ongoing)", user.UserId, count, new_sync_time);
                        return true; // Not complete yet - loop round again
                    }
                    else
                    {
                        model.SetDateLocalParameter("sync-time", new_events.Item1, -1L, db);
                        Log("User {0} Downloaded {1} events, synced to {2} (sync complete)", user.UserId, count, new_events.Item1);
                        return false;
                    }
                }

                return false;
            });

            // min_date and max_date span the start dates of the inserted events and go to
            // listeners with the changed trackers and sources.
            if (changed_trackers.Count > 0)
            {
                model.SendDataUpdated(changed_trackers, changed_sources, min_date, max_date);
            }

            // Inverts the write action's "more to fetch" result, so true here means caught up.
            return !done;
        }

        /// <summary>
        /// When the summary status under key "$26" is "uptodate", the URL comes from the "v" array
        /// of that key's first entry: its second item if present and non-empty, else its first.
        /// Otherwise the server is asked. Any failure, such as a missing key or an unexpected
        /// shape, gives null.
        /// </summary>
        private async Task<String> GetAvatarUrl(RawUser user, String token)
        {
            try
            {
                if ((Convert.ToString(user.data_summary_status["$26"]) == "uptodate"))
                {
                    JArray param_value = ((user.data_summary["$26"] as JArray)[0]
                                as JObject)
                                 ["v"]
                                as JArray;

                    String server_avatar_url = Convert.ToString(param_value[0]);
                    String backup_avatar_url = (param_value.Count > 1) && (!String.IsNullOrEmpty(Convert.ToString(param_value[1])))
                                               ? Convert.ToString(param_value[1])
                                               : null;

                    return (backup_avatar_url != null) ? backup_avatar_url : server_avatar_url;
                }

                return await rest_.FetchAvatarUrl(token, user.id);
            }
            catch
            {
                return null;
            }
        }

        private async Task DoUpdateCarers(DataModel model, String token, UserData user)
        {
            var all_carers = await rest_.GetCarers(token, user.UserId);

            List<CarerRecord> old_carers = new List<CarerRecord>();

            Dictionary<long, RawUser> new_carers = new Dictionary<long, RawUser>();
            Dictionary<long, String> new_carer_urls = new Dictionary<long, string>();

            List<CarerRecord> urls_to_fetch = new List<CarerRecord>();

            // URLs are resolved here because the write action below is synchronous and cannot
            // await. A duplicate id from the server makes Dictionary.Add throw, which ends the
            // pass in NETWORK_ERROR.
            foreach (RawUser u in all_carers)
            {
                new_carers.Add(u.id, u);
                new_carer_urls.Add(u.id, await GetAvatarUrl(u, token));
            }

            bool changed = false;

            // Merges against the local table: records the server no longer lists are deleted,
            // matched ones are compared field by field, and server users left over afterwards are
            // inserted.
            user.xRunWriteAction("UpdateCarer2", (db) =>
            {
                old_carers = db.Query<CarerRecord>("select * from CarerRecord");

                foreach (CarerRecord oc in old_carers)
                {
                    RawUser nc;

                    if (!new_carers.TryGetValue(oc.UserId, out nc))
                    {
                        db.Delete(oc);
                        changed = true;
                        continue;
                    }

                    String new_data_summary = JsonConvert.SerializeObject(nc.data_summary);
                    String new_params = JsonConvert.SerializeObject(nc.user_params);
                    String new_avatar_url = new_carer_urls[oc.UserId];

                    // A changed URL queues the record for an avatar fetch after the action; an
                    // empty new URL gives it null AvatarData below.
                    if (new_avatar_url != oc.AvatarUrl)
                    {
                        urls_to_fetch.Add(oc);
                        oc.AvatarUrl = new_avatar_url;
                        changed = true;
                    }

                    if (new_data_summary != oc.JsonDataSummary)
                    {
                        oc.JsonDataSummary = new_data_summary;
                        changed = true;
                    }

                    if (new_params != oc.JsonParams)
                    {
                        oc.JsonParams = new_params;
                        changed = true;
                    }

                    // Removing matched ids leaves new_carers holding only the users that have to
                    // be inserted.
                    new_carers.Remove(oc.UserId);

                    if (changed)
                    {
                        db.Update(oc);
                    }
                }

                foreach (RawUser u in new_carers.Values)
                {
                    String r = new_carer_urls[u.id];

                    CarerRecord nr = new CarerRecord
                    {
                        UserId = u.id,
                        JsonDataSummary = JsonConvert.SerializeObject(u.data_summary),
                        JsonParams = JsonConvert.SerializeObject(u.user_params),
                        AvatarUrl = r,
                    };
                    db.Insert(nr);
                    urls_to_fetch.Add(nr);
                    changed = true;
                }

                return true;
            });

            // Images are fetched outside the write action and all queued records, inserted ones
            // included, are saved with a single UpdateAll.
            if (urls_to_fetch.Count > 0)
            {
                foreach (CarerRecord u in urls_to_fetch)
                {
                    if (!String.IsNullOrEmpty(u.AvatarUrl))
                    {
                        u.AvatarData = await rest_.GetImage(u.AvatarUrl, 100, 100);
                    }
                    else
                    {
                        u.AvatarData = null;
                    }
                }

                user.xRunWriteAction("UpdateCarer3", (db) =>
                {
                    db.UpdateAll(urls_to_fetch, false);
                    return true;
                });
            }

            if (changed)
            {
                MessageCenterUtils.Send("CarersChanged");
            }
        }

        /// <summary>
        /// Same merge as DoUpdateCarers, but only non-empty URLs are queued for fetching, new
        /// records start with DataLoaded false, and the model reloads its caree list from the
        /// database whether or not anything changed.
        /// </summary>
        private async Task DoUpdateCarees(DataModel model, String token, UserData user)
        {
            var all_carees = await rest_.GetCarees(token, user.UserId);

            List<CareeRecord> old_carees = new List<CareeRecord>();

            Dictionary<long, RawUser> new_carees = new Dictionary<long, RawUser>();
            Dictionary<long, String> new_carees_url = new Dictionary<long, string>();

            List<CareeRecord> avatars_to_fetch = new List<CareeRecord>();

            List<CareeRecord> carees_to_delete = new List<CareeRecord>();

            foreach (RawUser u in all_carees)
            {
                new_carees.Add(u.id, u);
                new_carees_url.Add(u.id, await GetAvatarUrl(u, token));
            }

            bool changed = false;

            user.xRunWriteAction("UpdateCaree2", (db) =>
           {
               old_carees = db.Query<CareeRecord>("select * from CareeRecord");

               foreach (CareeRecord oc in old_carees)
               {
                   RawUser nc;

                   if (!new_carees.TryGetValue(oc.UserId, out nc))
                   {
                       db.Delete(oc);
                       carees_to_delete.Add(oc);
                       changed = true;
                       continue;
                   }

                   String new_data_summary = JsonConvert.SerializeObject(nc.data_summary);
                   String new_params = JsonConvert.SerializeObject(nc.user_params);
                   String new_avatar_url = new_carees_url[oc.UserId];

                   // A record whose URL has become empty is not queued, so its stored AvatarData
                   // is kept while AvatarUrl is cleared.
                   if (new_avatar_url != oc.AvatarUrl)
                   {
                       if (!String.IsNullOrEmpty(new_avatar_url))
                       {
                           avatars_to_fetch.Add(oc);
                       }
                       oc.AvatarUrl = new_avatar_url;
                       changed = true;
                   }

                   if (new_data_summary != oc.JsonDataSummary)
                   {
                       oc.JsonDataSummary = new_data_summary;
                       changed = true;
                   }

                   if (new_params != oc.JsonParams)
                   {
                       oc.JsonParams = new_params;
                       changed = true;
                   }

                   new_carees.Remove(oc.UserId);

                   if (changed)
                   {
                       db.Update(oc);
                   }
               }

               foreach (RawUser u in new_carees.Values)
               {
                   String new_avatar_url = new_carees_url[u.id];

                   CareeRecord nr = new CareeRecord
                   {
                       UserId = u.id,
                       JsonDataSummary = JsonConvert.SerializeObject(u.data_summary),
                       JsonParams = JsonConvert.SerializeObject(u.user_params),
                       AvatarUrl = new_avatar_url,
                       DataLoaded = false
                   };

                   db.Insert(nr);
                   if (!String.IsNullOrEmpty(nr.AvatarUrl))
                   {
                       avatars_to_fetch.Add(nr);
                   }
                   changed = true;
               }

               return true;
           });

            if (avatars_to_fetch.Count > 0)
            {
                foreach (CareeRecord u in avatars_to_fetch)
                {
                    u.AvatarData = await rest_.GetImage(u.AvatarUrl, 100, 100);
                }

                user.xRunWriteAction("UpdateCaree3", (db) =>
                {
                    db.UpdateAll(avatars_to_fetch, false);
                });
            }

            model.SynchroniseCareesFromDb();

            if (changed)
            {
                MessageCenterUtils.Send("CareesChanged");
            }
        }

        /// <summary>
        /// Sends every parameter still marked not uploaded in one request and then marks those same
        /// rows uploaded. If the upload throws, nothing is marked, so they are sent again on a
        /// later pass.
        /// </summary>
        private async Task DoUploadParams(DataModel model, String token, UserData user)
        {
            var param_data = new List<RawParameter>();
            var params_to_mark_uploaded = new List<Parameter>();

            user.xRunAction("DoUploadParams1", (db) =>
           {
               var parms = db.Query<Parameter>("select * from Parameter where Uploaded=?", false);
               params_to_mark_uploaded = parms;
               foreach (Parameter p in parms)
               {
                   param_data.Add(new RawParameter
                   {
                       id = p.Id,
                       value = p.Value
                   });
               }

               return true;
           });

            // With nothing pending no request is made.
            if (param_data.Count == 0)
            {
                return;
            }

            await rest_.UploadParameters(token, user.UserId, param_data);

            user.xRunAction("DoUploadParams2", (db) =>
           {
               foreach (Parameter p in params_to_mark_uploaded)
               {
                   p.Uploaded = true;
               }
               db.UpdateAll(params_to_mark_uploaded, true);
               return true;
           });
        }

        /// <summary>
        /// Takes up to 100 events not yet uploaded, oldest LocalCreated first, builds their upload
        /// form, sends them in one request and marks them uploaded. Returns true when nothing was
        /// sent, which ends InnerPass's upload loop.
        /// </summary>
        private async Task<Boolean> DoUploadEvents(DataModel model, String token, UserData user)
        {
            var events = new List<Event>();
            var event_data = new List<RawEventUp>();
            var event_mark_uploaded = new List<Event>();

            user.xRunAction("DoUploadEvents1", (db) =>
           {
               events = db.Query<Event>("select * from Event where Uploaded=? order by LocalCreated LIMIT 100", false);
               foreach (Event e in events)
               {
                   // An event that replaces or relates to another waits until that one is
                   // uploaded; skipped events are neither sent nor marked, so a later call picks
                   // them up again.
                   if (e.ReplacesGuid != null)
                   {
                       var x = model.GetEventByGuid(e.ReplacesGuid, -1L, db);
                       if (x == null || (!x.Uploaded))
                       {
                           Log("Not uploading {0} - replaces event not yet uploaded", e.Guid);
                           continue;
                       }
                   }

                   if (e.RelatedToGuid != null)
                   {
                       var x = model.GetEventByGuid(e.RelatedToGuid, -1L, db);
                       if (x == null || (!x.Uploaded))
                       {
                           Log("Not uploading {0} - related_to event not yet uploaded", e.Guid);
                           continue;
                       }
                   }

                   var numeric = db.Query<NumericData>("select * from NumericData where EventId=?", e.Id);
                   var json = db.Query<JsonData>("select * from JsonData where EventId=?", e.Id);
                   var strings = db.Query<StringData>("select * from StringData where EventId=?", e.Id);
                   var images = db.Query<ImageData>("select * from ImageData where EventId=?", e.Id);

                   // Parallel lists: each value sits at the same index as its upload type name,
                   // and a value whose type has no upload name is left out.
                   var data_types = new List<string>();
                   var data_data = new List<object>();

                   foreach (var d in numeric)
                   {
                       String type_name = model.GetUploadTypeNameForId(d.Type, -1L, db);
                       if (!String.IsNullOrEmpty(type_name))
                       {
                           data_types.Add(type_name);
                           data_data.Add(d.Value);
                       }
                   }

                   foreach (var d in strings)
                   {
                       String type_name = model.GetUploadTypeNameForId(d.Type, -1L, db);
                       if (!String.IsNullOrEmpty(type_name))
                       {
                           data_types.Add(type_name);
                           data_data.Add(d.Value);
                       }
                   }

                   foreach (var d in images)
                   {
                       String type_name = model.GetUploadTypeNameForId(d.Type, -1L, db);
                       if (!String.IsNullOrEmpty(type_name))
                       {
                           var image_data = new Dictionary<string, string>
                         {
                            { "image", d.Base64 },
                            { "mime-type", "image/jpeg" }
                         };

                           data_types.Add(type_name);
                           data_data.Add(image_data);
                       }
                   }

                   foreach (var d in json)
                   {
                       String type_name = model.GetUploadTypeNameForId(d.Type, -1L, db);
                       if (!String.IsNullOrEmpty(type_name))
                       {
                           data_types.Add(type_name);
                           // Stored JSON text is parsed back into an object so it is sent as
                           // structured data rather than as a string.
                           data_data.Add(Newtonsoft.Json.JsonConvert.DeserializeObject(d.Value));
                       }
                   }

                   // An event with no data and no link is marked uploaded without being sent, so
                   // it is not selected again.
                   if ((data_types.Count > 0) || (e.ReplacesGuid != null) || (e.RelatedToGuid != null))
                   {
                       var ed = new RawEventUp
                       {
                           data_types = data_types,
                           data = data_data,
                           owner = e.Owner,
                           start_date = e.StartDate,
                           end_date = e.EndDate,
                           source = e.Source,
                           guid = e.Guid,
                           replaces_guid = e.ReplacesGuid,
                           related_to_guid = e.RelatedToGuid
                       };

                       event_data.Add(ed);
                       event_mark_uploaded.Add(e);
                   }
                   else
                   {
                       Log("Pointless Event {0}", e.Guid);
                       event_mark_uploaded.Add(e);
                   }
               }

               return true;
           });

            // The upload happens before anything is marked; if UploadEvents throws, the pass ends
            // and nothing from this batch is marked.
            if (event_data.Count > 0)
            {
                Log("Uploading {0} events", event_data.Count);
                await rest_.UploadEvents(token, event_data);
                user.InvalidateUploadCountCache();
            }

            if (event_mark_uploaded.Count > 0)
            {
                user.xRunWriteAction("DoUploadEvents2", (db) =>
               {
                   foreach (Event e in event_mark_uploaded)
                   {
                       e.Uploaded = true;
                   }
                   db.UpdateAll(events, false);
                   return true;
               });
            }

            // Example: 100 events sent gives false, so InnerPass calls again for the next batch; a
            // batch where every event was skipped or pointless gives true.
            return event_data.Count <= 0;
        }

        /// <summary>
        /// Registers only a token not yet tied to a login. token_user_ is set only after Register
        /// succeeds, so a failure leaves it to be tried again on the next pass.
        /// </summary>
        private async Task HandleRegistration(String token)
        {
            if (token_ != null && token_user_ == null)
            {
                SetState(SynchroniserState.REGISTERING);
                await token_.Register(rest_, token);
                token_user_ = token;
            }
        }

        /// <summary>
        /// Steps run in a fixed order: pull parameters, refresh tracker images, push parameters,
        /// push events, pull events, then the optional backlog. UploadAllowed is checked before
        /// each step and on each loop turn, so disabling sync or losing wifi stops the pass at the
        /// next boundary rather than during a request.
        /// </summary>
        private async Task InnerPass(DataModel model, String token, UserData user, Boolean allow_download)
        {
            if (!UploadAllowed(model))
            {
                return;
            }

            SetState(SynchroniserState.UPDATING_PARMS);
            await DoUpdateParms(model, token, user);

            if (!UploadAllowed(model))
            {
                return;
            }

            SetState(SynchroniserState.UPDATING_TRACKERS);
            await DoUpdateTrackerImages(model, token, user);

            if (!UploadAllowed(model))
            {
                return;
            }

            SetState(SynchroniserState.UPLOADING_PARMS);
            await DoUploadParams(model, token, user);

            if (!UploadAllowed(model))
            {
                return;
            }

            SetState(SynchroniserState.UPLOADING_EVENTS);

            // Repeats until a call sends nothing, so uploads finish before events are pulled from
            // the server.
            while (! await DoUploadEvents(model, token, user))
            {
                if (!UploadAllowed(model))
                {
                    return;
                }
                SetState(SynchroniserState.UPLOADING_EVENTS);
            }

            SetState(SynchroniserState.UPDATING_EVENTS);

            while (! await DoUpdateEvents(model, token, user))
            {
                if (!UploadAllowed(model))
                {
                    return;
                }
            }

            if (!UploadAllowed(model))
            {
                return;
            }

            // The backlog runs only for a user allowed to download while download_enabled_ is set;
            // the loop stops when DownloadHistoricalData returns true, the flag is cleared, or
            // syncing is no longer allowed.
            if (allow_download && download_enabled_ && UploadAllowed(model))
            {
                SetState(SynchroniserState.DOWNLOADING);
                while (download_enabled_ && UploadAllowed(model) && !await DownloadHistoricalData(model, token, user))
                {
                }
            }
        }

        /// <summary>
        /// Local data changes just wake the sequencer without any flag, so a pass sitting in an
        /// error state still returns early.
        /// </summary>
        public void DataUpdated(ISet<string> names, ISet<string> sources, DateTime min_date, DateTime max_date)
        {
            kick(false, true, false, false, false);
        }

        public void ParamsUpdated(ISet<string> names)
        {
            kick(true, false, false, false, false);
        }

        public void LocalParamsUpdated(ISet<string> names)
        {
            // A null set counts as every local parameter having changed.
            if (names == null || names.Contains("wifi-only-upload"))
            {
                kick(false, false, false, false, false);
            }
        }

        /// <summary>
        /// The only notification that retries errors, so it lets a pass run after NETWORK_ERROR or
        /// NOT_AUTHED.
        /// </summary>
        public void SyncStatusChanged()
        {
            Log("Sync Status Changed");
            kick(false, false, true, false, false);
        }
    }
}
