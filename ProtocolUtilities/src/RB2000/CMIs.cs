/*
 * Twelve internal identifiers, numbered 0 to 11 in declaration order, so reordering members
 * changes their values.
 */
namespace ProtocolUtilities.RB2000
{
    enum CMIs
    {
        HTS2000,
        UNKNOWN_ID1,
        UNKNOWN_ID2,
        HTS3000,
        HTS3100,
        HTS3000UK,
        HTS3050,
        HTS52,
        HTS50,
        HTS62_A0_01,
        HTS62_A0_02,
        HTS61
    }
}
