/*
 * Two call-handling values, normal outgoing call and callback request, numbered 0 and 1.
 */
namespace ProtocolUtilities.SCAIP {
    public enum SCAIP_CALL_HANDLING {
        NormalOutgoingCall,
        CallbackRequest
    }
}
