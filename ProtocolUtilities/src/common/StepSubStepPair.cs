/*
 * Read-only pair of step and sub-step, compared by value so that equal pairs match as keys in
 * hashed collections.
 */
namespace ProtocolUtilities.common
{
    public class StepSubStepPair
    {
        private int m_step;
        private int m_subStep;

        public int Step
        {
            get { return m_step; }
        }

        public int SubStep
        {
            get { return m_subStep; }
        }

        public StepSubStepPair(int step, int subStep)
        {
            m_step = step;
            m_subStep = subStep;
        }

        public override bool Equals(object obj)
        {
            // Returns false for null or any object that is not a StepSubStepPair.
            StepSubStepPair comparedPair = obj as StepSubStepPair;
            if (comparedPair == null) return false;
            return this.Step == comparedPair.Step && this.SubStep == comparedPair.SubStep;
        }

        public override int GetHashCode()
        {     
            // The hash is Step*1000+SubStep, so (2,5) gives 2005. (1,1000) and (2,0) share 2000,
            // and Equals still tells them apart.
            return (Step*1000 + SubStep).GetHashCode();
        }
    }
}
