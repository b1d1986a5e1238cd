namespace SelviTro
{
    /// <summary>
    /// The base type for device records. GetDataType tells which concrete record it is before it
    /// gets cast.
    /// </summary>
    public interface DataPoint
    {
        int GetDataType();
    }

    /// <summary>
    /// set download mode types.
    /// </summary>
    public enum FirmwareDeviceType { BUDDYBAND2 = 1, PUFFCLICKER = 2 };

    public interface IState
    {
        /// <summary>
        /// The state to show in the UI, mapped from the internal state onto BuddyBand2PublicState.
        /// </summary>
        BuddyBand2PublicState PublicState { get; }
    }

    /// <summary>
    /// Used to signal commands that have an ack response. buddyband currently doesnt use this (only raw mode sends), but we use them response of ring (dismiss an alarm) even when phone sends.
    /// </summary>
    public enum BuddyBand2Opcodes
    {
        /// <summary>
        /// Device message codes have the high bit set, from 0x80 up, so they do not clash with the
        /// DFU codes below 0x20.
        /// </summary>
        MSG_BOND = 0x80, MSG_SETUP = 0X81, MSG_CLOCK = 0x82, MSG_ALARM = 0X83, MSG_BOOT = 0X84, MSG_DEBOND = 0X85,
        MSG_SYNC = 0x54,
        MSG_VERSION_MODE = 0x40 /* device download mode */,

        /// <summary>
        /// soft DFU response codes
        /// </summary>
        OP_CODE_START_DFU = 0x01,
        OP_CODE_RECEIVE_INIT = 0x02,
        OP_CODE_RECEIVE_FW = 0x03,
        OP_CODE_VALIDATE = 0x04,
        OP_CODE_ACTIVATE_N_RESET = 0x05,
        OP_CODE_SYS_RESET = 0x06,
        OP_CODE_IMAGE_SIZE_REQ = 0x07,
        OP_CODE_PKT_RCPT_NOTIF_REQ = 0x08,

        /// <summary>
        /// Codes from 0x10 up are replies and packets going the other way. Do not reuse these
        /// values for commands.
        /// </summary>
        OP_CODE_RESPONSE = 0x10,
        OP_CODE_PKT_RCPT_NOTIF = 0x11,
        OP_CODE_RECEIVE_PKT = 0x12,
    };

    public enum BuddyBand2ResponseStatus
    {
        /// <summary>
        /// Starts at 1, so a zero byte is never read as success. The members that follow count on
        /// from there, up to 6.
        /// </summary>
        A8_DFU_RESP_VAL_SUCCESS = 1,    /**< Success. */
        A8_DFU_RESP_VAL_INVALID_STATE,  /**< Invalid state. */
        A8_DFU_RESP_VAL_NOT_SUPPORTED,  /**< Not supported. */
        A8_DFU_RESP_VAL_DATA_SIZE,      /**< Data size exceeds limit. */
        A8_DFU_RESP_VAL_CRC_ERROR,      /**< CRC Error. */
        A8_DFU_RESP_VAL_OPER_FAILED     /**< Operation Failed. */
    }

    public enum BuddyBand2ResponseTypes
    {
        /// <summary>
        /// Each value matches the OP_CODE with the same number, for example 8 is
        /// PKT_RCPT_NOTIF_REQ.
        /// </summary>
        A8_DFU_START_PROCEDURE = 1,           /**< Start of DFU procedure. */
        A8_DFU_INIT_PROCEDURE = 2,            /**< Init of DFU procedure. */
        A8_DFU_RECEIVE_APP_PROCEDURE = 3,     /**< Receiving application. */
        A8_DFU_VALIDATE_PROCEDURE = 4,        /**< Validate procedure. */
        A8_DFU_PKT_RCPT_REQ_PROCEDURE = 8,    /**< Request packet receipt notification procedure. */
    };

    /// <summary>
    /// The high nibble groups the states: 0x0 is idle, 0x1 is connecting, 0x2 is running, 0x3 is
    /// paused and 0x4 is waiting on the system. Code that checks ranges depends on this.
    /// </summary>
    public enum BuddyBand2PublicState
    {
        /// <summary>
        /// not an error condition, we either dont acvite bluetooth or the device is not connected, this is the default.
        /// </summary>
        NOT_CONNECTED = 0x00,
        /// <summary> screen saying connect to device</summary>
        WAITING = 0x10,
        /// <summary> still connecting</summary>
        CONNECTING = 0x11,
        /// <summary> setting the device</summary>
        CONFIGURING = 0x12,
        /// <summary> syncronising with device</summary>
        SYNCHRONISING = 0x23,
        /// <summary> normal operation</summary>
        TRACKING = 0x24,
        /// <summary> device paused by user</summary>
        PAUSED = 0x35,

        /* these next few are interim states for the future licensing changes*/
        /// <summary> a corner case where we cant do auth state so best recovery is to start at the beginning</summary>
        WAIT_FOR_AUTH = 0x41,

        /// <summary> auth only would work if we had power. cant be a bothered so just report </summary>
        WAIT_FOR_POWER = 0x42,

        /// <summary> turn on location services to see device. Cant be bothered yet.</summary>
        WAIT_FOR_LOCATION = 0x43,
    };

    /// <summary>
    /// COLLECTED also stands for busy. The buffer has to be kept until it is cleared so that it can
    /// be read again after a failed download.
    /// </summary>
    public enum BuddyBand2RawCollectionState
    {
        /// <summary> Not dumping</summary>
        NOT_COLLECTING = 0x00,
        /// <summary> Normal operation</summary>
        COLLECTING = 0x01,
        /// <summary> buffer full</summary>
        COLLECTED = 0x02, // for robustness in the event of a DL fail, we have to store the unopened packect and have everything recallable. We also need clear/busy semantics to allow for polling on the none main thread. The state is used to store the busyness state.
    };
}
