/*
 * Message type codes 0 to 3: message, reset, information update and heartbeat.
 */
namespace ProtocolUtilities.SCAIP {
    public enum SCAIP_MESSAGE_TYPE {
        Message = 0X00,
        Reset = 0X01,
        InformationUpdate = 0X02,
        Heartbeat = 0X03
    }
}
