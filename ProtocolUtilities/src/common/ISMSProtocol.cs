/*
 * Contract for an SMS protocol handler. It reports an event code, speak-listen support, GPS data,
 * battery and location text and a behaviour type, builds a position request and gives a response.
 */
using LMSCore;

namespace ProtocolUtilities.common
{
    public interface ISMSProtocol
    {
        E_SYSTEM_EVENT_CODE GetSystemEventCode();
        bool IsSpeakListen();
        GPSData GetGPSData();
        string GetBatteryLevel();
        string GetLocationInformation();
        E_SMS_BEHAVIOR_TYPE GetBehaviorType();
        string BuildRequestPositionMessage();
        string GetSMSResponse();
        bool SupportVolumeUpDown();
        bool DisplayMissingVoiceAfterTimeout();
    }
}
