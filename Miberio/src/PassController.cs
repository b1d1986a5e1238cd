/*
 * Runs one synchronisation pass between the local data model and the REST server for the logged-in
 * primary user and the users they care for. The static Pass entry builds a controller that holds
 * the model, the client, the logger and optional callbacks. InnerPass then walks a fixed order:
 * the caree list, the primary avatar and summary, and then SyncUser for each user, which refreshes
 * carers, parameters and tracker images, uploads pending parameters and events, pulls new events
 * and derived values, and optionally backfills historical events. The enabled callback is read
 * again between almost every step, so a caller can stop a pass midway, and each such stop reports
 * DISABLED. Progress is kept in local parameters, chiefly the "loaded-data" record of per-tracker
 * load and sync dates, so a later pass resumes where this one stopped.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelviTro;

namespace Miberio
{
    /// <summary>
    /// Holds the collaborators for a single pass. The constructor is private, so instances exist
    /// only through Pass, and each pass gets its own fields.
    /// </summary>
    public class PassController
    {
        /// <summary>
        /// Batch sizes per connection type. Both are 500, so GetBatchSize returns 500 on either
        /// connection.
        /// </summary>
        const int BATCH_SIZE_3G = 500;
        const int BATCH_SIZE_WIFI = 500;
        DataModel model_;
        RestClient rest_;
        SelviTro.ILogger logger_;
        /// <summary>
        /// Optional callbacks. A null enabled or download callback counts as permission to continue
        /// (see IsEnabled and IsDownloadEnabled).
        /// </summary>
        Func<bool> enabled_;
        Func<bool> download_enabled_;
        /// <summary>
        /// Optional progress sink. When it is null, SetState does nothing.
        /// </summary>
        Action<SynchroniserState> reporter_;

        /// <summary>
        /// Builds a new controller per call and returns the pass task. The task resolves to OK,
        /// DISABLED, AUTH_ERROR or NET_ERROR, because InnerPass turns exceptions into result codes.
        /// </summary>
        public static Task<SynchroniserPassResult> Pass(SelviTro.ILogger logger, DataModel model, RestClient rest, Action<SynchroniserState> reporter, Func<bool> enabled, Func<bool> download_enabled)
        {
            PassController p = new PassController(logger, model, rest, reporter, enabled, download_enabled);
            return p.InnerPass();
        }

        PassController(SelviTro.ILogger logger, DataModel model, RestClient rest, Action<SynchroniserState> reporter, Func<bool> enabled, Func<bool> download_enabled)
        {
            model_ = model;
            rest_ = rest;
            logger_ = logger;
            reporter_ = reporter;
            enabled_ = enabled;
            download_enabled_ = download_enabled;
        }

        /// <summary>
        /// Forwards a progress state to the reporter only when a reporter was supplied.
        /// </summary>
        void SetState(SynchroniserState s)
        {
            if (reporter_ != null)
                reporter_(s);
        }

        /// <summary>
        /// Calls the callback on every check instead of caching its value, so a callback that
        /// switches to false stops the pass at the next check. A null callback means always
        /// enabled.
        /// </summary>
        bool IsEnabled()
        {
            if (enabled_ != null)
                return enabled_();
            return true;
        }

        /// <summary>
        /// Works the same way as IsEnabled but gates only the historical download in SyncUser. A
        /// null callback allows downloading.
        /// </summary>
        bool IsDownloadEnabled()
        {
            if (download_enabled_ != null)
                return download_enabled_();
            return true;
        }

        /// <summary>
        /// Reads connectivity from the application singleton at each call, so the result can differ
        /// between calls. With both constants at 500, the size is 500 either way.
        /// </summary>
        int GetBatchSize()
        {
            if (CommonApp.CurrentCommonApp.isWifiConnected())
                return BATCH_SIZE_WIFI;
            else
                return BATCH_SIZE_3G;
        }

        /// <summary>
        /// Passes the format string and arguments straight to the injected logger, so fmt follows
        /// that logger's placeholder convention ({0}, {1}).
        /// </summary>
        void Log(string fmt, params object[] args)
        {
            logger_.Log(fmt, args);
        }

        /// <summary>
        /// Drives the whole pass and turns every outcome into a result code. Exceptions thrown by
        /// any awaited step, including those inside SyncUser and its helpers, are caught here, so
        /// they become AUTH_ERROR or NET_ERROR instead of faulting the task.
        /// </summary>
        async Task<SynchroniserPassResult> InnerPass()
        {
            try
            {                
                Log("Running Sync pass");

                // The record fetched with -2 is treated as the primary user below. It is used for
                // the avatar update and passed to the first SyncUser call.
                UserData primary_userdata = model_.GetUserData(-2, true);

                // A logged-out model ends the pass before any network request is made.
                if (!model_.IsLoggedIn())
                {
                    Log("Synchroniser: Not logged in");
                    return SynchroniserPassResult.DISABLED;
                }

                if (!IsEnabled())
                    return SynchroniserPassResult.DISABLED;

                // The token is read once and handed to every later step.
                // DoUpdatePrimaryAvatarAndSummary instead reads model_.PrimaryToken directly.
                string token = model_.PrimaryToken;

                if (!IsEnabled())
                    return SynchroniserPassResult.DISABLED;

                // synchronise the CareeRecord records from the server
                await DoUpdateCarees(token);

                if (!IsEnabled())
                    return SynchroniserPassResult.DISABLED;

                // detect change in avatar for the main user
                // and sync the rest of the data
                await DoUpdatePrimaryAvatarAndSummary(primary_userdata);

                if (!IsEnabled())
                    return SynchroniserPassResult.DISABLED;

                // When a default user is set (any value other than -1), the primary user is synced
                // without historical download. After that, only the caree whose id matches is
                // synced, with download allowed. If no caree has that id, only the primary user is
                // synced.
                if (model_.GetDefaultUser() != -1)
                {
                    // Sync Default user
                    if (!await SyncUser(token, primary_userdata, false))
                        return SynchroniserPassResult.DISABLED;

                    if (!IsEnabled())
                        return SynchroniserPassResult.DISABLED;

                    // Sync only the default user
                    foreach (UserData u in model_.GetCareeData())
                    {
                        // The loop stops at the first matching caree, so duplicate ids in the
                        // caree data would not be synced twice.
                        if (u.UserId == model_.GetDefaultUser())
                        {
                            if (!await SyncUser(token, u, true))
                                return SynchroniserPassResult.DISABLED;
                            else
                                break;
                        }
                    }
                }
                else
                {

                    // Sync the data for the primary and the careers
                    if (!await SyncUser(token, primary_userdata, true))
                        return SynchroniserPassResult.DISABLED;

                    if (!IsEnabled())
                        return SynchroniserPassResult.DISABLED;

                    // detect change in avatar for loaded users
                    // and sync the rest of the data
                    foreach (UserData u in model_.GetCareeData())
                    {
                        // Every caree is synced in list order with download allowed. Any false
                        // result, whether from a disable or a step that cannot continue, ends the
                        // whole pass as DISABLED.
                        if (!await SyncUser(token, u, true))
                            return SynchroniserPassResult.DISABLED;
                        if (!IsEnabled())
                            return SynchroniserPassResult.DISABLED;
                    }
                }

                Log("Finished Sync Pass");
                return SynchroniserPassResult.OK;
            }
            catch (NetworkAuthException ne)
            {
                // Authentication failures are reported separately, so the caller receives
                // AUTH_ERROR rather than the general NET_ERROR.
                Log("Network Authentication Error: {0}", ne);
                return SynchroniserPassResult.AUTH_ERROR;
            }
            catch (Exception ne)
            {
                // Any other exception is reported as NET_ERROR, including failures that are not
                // network-related, such as database or parsing errors.
                Log("Generic Network Error:d {0}", ne);
                return SynchroniserPassResult.NET_ERROR;
            }
        }

        /// <summary>
        /// Runs the per-user steps in a fixed order and returns false as soon as the pass is
        /// disabled or a step says it cannot continue. True means every step, including the
        /// optional download, has finished. Pending parameters and events are uploaded before new
        /// server events and derived values are pulled.
        /// </summary>
        private async Task<bool> SyncUser(string token, UserData user, bool allow_download)
        {
            if (!IsEnabled())
                return false;

            // Refreshing carers reports no progress state of its own.
            await DoUpdateCarers(token, user);

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPDATING_PARMS);
            await DoUpdateParms(token, user);

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPDATING_TRACKERS);
            await DoUpdateTrackerImages(token, user);

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPLOADING_PARMS);
            await DoUploadParams(token, user);

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPLOADING_EVENTS);
            // DoUploadEvents returns false whenever it sent something, and it handles at most 100
            // events per call. The loop therefore repeats until a call finds nothing left to send.
            // Apart from that, the enabled check is the only way out.
            while (!await DoUploadEvents(token, user))
                if (!IsEnabled())
                    return false;

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPDATING_EVENTS);
            // DoUpdateEvents returns false while the event window is not yet complete. Each call
            // fetches one more page and advances the stored sync dates, so repeating it drains the
            // backlog of changes.
            while (!await DoUpdateEvents(token, user))
                if (!IsEnabled())
                    return false;

            if (!IsEnabled())
                return false;

            SetState(SynchroniserState.UPDATING_DERIVED);
            // DoUpdateDerived returns false only when the pass was disabled during it.
            if (!await DoUpdateDerived(token, user))
                return false;

            if (!IsEnabled())
                return false;

            // The historical download runs only when the caller allows it and the download
            // callback agrees. Both callbacks are checked again right after DOWNLOADING is
            // reported and again between calls.
            if (allow_download)
            {
                if (IsDownloadEnabled())
                {
                    SetState(SynchroniserState.DOWNLOADING);
                    if (!IsDownloadEnabled() || !IsEnabled())
                        return false;

                    // DownloadHistoricalData returns true once there is nothing more to do for
                    // now: prerequisites are missing, no tracker has a start point, or the backlog
                    // is complete. Each false result means one more window of older events should
                    // be fetched.
                    while (!await DownloadHistoricalData(token, user))
                    {
                        if (!IsEnabled() || !IsDownloadEnabled())
                            return false;
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// Backfills older events for the trackers whose load date is newest, one window per call.
        /// A tracker's load_date is the oldest point loaded so far, and it moves backwards as
        /// batches arrive. The window runs from the newest load date down to the next-lower load
        /// date among the other trackers, so trackers gradually align and are later fetched
        /// together.
        /// </summary>
        private async Task<bool> DownloadHistoricalData(string token, UserData user)
        {
            DateTime? next_latest_load;

            // The load-status record is stored under "loaded-data" with -1 rather than the user's
            // id. DoUpdateEvents and DoUpdateEventSet use the same key.
            LoadedDataRecord loaded_data = model_.GetObjectLocalParameter<LoadedDataRecord>("loaded-data", -1, null);

            // Backfill waits until both the base load and the tracker load have been flagged on
            // the record.
            if (!loaded_data.BaseLoaded || !loaded_data.TrackersLoaded)
            {
                Log("Cant download historical data yet");
                return true;
            }

            if (loaded_data.BacklogLoaded)
            {
                Log("All historical data loaded");
                return true;                
            }

            // identify for each tracker the latest
            // load date, ie the latest transition point for
            // data for a tracker

            DateTime latest_load = DateTime.MinValue;
            // These two collections feed only the log lines: the tied newest trackers, and those
            // left out of this window.
            List<string> trackers_to_load_list = new List<string>();

            HashSet<string> untouched_trackers = new HashSet<string>();

            // Finds the maximum load_date and every tracker tied at it. For example, A 10:00, B
            // 09:30, C 06:00 and D 06:00 give latest_load 10:00 with list [A].
            foreach (KeyValuePair<string,LoadedDataItem> p in loaded_data.TrackerStatus)
            {
                untouched_trackers.Add(p.Key);

                if (p.Value.load_date > latest_load)
                {
                    trackers_to_load_list.Clear();
                    latest_load = p.Value.load_date;
                }
                if (p.Value.load_date == latest_load)
                    trackers_to_load_list.Add(p.Key);
            }

            // if there is no load date set for any trackers,
            // skip
            if (latest_load == DateTime.MinValue)
            {
                // Every tracker still has the minimum date, which also covers an empty
                // TrackerStatus, so there is no start point to backfill from.
                Log("no trackers to fetch");
                return true;
            }
            
            // Stays null when every tracker falls inside the slop window. In that case the backlog
            // request has no lower stop date.
            next_latest_load = null;

            List<string> next_trackers_to_load_list = new List<string>();
            HashSet<string> trackers_to_load = new HashSet<string>();

            // consider a slop window of two hours to account for differing
            // time synch between mobile and server
            DateTime ok_load = latest_load.AddHours(-2);

            Log("Latest load date is {0} ({1})", latest_load, string.Join(" ", trackers_to_load_list));

            // identify all the trackers which have their load date after the slop window
            // OR have their load date equal to the latest load date.
            foreach (KeyValuePair<string, LoadedDataItem> p in loaded_data.TrackerStatus)
            {
                // Continuing the example: ok_load is 08:00, so A and B are loaded together. C and
                // D fall below it, so next_latest_load becomes 06:00 with next list [C, D]. A and
                // B are then fetched back toward 06:00.
                if (p.Value.load_date > ok_load)
                {
                    trackers_to_load.Add(p.Key);
                    untouched_trackers.Remove(p.Key);
                }
                else
                {
                    // Tracks the highest load date below the slop window and the trackers tied at
                    // it. That date becomes the lower bound of this window.
                    if ((!next_latest_load.HasValue || p.Value.load_date > next_latest_load.Value))
                    {
                        next_latest_load = p.Value.load_date;
                        next_trackers_to_load_list.Clear();
                    }
                    if (p.Value.load_date == next_latest_load)
                        next_trackers_to_load_list.Add(p.Key);
                }         
            }

            Log("Next latest load date is {0} ({1})", next_latest_load, string.Join(" ", next_trackers_to_load_list));

            foreach (string t in trackers_to_load)
            {
                Log("Loading {0} back to {1} (load date {2})", t, next_latest_load, loaded_data.TrackerStatus[t].load_date);
            }

            foreach (string t in untouched_trackers)
            {
                Log("Not Loading {0} (load date {1})", t, loaded_data.TrackerStatus[t].load_date);
            }

            // One buffer of batch_size entries is reused for every callback. It is prepared by
            // RawDerivedEx.Fill and handed back through RawDerivedEx.Recycle after each batch has
            // been written.
            int batch_size = GetBatchSize();
            RawEvent[] batch = new RawEvent[batch_size];

            RawDerivedEx.Fill(batch);
          

            // ok, ready to load, so retrieve the data for all relevant trackers.
            // the loader will stop loading once the load dates of these trackers
            // reach the next_latest_load date.
            // Each batch is handed to the callback and processed as it is fetched
            // rather than being fetched in one go and then processed.

            var changed_trackers = new HashSet<string>();
            // Changed trackers and sources are gathered across all batches so that one
            // SendDataUpdated covers the whole window.
            var changed_sources = new HashSet<string>();

            int total_not_skipped = 0;
            int total_downloaded = 0;
            // Starts at the maximum date and is lowered to the oldest inserted start date. It
            // becomes the lower end of the range announced at the end.
            DateTime earliest_load = DateTime.MaxValue;

            // The callback receives how many buffer entries were filled for this batch. Only
            // indexes below batch_count are read, so stale entries beyond it are ignored.
            await rest_.GetBacklog(token, user.UserId, trackers_to_load, latest_load, batch, (batch_count) =>
            {
               
                    // Each batch is inserted and its load dates are persisted inside one write
                    // action, using the db handle passed to InsertEvent and
                    // SetObjectLocalParameter.
                    user.xRunWriteAction("DoDownload", (db) =>
                {
                   

                    int not_skipped = 0;
                    int skipped = 0;
                    // Despite the name, this ends up as the oldest non-skipped start date in the
                    // batch, because it starts at the maximum date and only decreases.
                    DateTime latest_backlog_load = DateTime.MaxValue;

                    // insert this entire batch of event records in a single transaction.
                    for (int i = 0; i < batch_count; i++)
                    {
                        RawEvent e = batch[i];
                        // ignore batch items which have reached the next_latest_load date
                        // since they already exist in the database.
                        if (next_latest_load != null && e.start_date < next_latest_load)
                        {
                            // Events older than the stop date belong to the range already loaded
                            // for the lower trackers, so they are counted but not inserted.
                            skipped++;
                        }
                        else
                        {
                            // For example, non-skipped start dates 09:50, 09:10 and 08:40 leave
                            // latest_backlog_load at 08:40.
                            if (e.start_date < latest_backlog_load)
                                latest_backlog_load = e.start_date;
                            if (e.start_date < earliest_load)
                                earliest_load = e.start_date;
                            model_.InsertEvent(e, true, changed_trackers, changed_sources, db);
                            not_skipped++;
                        }
                    }

                    Log("Batch {0} inserted {1} skipped {2}", batch_count, not_skipped, skipped);

                    // if things were not all already loaded...
                    if (not_skipped > 0)
                    {
                        // update the load dates of the tracker we just loaded
                        foreach (string t in trackers_to_load)
                        {
                            // Every selected tracker moves to the oldest date in this batch. The
                            // record is saved in the same transaction, so a pass that stops after
                            // this batch resumes from 08:40 rather than 10:00.
                            loaded_data.TrackerStatus[t].load_date = latest_backlog_load;
                            
                        }

                        Log("After batch Load Date now {0} for {1}", latest_backlog_load, string.Join(" ", trackers_to_load));

                        // persist the updated load dates
                        model_.SetObjectLocalParameter<LoadedDataRecord>("loaded-data", loaded_data, -1, db);
                        // Listeners are told after each batch that contained new data, so the load
                        // status is visible while the download continues.
                        model_.SendLocalParametersUpdated(new HashSet<string>() { "loaded-data" });
                    }

                    total_not_skipped += not_skipped;
                    // Counts every received entry, including skipped ones. This total is what the
                    // partial-batch test below compares with.
                    total_downloaded += batch_count;

                    return true;
                });

                // Returns the entries to RawDerivedEx only after the write action has consumed
                // them, so the buffer is free before GetBacklog fills it again.
                RawDerivedEx.Recycle(batch, batch_count);
               
            }, batch_size, next_latest_load);


            Log("processed backlog: inserted {0}/{1} events, load time now {2} next latest load {3}", total_not_skipped, total_downloaded, earliest_load, next_latest_load);

            // if loading completed because it reached a transition date...
            if (next_latest_load != null)
            {
                // if there was a batch which was not complete
                if (total_downloaded < batch_size)
                {
                    // ensure all the tracnsitioned up to and including the next
                    // date are marked as having been fully fetched.
                    foreach (string t in trackers_to_load)
                    {
                        // When fewer entries than one batch size arrived in total (for example 120
                        // of 500), the selected trackers are moved straight to next_latest_load.
                        // They then tie with the lower trackers, and the next call fetches them
                        // all together.
                        loaded_data.TrackerStatus[t].load_date = next_latest_load.Value;
                    }

                    Log("After download with partial batch Load Date now {0} for {1}", next_latest_load.Value, string.Join(" ", trackers_to_load));
                }
            }
            else
            {
                // Without a stop date, a call that inserted nothing marks the backlog complete. A
                // call that inserted something leaves the flag false, so SyncUser asks for another
                // window.
                if (total_not_skipped == 0)
                    loaded_data.BacklogLoaded = true;
            }

            // persist load status
            model_.SetObjectLocalParameter<LoadedDataRecord>("loaded-data", loaded_data, -1);
            // The record is saved again in its own transaction to keep the changes made after the
            // last batch: the partial-batch adjustment or the BacklogLoaded flag.
            model_.SendLocalParametersUpdated(new HashSet<string>() { "loaded-data" });

            // Data listeners are told only when something was inserted, with the range from the
            // oldest inserted start date up to latest_load.
            if (total_not_skipped > 0)
                model_.SendDataUpdated(changed_trackers, changed_sources, earliest_load, latest_load);

            // Returning the flag keeps SyncUser looping until the backlog is marked complete.
            return loaded_data.BacklogLoaded;

        }

        /// <summary>
        /// Collects out-of-date tracker images in a read action, fetches each one outside any
        /// database action, then writes each back separately. An image whose fetch returns null
        /// keeps its out-of-date flag and is tried again on a later pass.
        /// </summary>
        private async Task DoUpdateTrackerImages(string token, UserData user)
        {
            List<TrackerImage> images_to_fetch = new List<TrackerImage>();

            user.xRunAction("Update Tracker Images 1", (db) =>
            {
                var itf = db.Query<TrackerImage>("select * from TrackerImage where OutOfDate=?", true);
                if (itf != null)
                {
                    foreach (TrackerImage i in itf)
                        images_to_fetch.Add(i);
                }
                return true;
            });


            bool changed = false;
            foreach (TrackerImage i in images_to_fetch)
            {
                Log("Fetching {0}", i.Url);
                // Images are requested at 100 by 100 with the caller's token.
                byte[] i1 = await rest_.GetImage(i.Url, 100, 100, token );

                if (i1 != null)
                {
                    // Only a byte difference counts as a change for the notification. The
                    // out-of-date flag is cleared either way once an image was returned.
                    if (!DataModel.CompareArrays(i1, i.Image))
                    {
                        i.Image = i1;
                        changed = true;
                    }
                    i.OutOfDate = false;
                    user.xRunWriteAction("Update Tracker Images 2", (db) =>
                    {
                        db.Update(i);
                        return true;
                    });
                }
            }
            // One images-changed event is sent for the whole set, and only when at least one
            // image's bytes differed.
            if (changed)
                model_.SendTrackerImagesChangedEvent();
            else
                Log("Images Unchanged");

        }

        /// <summary>
        /// Compares the server's avatar URL for the primary user with the one stored on its login,
        /// and refreshes the image and stored URL when they differ. Code after an await with
        /// ConfigureAwait(false) may resume on a thread-pool thread rather than the caller's
        /// context.
        /// </summary>
        private async Task DoUpdatePrimaryAvatarAndSummary(UserData user)
        {
            // Update the *primary* users's avatar.
            Login ul = user.Login;

            // A primary user without a login record has no avatar to compare, so nothing is
            // fetched.
            if (ul == null)
                return;
           
            // fetch new avatar url
            await rest_.GetUser(model_.PrimaryToken, user.UserId).ConfigureAwait(false);

            bool avatar_updated = false;
            bool login_updated = false;

            // load new image for primary user
            string new_avatar_url = await rest_.FetchAvatarUrl(model_.PrimaryToken, ul.UserId).ConfigureAwait(false);

            // Decision table: new empty and old empty means unchanged; new empty and old set means
            // the avatar is cleared; new set and equal to old means unchanged; any other case
            // means updated with a new image.
            if (string.IsNullOrEmpty(new_avatar_url))
            {
                if (string.IsNullOrEmpty(ul.AvatarUrl))
                {
                    Log("Avatar not changed");
                }
                else
                {
                    Log("Avatar updated");
                    avatar_updated = true;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(ul.AvatarUrl) )
                {
                    if (ul.AvatarUrl.Equals(new_avatar_url))
                    {
                        Log("Avatar not changed");
                    }
                    else
                    {
                        Log("Avatar updated");
                        avatar_updated = true;
                    }
                }
                else
                {
                    Log("Avatar updated");
                    avatar_updated = true;
                }
            }

            if (avatar_updated)
            {
                if (!string.IsNullOrEmpty(new_avatar_url))
                {
                    // The primary avatar is fetched at 128 by 128, larger than the 100 by 100 used
                    // for carers, carees and tracker images.
                    byte[] image = await rest_.GetImage(new_avatar_url, 128, 128, model_.PrimaryToken);
                    ul.AvatarData = image;
                    ul.AvatarUrl = new_avatar_url;
                    login_updated = true;
                }
                else
                {
                    // A server URL that is now empty clears both the stored image and the stored
                    // URL.
                    ul.AvatarData = null;
                    ul.AvatarUrl = null;
                    login_updated = true;
                }
            }

            if (login_updated)
            {
                // The login is written only after the image fetch has finished, so the stored URL
                // and data are saved together.
                user.xRunWriteAction("DoUpdate", (db) =>
                {
                    db.Update(ul);
                    return true;
                });
            }

            // The avatar notification is sent after the login row has been written.
            if (avatar_updated)
            {
                // Signal that the avatar data has changed.
                model_.SendAvatarUpdated();

            }
        }

        /// <summary>
        /// Fetches the user record and applies its parameters, alert status and rag status in one
        /// write action. It then compares the serialized data summary with the copy on the login,
        /// saves the login if the summary differs, and sends notifications only after all writes.
        /// </summary>
        private async Task DoUpdateParms(string token, UserData user)
        {
            Login ul = user.Login;
            if (ul == null)
                return;

            RawUser new_user = await rest_.GetUser(token, user.UserId).ConfigureAwait(false);
            // GetParameters may return null. That case is handled inside the write action by
            // skipping the parameter loop.
            var new_parameters = new_user.GetParameters();

            HashSet<string> change_list = new HashSet<string>();

            HashSet<string> changed_summary_keys = new HashSet<string>();

            bool alerts_updated = false;
            bool rags_updated = false;
            user.xRunWriteAction("DoUpdate", (db) =>
            {
                change_list.Clear();

                // update new parameters
                if (new_parameters != null)
                {
                    foreach (RawParameter p in new_parameters)
                    {
                        // SetParameter reports whether the stored value changed, so change_list
                        // holds only the ids whose values actually differ.
                        if (model_.SetParameter(p.id, p.value, true, -1, db))
                            change_list.Add(p.id);
                    }
                }


                // update user alerts
                alerts_updated = model_.SetAlertStatus(new_user.alert_status, -1, db);

                // The alert and rag results are kept separately, and either one triggers the
                // single SendAlertsUpdated below.
                rags_updated = model_.SetRagStatus(new_user.rag_status, -1, db);

                return true;
            });

            // get the summary as a json serialized string
            string json = JsonConvert.SerializeObject(new_user.data_summary);
            // if it has changed
            if (json != ul.JsonDataSummary)
            {
                // compare the individual entries at the top level of the json to see which ones have changed
                // and flag these as updated
                foreach (KeyValuePair<string, object> kvp in new_user.data_summary)
                {
                    bool changed = false;

                    // Both positions are the first occurrence of the key text anywhere in the
                    // serialized string, not necessarily the property name itself.
                    var pos1 = ul.JsonDataSummary.IndexOf(kvp.Key);

                    var pos2 = json.IndexOf(kvp.Key);

                    // if it isn't found in either string then indicate changed
                    if (pos1 == -1 || pos2 == -1)
                    {
                        // A key whose text is absent from either string counts as changed.
                        changed = true;
                    }
                    else
                    {
                        // perform a quick comparison of the serialized values - this
                        // will catch any values whic differ in type or length, and will
                        // also catch identical images
                        string v = kvp.Value == null ? "" : kvp.Value.ToString();
                        if (v == null)
                        {
                            changed = true;
                        }
                        else
                        {
                            try
                            {
                                if (ul.JsonDataSummary.Substring(pos1, v.Length) != json.Substring(pos2, v.Length))
                                {
                                    changed = true;
                                }
                            }
                            catch (ArgumentOutOfRangeException) // just in case the string is too short
                            {
                                // A substring that would run past the end of either string is
                                // treated as changed.
                                changed = true;
                            }
                        }

                        // if we indicated that the value has changed
                        if (changed)
                        {
                            // add it to the list of items to report
                            changed_summary_keys.Add(kvp.Key);
                        }
                    }

                }

                // update the database
                ul.JsonDataSummary = json;

                // The login is written only when the serialized summary differs, and it is written
                // after the parameter transaction has committed.
                user.xRunWriteAction("DoUpdate", (db) =>
                {
                    db.Update(ul);
                    return true;
                });
            }

            // Required to send parameters updated after the login has been updated
            if (change_list.Count > 0)
                model_.SendParametersUpdated(change_list);

            // Alert listeners get one notification when either the alert status or the rag status
            // changed.
            if ( alerts_updated || rags_updated )
            {
                model_.SendAlertsUpdated();
            }

            // send details of the summary items which have changed so they
            // can be fetched if required
            if (changed_summary_keys.Count > 0)
                MessageCenterUtils.Send("SummaryChanged", changed_summary_keys);


        }

        /// <summary>
        /// Updates each derived type in a fixed order: "adherence" first, then "adherence_10day".
        /// It returns false only when the pass was disabled, before or during a type.
        /// </summary>
        private async Task<bool> DoUpdateDerived(string token, UserData user)
        {

            List<string> types = new List<string>() { "adherence", "adherence_10day" };

            foreach (string type in types)
            {
                if (!IsEnabled())
                    return false;

                if (!await DoUpdateSingleDerived(token, user, type))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Keeps one derived type in step with the server in two phases. The forward phase pulls
        /// changes since sync_time in pages of 250, advancing sync_time to the newest modified
        /// date. The backward phase loads archived values from load_time down to load_target,
        /// moving load_time to the oldest start date seen. Both times are stored per user under
        /// names suffixed with the type, so each type resumes separately.
        /// </summary>
        private async Task<bool> DoUpdateSingleDerived(string token, UserData user, string type)
        {
            int batch = 250;

            string sync_time_name = "derived-sync-time-" + type;
            string load_time_name = "derived-load-time-" + type;

            // Backfill stops once load_time reaches this target. After that, later passes skip the
            // archive phase entirely.
            DateTime load_target = new DateTime(2000, 1, 1, 0, 0, 0);

            // The code relies upon the server time increasing between calls

            DateTime sync_time = model_.GetDateLocalParameter(sync_time_name, DateTime.MinValue, user.UserId);
            // The maximum date means no archive page has been fetched yet. The first archive
            // request is then sent with no start date.
            DateTime load_time = model_.GetDateLocalParameter(load_time_name, DateTime.MaxValue, user.UserId);

            HashSet<string> type_list = new HashSet<string>() { type };

            // fetch changed events
            Tuple<int, DateTime> new_events;

            // The forward phase runs only once an initial sync time exists. On the first pass that
            // time is set from the first archive response instead.
            if (sync_time != DateTime.MinValue)
            {
                do
                {
                    if (!IsEnabled())
                        return false;

                    // Datetimes obtained from the server are unspecified
                    // mark the sync time as UTC so it sends the proper timezone
                    sync_time = sync_time.ToUniversalTime();

                    // Each request asks for at most batch entries changed after sync_time.
                    var updates = await rest_.GetDerivedUpdates(token, user.UserId, type_list, sync_time, batch);

                    // The write action returns how many entries were inserted and the newest
                    // modified date among them.
                    new_events = user.xRunWriteAction("DoUpdate", (db) =>
                    {
                        int inserted = 0;
                        DateTime newest_modified = DateTime.MinValue;
                        foreach (RawDerived e in updates.Item2)
                        {
                            if (e.modified > newest_modified)
                                newest_modified = e.modified;
                            model_.InsertDerived(e, db);
                            inserted++;
                        }
                        return Tuple.Create(inserted, newest_modified);
                    });

                    // if some events were downloaded and updated
                    if (new_events.Item1 > 0)
                    {
                        // The sync time only moves forward. A full page of 250 repeats the loop,
                        // and a shorter page ends it.
                        if (new_events.Item2 > sync_time)
                        {
                            sync_time = new_events.Item2;
                            model_.SetDateLocalParameter(sync_time_name, sync_time, user.UserId);
                        }
                    }

                    // while there are still more events to fetch,
                    // repeat
                } while (new_events.Item1 >= batch);
            }

            // load archived data

            while (load_time > load_target)
            {

                Tuple<DateTime, IEnumerable<RawDerived>> updates;

                // The maximum date is the "not started" marker, so null is sent to request the
                // newest archive page.
                if (load_time != DateTime.MaxValue)
                    updates = await rest_.GetDerivedBacklog(token, user.UserId, type_list, load_time, batch);
                else
                    updates = await rest_.GetDerivedBacklog(token, user.UserId, type_list, null, batch);

                new_events = user.xRunWriteAction("DoUpdate", (db) =>
                {
                    int inserted = 0;
                    DateTime oldest_date = DateTime.MaxValue;
                    foreach (RawDerived e in updates.Item2)
                    {
                        if (e.start_date < oldest_date)
                            oldest_date = e.start_date;
                        model_.InsertDerived(e, db);
                        inserted++;
                    }
                    return Tuple.Create(inserted, oldest_date);
                });

                // On the very first load, the server time returned with the archive page becomes
                // the sync time. Later passes then fetch forward changes from that moment.
                if (sync_time == DateTime.MinValue)
                {
                    sync_time = updates.Item1;
                    model_.SetDateLocalParameter(sync_time_name, sync_time, user.UserId);
                }

                // A page shorter than the batch means the archive is exhausted. For example, 80
                // results set load_time to the target and persist it, so the outer loop never runs
                // again for this type.
                if (new_events.Item1 < batch)
                {
                    load_time = load_target;
                    model_.SetDateLocalParameter(load_time_name, load_time, user.UserId);
                    break;
                }
                else
                {
                    // On a full page, load_time moves to the oldest start date in that page, and
                    // the next request asks for data before it. It is persisted only once it is a
                    // real date.
                    if (new_events.Item1 > 0)
                    {
                        if (new_events.Item2 < load_time)
                            load_time = new_events.Item2;
                    }

                    if ( load_time != DateTime.MaxValue)
                        model_.SetDateLocalParameter(load_time_name, load_time, user.UserId);
                }
            }
        
         return true;
        }


        /// <summary>
        /// Pulls new and changed events for the user's trackers and returns whether the final,
        /// open-ended window completed. It registers custom trackers, seeds newly seen ones with a
        /// few recent events, brings lagging trackers up to a shared sync date one at a time, and
        /// then fetches all trackers together from that date.
        /// </summary>
        private async Task<bool> DoUpdateEvents(string token, UserData user)
        {
            LoadedDataRecord loaded_data_record;

            // The download set starts as all built-in tracker types. Known custom trackers are
            // added during the write action.
            HashSet<string> download_types = new HashSet<string>(TrackerName.AllTypes);

            // identify any custom types which is not yet identified in our download types
            var custom_trackers = await rest_.GetCustomTrackers(token, user.UserId).ConfigureAwait(false);

            // Maps each new custom tracker key to whether its numeric kind is "Counted".
            Dictionary<string, bool> new_custom_trackers = new Dictionary<string, bool>();

            // at this point we need to acquire the loaded data record to determine the sync
            // date.

            loaded_data_record = model_.GetObjectLocalParameter<LoadedDataRecord>("loaded-data", -1, null);

            // Custom tracker settings are written first, in one write action, before any event
            // request.
            user.xRunWriteAction("DoUpdateEvents", (db) =>
            {
                if (custom_trackers != null)
                {
                    foreach (RawCustomTracker c in custom_trackers)
                    {
                        // update the custom tracker parameters
                        model_.UpdateRawCustomTracker(c, db);

                        // test if it is a type already being synced
                        string typename = string.Format("${0}", c.id);

                        // Custom tracker keys are "$" followed by the id. Keys missing from
                        // TrackerStatus are new and are queued for seeding below. Known keys join
                        // download_types. New ones are not added to download_types during this
                        // call.
                        if (!loaded_data_record.TrackerStatus.ContainsKey(typename))
                        {
                            new_custom_trackers[typename] = c.numeric.Equals("Counted");
                        }
                        else
                        {
                            // Add it to the download list
                            download_types.Add(typename);
                        }
                    }
                }
            });

            // establish a 'default' sync date as the sync date of the most
            // synced tracker

            DateTime default_sync_date = DateTime.MinValue;

            // The default sync date is the most recent sync_date among all trackers.
            foreach (var p in loaded_data_record.TrackerStatus)
            {
                if (p.Value.sync_date > default_sync_date)
                    default_sync_date = p.Value.sync_date;
            }

            // and make sure all trackers are synced back to at least this point.
            // because we overlap dates we give some latitude for trackers which
            // were synced only a few minutes ago.
            DateTime new_default_sync_date = default_sync_date;
            // Example: A 12:00, B 11:57, C 09:00. The default is 12:00. B lies within five minutes
            // below it, so new_default_sync_date becomes 11:57. C is too far behind to lower it.
            foreach (var p in loaded_data_record.TrackerStatus)
            {
                if (p.Value.sync_date < default_sync_date 
                    && p.Value.sync_date >= default_sync_date.AddMinutes(-5) 
                    && p.Value.sync_date < new_default_sync_date)
                    new_default_sync_date = p.Value.sync_date;
            }

            // fetch the most recent counted event of any new custom tracker
            // to enable initialisation of the widget
            if (new_custom_trackers.Count > 0)
            {
                foreach (var p in new_custom_trackers)
                {
                    if (p.Value)
                    {
                        // this is a counted tracker
                        Log("User {0} Sync new counted custom tracker {1}", user.UserId, p.Key);

                        // A counted tracker is seeded with its single most recent event. A
                        // non-counted tracker gets two.
                        var x = await rest_.GetRecentCounted(token, user.UserId, new List<string>() { p.Key }, 1);

                        // set the sync time for this tracker to the load time
                        var li = new LoadedDataItem() { load_date = x.Item1, sync_date = x.Item1 };

                        // load the data
                        user.xRunWriteAction("Load Data", (db) =>
                        {
                            foreach (var e in x.Item2)
                            {
                                model_.InsertEvent(e, true, null, null, db);
                                if (e.start_date < li.load_date)
                                    li.load_date = e.start_date;
                            }

                        });

                        // The returned server time becomes both the sync date and the initial load
                        // date. The load date is then lowered to the oldest seeded event, giving
                        // the backfill its start point.
                        loaded_data_record.TrackerStatus[p.Key] = li;
                    }
                    else
                    {
                        Log("User {0} Sync new non counted custom tracker {1}", user.UserId, p.Key);

                        var x = await rest_.GetRecentNonCounted(token, user.UserId, new List<string>() { p.Key }, 2);

                        var li = new LoadedDataItem() { load_date = x.Item1, sync_date = x.Item1 };

                        // load the data
                        user.xRunWriteAction("Load Data", (db) =>
                        {
                            foreach (var e in x.Item2)
                            {
                                model_.InsertEvent(e, true, null, null, db);
                                if (e.start_date < li.load_date)
                                    li.load_date = e.start_date;
                            }

                        });

                        loaded_data_record.TrackerStatus[p.Key] = li;
                    }
                }

                // make sure the loaded data is persisted to the local list
                loaded_data_record.BacklogLoaded = false;
                // Clearing BacklogLoaded reopens historical backfill, so DownloadHistoricalData
                // can extend the new trackers backwards. The record is then saved.
                model_.SetObjectLocalParameter<LoadedDataRecord>("loaded-data", loaded_data_record, -1);
            }


            // sync trackers which are not at the 'default sync date'
            foreach (var p in loaded_data_record.TrackerStatus)
            {
                // In the example, only C (09:00) is synced alone from 09:00 up to 11:57. The loop
                // re-reads p.Value.sync_date, which DoUpdateEventSet advances after each page.
                if (p.Value.sync_date < new_default_sync_date)
                {
                    while (!await DoUpdateEventSet(token, user, loaded_data_record, new HashSet<string>() { p.Key }, p.Value.sync_date, new_default_sync_date))
                    {
                        if (!IsEnabled())
                            return false;
                    }
                }
            }

            // This loop only logs types that have no status entry. Such types are still fetched
            // below but receive no sync date.
            foreach (string typename in download_types)
            {
                if ( !loaded_data_record.TrackerStatus.ContainsKey(typename))
                {
                    // this tracker was not available when the last load status record
                    // was write, so log it
                    Log("User {0} new tracker {1}", user.UserId, typename);
                }
            }

            // sync all trackers at once from the default sync date
            Log("User {0} Sync all From {1:O}", user.UserId, new_default_sync_date);
            // All types are fetched from the shared date with no upper bound. A false result makes
            // SyncUser call DoUpdateEvents again, which recomputes the dates from the updated
            // record.
            return await DoUpdateEventSet(token, user, loaded_data_record, download_types, new_default_sync_date, null );
               
        }

        /// <summary>
        /// Fetches one page of events modified after old_sync_time, bounded by new_sync_time when
        /// one is given. It inserts those inside the window, sets sync_date on every requested
        /// tracker that has a status entry, and saves the record in the same transaction. It
        /// returns true when the window is complete and false when the page was full and more
        /// remain.
        /// </summary>
        async Task<bool> DoUpdateEventSet(string token, UserData user, LoadedDataRecord loaded_data_record, HashSet<string> download_types, DateTime old_sync_time, DateTime? new_sync_time)
        {
            int batch_size = GetBatchSize();

            var changed_trackers = new HashSet<string>();
            var changed_sources = new HashSet<string>();

            // The minimum date marks "no event yet". The first inserted event sets both bounds,
            // and later events widen them.
            DateTime min_event_date = DateTime.MinValue;
            DateTime max_event_date = DateTime.MinValue;

            // identify all changes in the sync time window defined by the old sync time
            // and the new sync time. This will return all relevant tracker changes
            // irrespective of their individual sync times. The response includes
            // the server time of the query, which establishes the next sync time for any
            // tracker affected.
            var new_events = await rest_.GetUpdates(token, user.UserId, download_types, old_sync_time, new_sync_time, batch_size);

            // The write action's return value becomes this method's result, so completeness is
            // decided inside the transaction.
            var success = user.xRunWriteAction("DoUpdate", (db) =>
            {
                changed_trackers.Clear();
                min_event_date = DateTime.MinValue;
                max_event_date = DateTime.MinValue;

                int updated = 0;

                // record the last event modified time
                RawEvent last_event = null;

                // update received events
                foreach (RawEvent e in new_events.Item2)
                {
                    // note that the .Net core json unmarshaller returns datetimes in local timezone
                    // for modified they are in UTC, so we first convert to ensure they are compared
                    // in like terms.
                    DateTime modified = e.modified.ToUniversalTime();

                    // Counts every received event, including those rejected by the window checks
                    // below, so the comparison with batch_size detects a full page.
                    updated++;

                    // Arguably we shouldn't need to qualify insert on the sync times since
                    // we cannot receive events outside the queries sync window.
                    if (modified <= old_sync_time)
                        continue;

                    // using an empty sync time causes all events to be fetched, however
                    // we shouldn't fetch beyond the new sync time if we have specified one.
                    if (new_sync_time != null && modified > new_sync_time)
                        continue;

                    model_.InsertEvent(e, true, changed_trackers, changed_sources, db);

                    if (min_event_date == DateTime.MinValue || e.start_date < min_event_date)
                        min_event_date = e.start_date;
                    if (max_event_date == DateTime.MinValue || e.start_date > max_event_date)
                        max_event_date = e.start_date;

                    last_event = e;
                }


                // if we didn't reach the end of the recordset, resync with the most recent event
                // (if nothing was updated the sync is the query sync date, if something was updated
                //  we resync at the last item, because there may be additional data between the
                //  last item in the current fetch and the query sync date)
                // if we reached the end of the current window
                // resync at the date of the last event
                // (if we have an example of an event because we received nothing, we can
                // resync at the target sync date, which will be the 'current server time')

                bool is_sync_complete;

                DateTime sync_time;

                // A full page, for example 500 of 500, leaves the window open. Syncing resumes
                // from the modified time of the last inserted event, or of the last received event
                // when none was inserted.
                if (updated == batch_size)
                {
                    RawEvent last_row = last_event ?? new_events.Item2.Last();
                    sync_time = last_row.modified.ToUniversalTime();
                    is_sync_complete = false;
                }
                else
                {
                    if (new_sync_time.HasValue)
                        sync_time = new_sync_time.Value.ToUniversalTime();
                    else
                    {
                        if (last_event != null)
                            sync_time = last_event.modified.ToUniversalTime();
                        else
                            sync_time = old_sync_time;
                    }

                    sync_time = new_events.Item1;
                    // A page shorter than the batch completes the window. The stored sync time is
                    // then the server time returned with the response.
                    is_sync_complete = true;
                }


                // mark each tracker with the new sync status

                foreach (string typename in download_types)
                {
                    // Trackers without a status entry get no sync date here.
                    if (loaded_data_record.TrackerStatus.ContainsKey(typename))
                        loaded_data_record.TrackerStatus[typename].sync_date = sync_time;
                }

                // The record is persisted inside the same transaction as the inserted events, so
                // the sync dates and data are committed together.
                model_.SetObjectLocalParameter<LoadedDataRecord>("loaded-data", loaded_data_record, -1, db);

                Log("User {0} Downloaded {1} events, synced to {2:O} ({3})", user.UserId, updated, sync_time, is_sync_complete ? "sync complete" : "sync ongoing");

                return is_sync_complete;
            });

            // The change notification is sent after the transaction, covering the start-date range
            // of the inserted events.
            if (changed_trackers.Count > 0)
                model_.SendDataUpdated(changed_trackers, changed_sources, min_event_date, max_event_date);

            return success;
        }


        /// <summary>
        /// Reads the avatar from the "$26" data summary entry when its status is "uptodate". The
        /// second element of the entry's "v" array is preferred when present and non-empty,
        /// otherwise the first. Any other status asks the server instead. Any exception, such as a
        /// missing key or an unexpected shape, yields null.
        /// </summary>
        async Task<string> GetAvatarUrl(RawUser user, string token)
        {
            try
            {
                string avatar_status = Convert.ToString(user.data_summary_status["$26"]);
                if (avatar_status == "uptodate")
                {
                    JArray avatar_data = ((user.data_summary["$26"] as JArray)[0] as JObject).GetValue("v") as JArray;
                    string url = Convert.ToString(avatar_data[0]);
                    string avatarUrl = avatar_data.Count > 1 && !string.IsNullOrEmpty(Convert.ToString(avatar_data[1])) ? Convert.ToString(avatar_data[1]) : null;
                    return avatarUrl != null ? avatarUrl : url;
                }
                else
                    return await rest_.FetchAvatarUrl(token, user.id);
            }
            catch { return null; }
        }


        // update the carers list from the server - this
        // determines which of my carers can see my data.
        async Task DoUpdateCarers(string token, UserData user)
        {
            // All carer avatar URLs are resolved before the write action, since some of them may
            // need a network request.
            IEnumerable<RawUser> new_carers = await rest_.GetCarers(token, user.UserId);

            List<CarerRecord> old_carers = new List<CarerRecord>();
            Dictionary<long, RawUser> new_carer_ids2 = new Dictionary<long, RawUser>();
            Dictionary<long, string> new_carer_urls = new Dictionary<long, string>();

            List<CarerRecord> urls_to_fetch = new List<CarerRecord>();

            // Dictionary.Add throws on a repeated id, so duplicate carers in the response end the
            // pass as NET_ERROR.
            foreach (RawUser u in new_carers)
            {
                new_carer_ids2.Add(u.id, u);
                new_carer_urls.Add(u.id, await GetAvatarUrl(u, token));
            }

            bool changed = false;
            user.xRunWriteAction("UpdateCarer2", (db) =>
            {
                // The has-carers flag is stored with -1 and reflects whether the server returned
                // any carer.
                model_.SetBoolLocalParameter("has-carers", new_carer_ids2.Count > 0, -1, db);

                old_carers = db.Query<CarerRecord>("select * from CarerRecord");

                // Reconciles stored carers with the server list. Missing ones are deleted, matched
                // ones have their URL, summary and params compared, and each match is removed from
                // the dictionary so that only new carers remain.
                foreach (CarerRecord x in old_carers)
                {

                    RawUser found_user;

                    if (!new_carer_ids2.TryGetValue(x.UserId, out found_user))
                    {
                        // old record not in new set, delete it
                        db.Delete(x);
                        changed = true;
                    }
                    else
                    {
                        string js_ds = JsonConvert.SerializeObject(found_user.data_summary);
                        string js_up = JsonConvert.SerializeObject(found_user.user_params);

                        String avatarUrl = new_carer_urls[x.UserId];

                        // A changed URL, including one that became null, queues the record for an
                        // avatar refresh after the transaction.
                        if (avatarUrl != x.AvatarUrl)
                        {
                            urls_to_fetch.Add(x);
                            x.AvatarUrl = avatarUrl;
                            changed = true;
                        }

                        if (js_ds != x.JsonDataSummary)
                        {
                            x.JsonDataSummary = js_ds;
                            changed = true;
                        }

                        if (js_up != x.JsonParams)
                        {
                            x.JsonParams = js_up;
                            changed = true;
                        }

                        new_carer_ids2.Remove(x.UserId);

                        // update if necessary
                        if (changed)
                        {
                            db.Update(x);
                        }
                    }
                }

                // anything remaining in the new dictionary needs to be 'inserted'
                foreach (var u in new_carer_ids2.Values)
                {
                    // Newly inserted carers are always queued for avatar handling, even when their
                    // URL is empty.
                    string avatarUrl = new_carer_urls[u.id];
                    var cr = new CarerRecord() { UserId = u.id, JsonDataSummary = JsonConvert.SerializeObject(u.data_summary), JsonParams = JsonConvert.SerializeObject(u.user_params), AvatarUrl = avatarUrl };
                    db.Insert(cr);
                    urls_to_fetch.Add(cr);
                }

                return true;
            });

            // Fetch any avatars which need updating
            if (urls_to_fetch.Count > 0)
            {
                // Images are fetched outside the write action. An empty URL clears the stored
                // image instead of fetching one.
                foreach (var r in urls_to_fetch)
                {
                    if (!string.IsNullOrEmpty(r.AvatarUrl))
                        r.AvatarData = await rest_.GetImage(r.AvatarUrl, 100, 100, token);
                    else
                        r.AvatarData = null;
                }

                // All refreshed records are written back in one action once every image has been
                // fetched.
                user.xRunWriteAction("UpdateCarer3", (db) =>
                {
                    db.UpdateAll(urls_to_fetch, false);
                    return true;
                });
            }

            // Carer listeners are notified when any record was deleted, updated or had its URL
            // changed.
            if (changed)
            {
                MessageCenterUtils.Send("CarersChanged");
            }
        }


        /// <summary>
        /// Runs the same reconciliation as DoUpdateCarers, but for the carees of the primary user.
        /// New carees start with DataLoaded false. The subscription caches are refreshed from the
        /// database afterwards.
        /// </summary>
        async Task DoUpdateCarees(string token)
        {

            // The caree list always belongs to the primary user (-2), whichever user is being
            // synced later.
            UserData user = model_.GetUserData(-2, true);

            IEnumerable<RawUser> new_carees = await rest_.GetCarees(token, user.UserId);

            List<CareeRecord> old_carees = new List<CareeRecord>();
            Dictionary<long, RawUser> new_carees_ids2 = new Dictionary<long, RawUser>();
            Dictionary<long, string> new_carees_url = new Dictionary<long, string>();
            List<CareeRecord> avatars_missing = new List<CareeRecord>();

            List<CareeRecord> carees_to_delete = new List<CareeRecord>();

            // Avatar URLs are resolved before the write action. A repeated caree id makes
            // Dictionary.Add throw, which ends the pass as NET_ERROR.
            foreach (RawUser u in new_carees)
            {
                new_carees_ids2.Add(u.id, u);
                new_carees_url.Add(u.id, await GetAvatarUrl(u,token));
            }

            bool changed = false;
            user.xRunWriteAction("UpdateCaree2", (db) =>
            {
                old_carees = db.Query<CareeRecord>("select * from CareeRecord");

                foreach (CareeRecord x in old_carees)
                {

                    RawUser found_user;

                    // Ids absent from the server list are deleted and also collected in
                    // carees_to_delete.
                    if (!new_carees_ids2.TryGetValue(x.UserId, out found_user))
                    {
                        // old record not in new set, delete it
                        db.Delete(x);
                        carees_to_delete.Add(x);
                        changed = true;
                    }
                    else
                    {
                        string js_ds = JsonConvert.SerializeObject(found_user.data_summary);
                        string js_up = JsonConvert.SerializeObject(found_user.user_params);

                        String avatarUrl = new_carees_url[x.UserId];

                        if (avatarUrl != x.AvatarUrl)
                        {
                            // Only non-empty URLs are queued for fetching, so a URL that became
                            // empty changes the stored URL without fetching an image.
                            if (!string.IsNullOrEmpty(avatarUrl))
                                avatars_missing.Add(x);

                            x.AvatarUrl = avatarUrl;
                            changed = true;
                        }

                        if (js_ds != x.JsonDataSummary)
                        {
                            x.JsonDataSummary = js_ds;
                            changed = true;
                        }

                        if (js_up != x.JsonParams)
                        {
                            x.JsonParams = js_up;
                            changed = true;
                        }

                        new_carees_ids2.Remove(x.UserId);

                        // update if necessary
                        if (changed)
                        {
                            db.Update(x);
                        }
                    }
                }

                // anything remaining in the new dictionary needs to be 'inserted'
                foreach (var u in new_carees_ids2.Values)
                {
                    string avatarUrl = new_carees_url[u.id];
                    // New carees are inserted with DataLoaded false and counted as a change for
                    // the notification.
                    var cr = new CareeRecord() { UserId = u.id, JsonDataSummary = JsonConvert.SerializeObject(u.data_summary), JsonParams = JsonConvert.SerializeObject(u.user_params), AvatarUrl = avatarUrl, DataLoaded = false };
                    db.Insert(cr);
                    if (!string.IsNullOrEmpty(cr.AvatarUrl))
                        avatars_missing.Add(cr);
                    changed = true;
                }

                return true;
            });

            // Fetch all new avatars (must be done outside transaction because
            // it blocks
            if (avatars_missing.Count > 0)
            {
                // Images are fetched one at a time outside the write action, and all queued
                // records are then written in one action.
                foreach (var r in avatars_missing)
                    r.AvatarData = await rest_.GetImage(r.AvatarUrl, 100, 100,token);

                user.xRunWriteAction("UpdateCaree3", (db) =>
                {
                    db.UpdateAll(avatars_missing, false);
                });
            }

            // ensure the subscription caches are updated
            model_.SynchroniseCareesFromDb(null );

            // CareesChanged is sent only after the caches are refreshed, so listeners read the
            // updated set.
            if (changed)
            {
                MessageCenterUtils.Send("CareesChanged");
            }
        }


        /// <summary>
        /// Uploads parameters flagged as not uploaded, then marks as uploaded only those whose id
        /// and value still match the snapshot that was sent. For example, if p1 was sent as 5 but
        /// changed to 6 during the request, it stays pending and goes out on a later pass.
        /// </summary>
        async Task DoUploadParams(string token, UserData user)
        {
            List<RawParameter> np = new List<RawParameter>();

            List<Parameter> pp = new List<Parameter>();

            user.xRunAction("DoUploadParams1", (db) =>
            {

                pp = db.Query<Parameter>("select * from Parameter where Uploaded=?", false);

                foreach (Parameter p in pp)
                {
                    np.Add(new RawParameter { id = p.Id, value = p.Value });
                }

                return true;
            });

            // With nothing pending, no request is made.
            if ( np.Count == 0 )
                return;

            await rest_.UploadParameters(
                token,
                user.UserId,
                np);

            user.xRunAction("DoUploadParams2", (db) =>
            {

                var current = db.Query<Parameter>("select * from Parameter where Uploaded=?", false);
                List<Parameter> done = new List<Parameter>();
                foreach (Parameter c in current)
                { 
                    // The static object.Equals is used, so null ids or values compare without
                    // throwing.
                    if (pp.Any(p => Equals(p.Id, c.Id) && Equals(p.Value, c.Value)))
                    {
                        c.Uploaded = true;
                        done.Add(c);
                    }
                }

                db.UpdateAll(done, true);

                return true;
            });
        }

        /// <summary>
        /// Uploads at most 100 pending events, oldest LocalCreated first. It returns true only when
        /// nothing was sent, so SyncUser repeats it until the queue is drained or every remaining
        /// event is waiting on another one.
        /// </summary>
        async Task<bool> DoUploadEvents(string token, UserData user)
        {
            List<Event> pe = new List<Event>();
            List<RawEventUp> np = new List<RawEventUp>();
            List<Event> pe_mark = new List<Event>();

            user.xRunAction("DoUploadEvents1", (db) =>
            {

                // LIMIT 100 bounds each request. Ordering by LocalCreated lets a referenced event
                // usually go out before events that point to it.
                pe = db.Query<Event>("select * from Event where Uploaded=? order by LocalCreated LIMIT 100", false);

                foreach (Event p in pe)
                {
                    // don't upload events if the replaced event is outstanding
                    if (p.ReplacesGuid != null)
                    {
                        // A replacing event waits until the event it replaces has been uploaded.
                        // If E2 replaces E1 and both are pending, E1 is sent in this call and E2
                        // in the next, because E1's Uploaded flag is read from the database, where
                        // it is still false here.
                        Event pc = model_.GetEventByGuid(p.ReplacesGuid, -1, db);

                        if (pc == null || !pc.Uploaded)
                        {
                            Log("Not uploading {0} - replaces event not yet uploaded", p.Guid);
                            continue;
                        }
                    }

                    // don't upload events if the related event is outstanding
                    if (p.RelatedToGuid != null)
                    {
                        Event pc = model_.GetEventByGuid(p.RelatedToGuid, -1, db);

                        if (pc == null || !pc.Uploaded)
                        {
                            Log("Not uploading {0} - related_to event not yet uploaded", p.Guid);
                            continue;
                        }

                    }

                    // The four data tables are read separately and merged into one upload entry
                    // per event.
                    List<NumericData> lnd = db.Query<NumericData>("select * from NumericData where EventId=?", p.Id);
                    List<JsonData> ljd = db.Query<JsonData>("select * from JsonData where EventId=?", p.Id);
                    List<StringData> lsd = db.Query<StringData>("select * from StringData where EventId=?", p.Id);
                    List<ImageData> lid = db.Query<ImageData>("select * from ImageData where EventId=?", p.Id);

                    List<string> dt = new List<string>();
                    // dt and d are parallel lists: entry i of dt names the type of value i in d.
                    List<object> d = new List<object>();

                    foreach (var x in lnd)
                    {
                        // if a name is returned (types which are controlled by the server
                        // return no name)
                        string name = model_.GetUploadTypeNameForId(x.Type, -1, db);
                        // A type with no upload name is left out of the upload.
                        if (!string.IsNullOrEmpty(name))
                        {
                            dt.Add(name);
                            d.Add(x.Value);
                        }
                    }

                    foreach (var x in lsd)
                    {
                        string name = model_.GetUploadTypeNameForId(x.Type, -1, db);
                        if (!string.IsNullOrEmpty(name))
                        {

                            dt.Add(name);
                            d.Add(x.Value);
                        }
                    }

                    foreach (var x in lid)
                    {
                        string name = model_.GetUploadTypeNameForId(x.Type, -1, db);
                        if (!string.IsNullOrEmpty(name))
                        {

                            // Images are sent as a map holding the stored Base64 text and a fixed
                            // "image/jpeg" mime type.
                            Dictionary<string, string> img = new Dictionary<string, string> { { "image", x.Base64 }, { "mime-type", "image/jpeg" } };
                            dt.Add(name);
                            d.Add(img);
                        }
                    }

                    foreach (var x in ljd)
                    {
                        string t = model_.GetUploadTypeNameForId(x.Type, -1, db);
                        if (!string.IsNullOrEmpty(t))
                        {
                            dt.Add(t);
                            // JSON values are deserialized so they upload as nested JSON rather
                            // than as a quoted string.
                            d.Add(JsonConvert.DeserializeObject(x.Value));
                        }
                    }

                    // An event is sent when it carries data or references another event. One with
                    // neither is only marked as uploaded.
                    if (dt.Count > 0 || p.ReplacesGuid != null || p.RelatedToGuid != null)
                    {
                        RawEventUp rne = new RawEventUp { data_types = dt, data = d, owner = p.Owner, start_date = p.StartDate, end_date = p.EndDate, source = p.Source, guid = p.Guid, replaces_guid = p.ReplacesGuid, related_to_guid = p.RelatedToGuid };
                        np.Add(rne);
                        pe_mark.Add(p);
                    }
                    else
                    {
                        Log("Pointless Event {0}", p.Guid);
                        pe_mark.Add(p);
                    }

                }

                return true;
            });

            // Events are sent in one request only when at least one qualified.
            if (np.Count > 0)
            {
                Log("Uploading {0} events", np.Count);
                await rest_.UploadEvents(
                    token,
                    np);
            }

            // Marking happens only after the upload has returned. If UploadEvents throws, nothing
            // is marked and the events stay pending for the next pass.
            if (pe_mark.Count > 0)
            {
                user.xRunWriteAction("DoUploadEvents2", (db) =>
                {

                    foreach (Event p in pe_mark)
                   {
                        p.Uploaded = true;
                    }

                    db.UpdateAll(pe, false);
                    // After marking, the user's upload-count cache is invalidated and an
                    // "UploadStatusChanged" message is sent.
                    user.InvalidateUploadCountCache();

                    MessageCenterUtils.Send("UploadStatusChanged");

                    return true;
                });
            }

            // False means something was sent, so the caller loops again to pick up the next 100.
            return np.Count > 0 ? false : true;

        }
    }
}
