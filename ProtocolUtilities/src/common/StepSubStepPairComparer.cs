using System.Collections.Generic;

namespace ProtocolUtilities.common
{
    /// <summary>
    /// Orders StepSubStepPair items by step, then by sub-step. Items that are not pairs compare as
    /// equal.
    /// </summary>
    public class StepSubStepPairComparer<T> : IComparer<T>
    {
        #region IComparer<T> Members

        public int Compare(T x, T y)
        {
            StepSubStepPair xPair = x as StepSubStepPair;
            StepSubStepPair yPair = y as StepSubStepPair;
            // A null or non-pair on either side gives 0, so such items have no defined place in
            // the order.
            if (xPair == null) return 0;
            if (yPair == null) return 0;
            int stepCompare = this.CompareStep(xPair.Step, yPair.Step);
            if (stepCompare != 0) return stepCompare;
            int subStepCompare = this.CompareSubStep(xPair.SubStep, yPair.SubStep);
            return subStepCompare;
        }

        /// <summary>
        /// Compare 2 Steps taking into account that some values must appear after (cf ForceStepValue)
        /// </summary>
        private int CompareStep(int step1 , int step2)
        {
            float step1Value = this.ForceStepValue(step1);
            float step2Value = this.ForceStepValue(step2);
            if (step1Value > step2Value) return 1;
            if (step2Value > step1Value) return -1;
            return 0;
        }

        /// <summary>
        /// Some values must be considered higher to ensure they appear after in the listview.
        /// </summary>
        private float ForceStepValue(int step)
        {
            // Pushes these steps later in the order. For example, 10 sorts between 19 and 20, and
            // 4 sorts between 40 and 41.
            if (step == 10) return 19.5F;
            if (step == 4) return 40.5F;
            if (step == 80) return 89.5F;
            if (step == 90) return 99.5F;
            if (step == 110) return 119.5F;
            return step;
        }

        /// <summary>
        /// Compare 2 Sub-steps
        /// </summary>
        private int CompareSubStep(int subStep1, int subStep2)
        {
            if (subStep1 > subStep2) return 1;
            if (subStep2 > subStep1) return -1;
            return 0;
        }
        #endregion
    }
}
