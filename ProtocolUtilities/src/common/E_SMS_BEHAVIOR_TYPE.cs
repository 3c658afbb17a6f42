/*
 * Four SMS behaviour values, numbered 0 to 3 in declaration order.
 */
namespace ProtocolUtilities.common
{
    public enum E_SMS_BEHAVIOR_TYPE
    {
        STANDALONE_EVENT,
        REATTACH_TO_EXISTING_EVENT,
        GPS_COORDINATES_ONLY,
        IGNORE
    }
}
