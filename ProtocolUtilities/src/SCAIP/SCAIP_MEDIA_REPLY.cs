/*
 * Media reply values 0 to 3, from no voice call to simplex speaker.
 */
namespace ProtocolUtilities.SCAIP {
    public enum SCAIP_MEDIA_REPLY {
        NoVoiceCall = 0X00,
        DuplexVoiceCall = 0X01,
        SimplexMicrophone = 0X02,
        SimplexSpeaker = 0X03
    }
}
