/*
 * Shows the manual reflash steps; on load, the translated title and two steps, joined by a
 * newline, replace the designer text.
 */
using System;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
    public partial class ManualReflashInfo : UserControl
    {
        public ManualReflashInfo()
        {
            InitializeComponent();
        }

        private void ManualReflashInfo_Load(object sender, EventArgs e)
        {
            labelTitle.Text = MainForm.GetTranslation("ReflashManualTitle");
            // Blends the borderless text box into the control's background.
            richTextBox.BackColor = labelTitle.BackColor;
            richTextBox.Text = MainForm.GetTranslation("ReflashManualStep1") + "\n" + MainForm.GetTranslation("ReflashManualStep2");
        }
    }
}
