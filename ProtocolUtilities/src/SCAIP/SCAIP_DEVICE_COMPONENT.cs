/*
 * Device component values are implicit, in declaration order. Unknown is 0, Undefined is 1,
 * Button1 to Button5 are 2 to 6, and Module5 is 29. Inserting or reordering members shifts every
 * later value.
 */
namespace ProtocolUtilities.SCAIP {
    public enum SCAIP_DEVICE_COMPONENT {
        Unknown,
        Undefined,
        Button1,
        Button2,
        Button3,
        Button4,
        Button5,
        Switch1,
        Switch2,
        Switch3,
        Switch4,
        Switch5,
        Output1,
        Output2,
        Output3,
        Output4,
        Output5,
        AutomaticCircuit1,
        AutomaticCircuit2,
        AutomaticCircuit3,
        AutomaticCircuit4,
        AutomaticCircuit5,
        EthernetCircuit,
        MemoryCircuit,
        Microcontroller,
        Module1,
        Module2,
        Module3,
        Module4,
        Module5
    }
}
