using System;

namespace SelviTro
{
    /// <summary>
    /// What a band reports about itself: its public state, firmware version, battery level (-1
    /// when unknown) and the state and time of its raw data collection.
    /// </summary>
    public class BuddyBand2Status
    {
        public BuddyBand2PublicState State { get; private set; }
        public int Version { get; private set; }
        public int Battery { get; private set; }
        public BuddyBand2RawCollectionState RawDataState { get; private set; }
        public DateTime RawDataTime { get; private set; }

        public BuddyBand2Status(BuddyBand2PublicState state, int version, int battery, BuddyBand2RawCollectionState raw_state, DateTime raw_time = default(DateTime))
        {
            State = state;
            Version = version;
            Battery = battery;
            RawDataState = raw_state;
            RawDataTime = raw_time;
        }
    }
}
