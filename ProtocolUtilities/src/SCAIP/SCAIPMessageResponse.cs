/*
 * Holds the fields of a SCAIP message response, and ToXML writes them as one mrs XML element with
 * its child elements in a fixed order.
 */
using System.Collections.Generic;
using System.Text;

namespace ProtocolUtilities.SCAIP
{
    public class SCAIPMessageResponse
    {
        public SCAIPMessageResponse()
        {
        }

        public string MessageReference { get; set; }

        public SCAIP_STATUS_NUMBER StatusNumber { get; set; }

        public string StatusText { get; set; }

        public string CommonVersion { get; set; }

        public SCAIP_MEDIA_REPLY MediaReply { get; set; }

        public int? CallHandlingReply { get; set; }

        public List<string> TransferredNumber { get; set; }

        public int? HearbeatInterval { get; set; }

        public string ToXML()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<mrs>");

            // The reference is required and checked first, so a missing or empty one throws
            // InvalidSCAIPMessageException and nothing is returned.
            if (!string.IsNullOrEmpty(MessageReference))
            {
                sb.Append("<ref>");
                sb.Append(MessageReference);
                sb.Append("</ref>");
            }
            else
            {
                throw new InvalidSCAIPMessageException("Message reference (<ref>) cannot be null or empty");
            }
            // snu and mre are always written as the integer value of their enum, while ste, cve,
            // cre and tnu appear only when set, with one tnu element for each list entry.
            sb.Append("<snu>");
            sb.Append((int)StatusNumber);
            sb.Append("</snu>");

            if (!string.IsNullOrEmpty(StatusText))
            {
                sb.Append("<ste>");
                sb.Append(StatusText);
                sb.Append("</ste>");
            }
            if (!string.IsNullOrEmpty(CommonVersion))
            {
                sb.Append("<cve>");
                sb.Append(CommonVersion);
                sb.Append("</cve>");
            }
            sb.Append("<mre>");
            sb.Append((int)MediaReply);
            sb.Append("</mre>");

            if (CallHandlingReply != null)
            {
                sb.Append("<cre>");
                sb.Append(CallHandlingReply);
                sb.Append("</cre>");
            }

            if (TransferredNumber != null)
            {
                foreach (var tnu in TransferredNumber)
                {
                    sb.Append("<tnu>");
                    sb.Append(tnu);
                    sb.Append("</tnu>");
                }
            }

            sb.Append("</mrs>");
            return sb.ToString();
        }
    }
}
