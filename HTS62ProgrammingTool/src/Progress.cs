/*
 * Shows the file name, current operation and progress of a firmware update, together with a
 * translated warning. The properties are write-only and push values straight into the child
 * controls. On load, Progress_Load translates the captions and resizes or realigns the controls to
 * fit the translated text.
 */
using System;
using System.Drawing;
using System.Windows.Forms; 

namespace HTS62_Programming_Tool
{
    public partial class Progress : UserControl
    {
        public Progress()
        {
            InitializeComponent();
        }
        
        #region PublicProperties
        /// <summary>
        /// Outside the bar's Minimum to Maximum range the ProgressBar setter throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public int ProgressValue
        {
            set { this.progressBar.Value = value; }
        }
        public string Filename
        {
            set { this.lblFilename.Text = value; }
        }
        public string Operation
        {
            set { this.lblOp.Text = value; }
        }
        #endregion

        private void Progress_Load(object sender, EventArgs e)
        {
            string reflashWarning = MainForm.GetTranslation("ReflashNotUnplugwWarning");
            System.Drawing.Size textSize = System.Windows.Forms.TextRenderer.MeasureText(reflashWarning, textBoxWarn.Font);
            textBoxWarn.Text = MainForm.GetTranslation("ReflashNotUnplugwWarning");
            // The box is one text line high if the warning fits its width, otherwise two lines;
            // longer text than two lines is cut off.
            textBoxWarn.Height = textSize.Width < textBoxWarn.Width ? textSize.Height : 2 * textSize.Height;

            textBoxWarn.BackColor = this.labelFile.BackColor;
            labelFile.Text = MainForm.GetTranslation("ReflashProgressFile");
            labelStatus.Text = MainForm.GetTranslation("ReflashProgressOp");
            // Values line up just past the wider caption. For example, widths 26 and 40 put both
            // value labels at 15 + 40 = 55.
            int maxWidth = labelFile.Width;
            if (labelStatus.Width > maxWidth)
                maxWidth = labelStatus.Width;
            lblFilename.Left = labelFile.Left + maxWidth;
            lblOp.Left = labelFile.Left + maxWidth;
        }
    }
}
