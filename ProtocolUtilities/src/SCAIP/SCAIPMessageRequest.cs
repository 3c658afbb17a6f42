namespace ProtocolUtilities.SCAIP
{
    /// <summary>
    /// The parts of an incoming SCAIP message that the alarm mapping reads.
    /// </summary>
    public class SCAIPMessageRequest
    {
        public SCAIP_DEVICE_TYPE DeviceType { get; set; }

        public SCAIP_STATUS_CODE StatusCode { get; set; }

        public SCAIP_DEVICE_COMPONENT DeviceComponent { get; set; }
    }
}
