/*
 * Numeric codes for the band protocol: message opcodes, firmware-update opcodes, response types
 * and statuses, raw-collection states and the public device state.
 */
namespace SelviTro
{

public enum BuddyBand2Opcodes : int
{
 MSG_BOND =	0x80,
 MSG_SETUP =	0x81,
 MSG_CLOCK = 0x82,
 MSG_ALARM = 0x83,
 MSG_BOOT =	0x84,
 MSG_DEBOND = 0x85,
 MSG_SYNC = 0x54, 
 MSG_VERSION_MODE = 0x40,
 /// <summary>
 /// These small firmware-update opcodes share the enum with the message opcodes from 0x40 to 0x85,
 /// and the two ranges do not overlap.
 /// </summary>
 OP_CODE_START_DFU = 1,
 OP_CODE_RECEIVE_INIT = 2,
 OP_CODE_RECEIVE_FW = 3,
 OP_CODE_VALIDATE = 4,
 OP_CODE_ACTIVATE_N_RESET = 5,
 OP_CODE_SYS_RESET = 6,
 OP_CODE_IMAGE_SIZE_REQ = 7,
 OP_CODE_PKT_RCPT_NOTIF_REQ = 8,
 OP_CODE_RESPONSE = 16,
 OP_CODE_PKT_RCPT_NOTIF = 17,
 OP_CODE_RECEIVE_PKT = 18,
}

/* responses */
public enum BuddyBand2ResponseTypes : int
{
 A8_DFU_START_PROCEDURE = 1,
 A8_DFU_INIT_PROCEDURE = 2,
 A8_DFU_RECEIVE_APP_PROCEDURE = 3,
 A8_DFU_VALIDATE_PROCEDURE = 4,
 A8_DFU_PKT_RCPT_REQ_PROCEDURE = 8
}

/* status */
public enum BuddyBand2ResponseStatus : int
{
 A8_DFU_RESP_VAL_SUCCESS = 1,
 A8_DFU_RESP_VAL_INVALID_STATE = 2,
 A8_DFU_RESP_VAL_NOT_SUPPORTED = 3,
 A8_DFU_RESP_VAL_DATA_SIZE = 4,
 A8_DFU_RESP_VAL_CRC_ERROR = 5,
 A8_DFU_RESP_VAL_OPER_FAILED = 6
}

public enum BuddyBand2RawCollectionState : int
{
 NOT_COLLECTING = 0,
 COLLECTING = 1,
 COLLECTED = 2
}

/// <summary>
/// Values are grouped by high nibble: 0x1x for the waiting, connecting and configuring steps, 0x2x
/// for synchronising and tracking, and 0x3x for paused.
/// </summary>
public enum BuddyBand2PublicState : int
{
 NOT_CONNECTED = 0,
 WAITING = 0x10,
 CONNECTING = 0x11,
 CONFIGURING = 0x12,
 SYNCHRONISING = 0x23,
 TRACKING = 0x24,
 PAUSED = 0x35
};

}
