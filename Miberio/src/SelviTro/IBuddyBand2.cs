using System;

namespace SelviTro
{
    public interface IBuddyBand2
    {
        /// <summary>
        /// use this for commands like Reboot etc. Not for step or null debugn data
        /// </summary>
        BuddyBand2Status GetStatus();
        /// <summary>
        /// Restarts the device. The connection is expected to drop and be made again afterwards.
        /// </summary>
        void Reboot();
        /// <summary>
        /// Records raw debug data against a step count, for use when debug output is on.
        /// </summary>
        void FileRaw(int steps, String comment);

        /// <summary>
        /// Use this to alert the user to other events, they may not resonse but you shohld try if they want alerts. 
        /// </summary>
        /// <param name="ancs"></param>
        void SendNotification(int ancs);

    }
}
