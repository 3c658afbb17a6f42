/*
 * Status codes 0 to 7 run in order, then the values skip to 10 for ReferenceMissing and 99 for
 * UndefinedError.
 */
namespace ProtocolUtilities.SCAIP
{
    public enum SCAIP_STATUS_NUMBER
    {
        Ok = 0,
        MessageTooLong = 1,
        InvalidFormat = 2,
        WrongDataContent = 3,
        Hold = 4,
        NoTreated = 5,
        Busy = 6,
        MandatoryTagMissing = 7,
        ReferenceMissing = 10,
        UndefinedError = 99
    }
}
