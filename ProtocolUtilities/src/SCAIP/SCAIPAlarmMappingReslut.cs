using System;

namespace ProtocolUtilities.SCAIP
{
    /// <summary>
    /// Describes SCAIP Update message e.g. /UA ->  emergency button pushed protocol
    /// </summary>
    public struct SCAIPAlarmMappingReslut
    {
        /// <summary>
        /// mapped SCAIP alarm type AFTER mapping see SCAIP_AlarmMapping
        /// </summary>
        public LMSCore.E_SYSTEM_EVENT_CODE SystemEventCode { get; set; }


        /// <summary>
        /// mapped bool indicating whether this is SL event type
        /// </summary>
        public Boolean IsWithSL { get; set; }
    }
}
