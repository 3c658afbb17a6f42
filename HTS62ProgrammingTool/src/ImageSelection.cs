/*
 * Lets the user pick an S19 firmware image, through the browse dialog or by dropping a file onto
 * the name box, and choose what to keep during reflashing. Both routes end in UpdateSelectedFile,
 * which accepts the path only if no device was detected or that device allows the file name, and
 * otherwise shows the unsupported-file message. The host reads the choices back through the public
 * properties and drives the two settings boxes through the setter-only properties.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
    public partial class ImageSelection : UserControl
    {
        private HTSCarephone m_detectedHTS;
        public ImageSelection(HTSCarephone detectedHTS)
        {
            InitializeComponent();
            // May be null; then every selected file is accepted.
            m_detectedHTS = detectedHTS;
            // Makes the dialog restore the process's current directory after it closes.
            openFileDialog.RestoreDirectory = true;
        }

        private void ImageSelection_Load(object sender, EventArgs e)
        {
            labelCommEstablished.Text = MainForm.GetTranslation("ReflashCommEstablished");
            labelFirmware.Text = MainForm.GetTranslation("ReflashFirmware");
            cbxKeepUserSettings.Text = MainForm.GetTranslation("KeepUserSettings");
            cbxKeepFactorySettings.Text = MainForm.GetTranslation("KeepFactorySettings");
            cbxKeepUserAudioMessage.Text = MainForm.GetTranslation("KeepUserAudioAnnouncementMsg");
        }

        /// <summary>
        /// Setting this, or typing into the box, writes the text directly and bypasses the
        /// allowed-file check.
        /// </summary>
        public string Filename { get { return tbxFilename.Text; } set { tbxFilename.Text = value; } }

        public bool KeepUserSettings { get { return cbxKeepUserSettings.Checked; } set { cbxKeepUserSettings.Checked = value; } }
        public bool KeepFactorySettings { get { return cbxKeepFactorySettings.Checked; } set { cbxKeepFactorySettings.Checked = value; } }
        public bool KeepUserAudioMessage { get { return cbxKeepUserAudioMessage.Checked; } set { cbxKeepUserAudioMessage.Checked = value; } }

        /// <summary>
        /// Only the user and factory settings boxes are affected; the audio message box stays as it
        /// is.
        /// </summary>
        public bool KeepOptionsVisible { set { cbxKeepUserSettings.Visible = cbxKeepFactorySettings.Visible = value; } }
        public bool KeepOptionsEnabled { set { cbxKeepUserSettings.Enabled = cbxKeepFactorySettings.Enabled = value; } }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            if (DialogResult.OK == openFileDialog.ShowDialog())
            {
                UpdateSelectedFile(openFileDialog.FileName);
            }
        }

        private void tbxFilename_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                // Copy is offered only for file drops; any other data gets None, so no drop
                // follows.
                e.Effect = DragDropEffects.Copy;
            }
            else e.Effect = DragDropEffects.None;
        }

        private void tbxFilename_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                Array data = ((Array)e.Data.GetData(DataFormats.FileDrop));
                if (data != null)
                {
                    // Only the first of several dropped files is used; any exception here leaves
                    // the current name unchanged.
                    string fileName = data.GetValue(0).ToString();
                    UpdateSelectedFile(fileName);
                }
            }
            catch (Exception)
            {
            }
        }

        private void UpdateSelectedFile(string filePath)
        {
            try
            {
                // An invalid path makes this throw; the empty catch then leaves the box as it was
                // and shows no message.
                FileInfo file = new FileInfo(filePath);
                // Only the file name, without its directory, is checked. With no detected device,
                // the check is skipped, as in FormReflash.btnNext_Click.
                if (m_detectedHTS == null || m_detectedHTS.IsFirmwareFileAllowed(file.Name))
                {
                    tbxFilename.Text = filePath;
                }
                else
                {
                    ShowUnsupportedFileMessage();
                }
            }
            catch { }
        }

        public void ShowUnsupportedFileMessage()
        {
            MessageBox.Show(
                MainForm.GetTranslation("FirmwareFileUnsupported"),
                MainForm.GetTranslation("DlgERROR"),
                MessageBoxButtons.OK,
                MessageBoxIcon.Stop,
                MessageBoxDefaultButton.Button1);
        }
    }
}
