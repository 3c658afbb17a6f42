/*
 * Shows one programming step as a fixed-size row, with a label on the left and a text box on the
 * right. ActualValue reads and writes the box's text. Each text change restyles the label from
 * IsChanged, so the label is bold only while the value differs from InitialValue.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HTS62_Programming_Tool.controls
{
    /// <summary>
    /// A label and a text box for one step; the label turns bold while the value differs from
    /// InitialValue.
    /// </summary>
    public class HTSTextField : HTSProgrammingField
    {
        private Label m_label = new Label();
        private TextBox m_textBox = new TextBox();
        private StepSubStepDefinition m_step;

        public HTSTextField()
        {
            m_label.SetBounds(3, 6, 420, 20);
            m_label.AutoEllipsis = true;
            m_textBox.SetBounds(430, 3, 220, 20);
            // Setting ActualValue from code also raises TextChanged, so edits restored by
            // BuildTabs show bold at once, and reverting the text turns the label back to regular.
            m_textBox.TextChanged += delegate { m_label.Font = new Font(m_label.Font, IsChanged ? FontStyle.Bold : FontStyle.Regular); };
            Controls.Add(m_label);
            Controls.Add(m_textBox);
            Size = new Size(660, 28);
        }

        public override string ActualValue
        {
            get { return m_textBox.Text; }
            set { m_textBox.Text = value; }
        }

        public override string Label { set { m_label.Text = value; } }

        public override StepSubStepDefinition Step
        {
            get { return m_step; }
            set { m_step = value; }
        }

        public override Label GetLabel() { return m_label; }

        public override ContextMenuStrip ContextMenuStrip
        {
            get { return base.ContextMenuStrip; }
            // One menu serves both the row and its text box, so right-clicking the box shows the
            // reset item instead of the box's default edit menu.
            set { base.ContextMenuStrip = m_textBox.ContextMenuStrip = value; }
        }
    }
}
