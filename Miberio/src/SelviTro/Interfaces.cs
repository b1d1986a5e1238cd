using System;
using System.Collections.Generic;

namespace SelviTro
{
    /// <summary>
    /// Picks the units the band shows. The order of the values may matter if they are sent to the
    /// device as numbers.
    /// </summary>
    public enum ExtendedUnits { METRIC, IMPERIAL, ANTIQUE };

    /// <summary>
    /// NONE hides the month on the band's display.
    /// </summary>
    public enum MonthFormat { NONE, NUM_SHORT, NUM_LONG, SHORT, LONG };

    public enum WeekDayFormat { NONE, SHORT, LONG };

    /// <summary>
    /// I don't even know what this does, do I. I dont think its a thread but its doing async stuff.
    /// </summary>
    public interface IThread
    {
        /// <summary>
        /// An identifier for the current thread, used to check which thread code is running on.
        /// </summary>
        long ThreadId();
        /// <summary>
        /// Blocks the calling thread for the given number of seconds, so it must not be called on
        /// the UI thread.
        /// </summary>
        void SyncSleep(double seconds);

        /// <summary>
        /// Clears the threads that have been started, for example when the user changes or the app
        /// shuts down.
        /// </summary>
        void ResetThreads();

        /// <summary>
        /// The name is only a label. The action runs on its own thread.
        /// </summary>
        void StartThread(String name, Action thread);
    }

    public interface IDataPaths
    {
        /// <summary>
        /// To store phone specific stuff we need this. You might disallow it being stored in the cloud using this to get the path.
        /// </summary>
        /// <returns></returns>
        String getMachineDB();

        /// <summary>
        /// put primary data in the same location as the machine id db, but it can be removed and then the ids are copied to the machine db
        /// Use this for the user_id which is shared across all devices the user connects to.
        /// </summary>
        /// <returns></returns>
        String getPrimaryDB();

        /// <summary>
        /// Use this to store all other user data so it gets sync'd
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        String getSecondaryDB(long userid);
    }

    /// <summary>
    ///  For commenting graph pan actions when the DegubOutputEnabled is on. 
    /// </summary>
    public interface ILogger
    {
        /// <summary>
        /// Takes a format string with args, in the manner of string.Format.
        /// </summary>
        void Log(String msg, params object[] args);

        /// <summary>
        /// Returns the log lines that have been saved, for example to show or export them.
        /// </summary>
        List<String> Load();

        /// <summary>
        ///  Use this to dump steps on the graph when DegubOutputEnabled is on
        /// </summary>
        /// <param name="steps"></param>
        /// <param name="data"></param>
        /// <param name="text"></param>
        void FileRaw(int steps, BuddyBand2RawDataSet data, String text);
    }

    /// <summary>
    /// This is for handling updates users are doing while app is running (either on background or foreground) as we get passthroughs from Buddyband2 to us to say updates have occured
    /// </summary>
    public interface IBuddyBand2Delegate
    {
        /// <summary>
        /// This could be the status, autoanster, adherence etc.
        /// </summary>
        void BuddyBand2StatusChanged();
    }

    /// <summary>
    /// The slot matches the slot given to getPuffClicker, so a listener can tell which clicker
    /// changed.
    /// </summary>
    public interface IPuffClickerDelegate
    {
        void PuffClickerStatusChanged(int slot);
    }

    /// <summary>
    /// Key and value storage for private settings. def is returned when the key is missing.
    /// </summary>
    public interface IPrivateDataDelegate
    {
        /// <summary>
        /// Returns false when the value could not be stored, so callers must not assume it was
        /// saved.
        /// </summary>
        bool SetPrivateValue(String key, String value);
        String GetPrivateValue(String key, String def);
    }

    /// <summary>
    /// Receives the steps of the device state machine. Done is called once the machine ends.
    /// </summary>
    public interface IStateMachineDelegate
    {
        /// <summary>
        /// Called with each state as it is entered, in order.
        /// </summary>
        void StateEntered(DeviceState new_state);
        void Done();
    }

    /// <summary>
    /// This gives us the ability to do things not in parallel that might mix local data and cloud data during user switch for example.
    /// </summary>
    public interface IBusyHandler
    {
        /// <summary>
        /// increase the busy state. Use like a semaphore, you can do it multiple times so long as they are theme service threads as they are single threaded.
        /// you can release and aquire in the same thread. But not concurrently.
        /// </summary>
        Boolean incBusy();
        /// <summary>
        /// The opposite to incBusy, basically
        /// </summary>
        /// <param name="bv"></param>
        void decBusy(Boolean bv);

        /// <summary>
        /// return true if busy, its a flag so threads should poll while being busy, but its not high frequency like a semaphore.
        /// </summary>
        /// <returns></returns>
        Boolean IsBusy();
    }
}
