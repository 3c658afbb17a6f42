/*
 * Base for editable programming fields: subclasses override ActualValue, Label, Step and GetLabel,
 * while IsChanged compares the current value against the initial one.
 */
using System.Windows.Forms;
using System.ComponentModel;

namespace HTS62_Programming_Tool.controls
{

    public class HTSProgrammingField : UserControl
    {
        [Browsable(false)]
        public string InitialValue { get; set; }
        [Browsable(false)]
        public virtual string ActualValue { get { return ""; } set { } }
        [Browsable(false)]
        public virtual string Label { set { } }
        [Browsable(false)]
        public virtual StepSubStepDefinition Step { get { return null; } set { } }

        public virtual Label GetLabel() { return new Label(); }

        public virtual bool IsChanged { get { return ActualValue != InitialValue; } }

        public void ResetToDefaultValue()
        {
            // Needs a subclass whose Step is not null; the base Step returns null and this throws.
            ActualValue = Step.m_defaultValue;
        }
    }
}
