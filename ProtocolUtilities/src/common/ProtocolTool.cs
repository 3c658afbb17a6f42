namespace ProtocolUtilities.common
{
    /// <summary>
    /// Builds a message from step and sub-step pairs. The type for each pair is set through
    /// DefineType.
    /// </summary>
    public interface ProtocolTool
    {
        /// <summary>
        /// Allow to define the type of the parameter expected by the Protocol
        /// </summary>
        /// <param name="step">Step</param>
        /// <param name="subStep">Sub-Step</param>
        /// <param name="type">int corresponding to the type</param>
        void DefineType(int step, int subStep, int type);

        /// <summary>
        /// Allow to add a step to the message
        /// </summary>    
        /// <param name="step">Step</param>
        /// <param name="subStep">Sub-Step</param>
        /// <param name="value">the value of the parameter</param>
        void Add(int step, int subStep, string value);
    }
}
