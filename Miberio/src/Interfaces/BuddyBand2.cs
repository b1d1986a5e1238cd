namespace Miberio.Interfaces
{
    /// <summary>
    /// Status values; the RESETUP steps mirror the SETUP steps for the reconnect path.
    /// </summary>
    public enum BuddyBand2Status
    {
        NOT_CONNECTED,
        RECONNECT1,
        RECONNECT2,
        CONNECTING,
        CHECK_VERSION,
        SETUP_TIME,
        SETUP_USER,
        SETUP_ALARM,
        RESETUP_TIME,
        RESETUP_USER,
        RESETUP_ALARM,
        CONNECTED
    };

    /// <summary>
    /// Message codes run from 0x80 to 0x85, with one more at 0x40; the DFU op codes run from 0x01
    /// to 0x12. Keep the two ranges apart, because values in one enum must not collide.
    /// </summary>
    public enum BuddyBand2Opcodes
    {
        MSG_BOND = 0x80,
        MSG_SETUP = 0x81,
        MSG_CLOCK = 0x82,
        MSG_ALARM = 0x83,
        MSG_BOOT = 0x84,
        MSG_DEBOND = 0x85,
        MSG_VERSION_MODE = 0x40,

        OP_CODE_START_DFU = 0x01,       /**< Start DFU request. */
        OP_CODE_RECEIVE_INIT = 0x02, /**< Initialize DFU Parameters. */
        OP_CODE_RECEIVE_FW = 0x03,   /**< Receive firmware image. */
        OP_CODE_VALIDATE = 0x04,     /**< Validate Image. */
        OP_CODE_ACTIVATE_N_RESET = 0x05,/**< Activate & Reset. */
        OP_CODE_SYS_RESET = 0x06, /**< Reset System. */
        OP_CODE_IMAGE_SIZE_REQ = 0x07,  /**< Request to provide image size in bytes for the image to be received. */
        OP_CODE_PKT_RCPT_NOTIF_REQ = 0x08, /**< Request to provide Packet Receipt Notification. */
        OP_CODE_RESPONSE = 0x10,    /**< Response. */
        OP_CODE_PKT_RCPT_NOTIF = 0x11, /**< Packet Receipt Notification. */
        OP_CODE_RECEIVE_PKT = 0x12, /**< Flash Firware packet. */
    };


    /// <summary>
    /// Each value is cast from the matching op code, so changing an op code changes its response
    /// type too. For example, A8_DFU_VALIDATE_PROCEDURE equals 0x04.
    /// </summary>
    public enum BuddyBand2ResponseTypes
    {
        A8_DFU_START_PROCEDURE = (int)BuddyBand2Opcodes.OP_CODE_START_DFU,
        A8_DFU_INIT_PROCEDURE = (int)BuddyBand2Opcodes.OP_CODE_RECEIVE_INIT,
        A8_DFU_RECEIVE_APP_PROCEDURE = (int)BuddyBand2Opcodes.OP_CODE_RECEIVE_FW,
        A8_DFU_VALIDATE_PROCEDURE = (int)BuddyBand2Opcodes.OP_CODE_VALIDATE,
        A8_DFU_PKT_RCPT_REQ_PROCEDURE = (int)BuddyBand2Opcodes.OP_CODE_PKT_RCPT_NOTIF_REQ,
    };

    /// <summary>
    /// Numbering starts at 1 and each later value counts up, so SUCCESS is 1 and OPER_FAILED is 6.
    /// Reordering these changes the wire values.
    /// </summary>
    public enum BuddyBand2ResponseStatus
    {
        A8_DFU_RESP_VAL_SUCCESS = 1,
        A8_DFU_RESP_VAL_INVALID_STATE,
        A8_DFU_RESP_VAL_NOT_SUPPORTED,
        A8_DFU_RESP_VAL_DATA_SIZE,
        A8_DFU_RESP_VAL_CRC_ERROR,
        A8_DFU_RESP_VAL_OPER_FAILED,
    };
}
