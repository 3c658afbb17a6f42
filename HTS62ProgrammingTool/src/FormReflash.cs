/*
 * Runs the reflash wizard for one serial port: the form swaps one prebuilt control at a time into
 * pnlMain (manual instructions, image selection, progress, result) and btnNext_Click moves through
 * them according to m_currentStep. In automatic mode the shell link at SHELL_BAUDRATE sends the
 * reflash command, and then StartCommunication opens the bootloader link at FIRM_BAUDRATE on the
 * same port. In manual mode the user starts the bootloader and clicks Connect first.
 * STBLReflash.SendFile writes the image and reports through UpdateProgress and UpdateStatus, and
 * the shell then reconnects for post-flash erase and reset commands. While m_isProgramming is set,
 * the Close button is disabled and FormClosing refuses to close the form.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;


namespace HTS62_Programming_Tool
{
    public partial class FormReflash : Form
    {
        /// <summary>
        /// The shell link runs at this speed both for the reflash command and after the download.
        /// The bootloader link uses FIRM_BAUDRATE on the same port, and the shell is closed before
        /// StartCommunication opens the port.
        /// </summary>
        static readonly int SHELL_BAUDRATE = 57600;
        static readonly int FIRM_BAUDRATE = 38400;
        static readonly int FIRM_COMTIMEOUT = 1000;
        /// <summary>
        /// Passed as the shell open timeout: 3 while activating the bootloader and
        /// CONNECTION_TIMEOUT_s (5) when reconnecting after the download.
        /// </summary>
        const int BOOTLOADER_CONNECTION_TIMEOUT_s = 3;
        const int CONNECTION_TIMEOUT_s = 5;
        const int HTS_READY_TIMEOUT = 10;

        private SerialShell m_shell;
        private STBLReflash m_reflash;
        /// <summary>
        /// The wizard pages, in click order. DisplayStep maps each value to exactly one of the
        /// prebuilt controls below.
        /// </summary>
        private enum Step
        {
            ManualReflashInfo,
            ImageSelection,
            Progress,
            EndOfReflash
        }
        private STBLChipInfo m_chipInfo = new STBLChipInfo();
        /// <summary>
        /// btnNext_Click branches on this value. DisplayStep sets it, and the constructor sets it
        /// directly, so it always names the page btnNext acts on.
        /// </summary>
        private Step m_currentStep = Step.ImageSelection;
        private string m_COMPort = "";
        /// <summary>
        /// When true, the tool sends the reflash command over the shell itself. When false, the
        /// user must start the bootloader and press Connect before choosing an image.
        /// </summary>
        private bool m_automaticBootLoaderActivation = true;

        // Controls
        private ImageSelection m_imageSelectionControl;
        private Progress m_progressControl;
        private ManualReflashInfo m_manualReflashInfo;
        private ReflashInfo m_reflashResultInfo;
        /// <summary>
        /// Set just before SendFile and cleared on every exit path of the reflash branch.
        /// FormClosing cancels any close while it is true.
        /// </summary>
        private bool m_isProgramming;
        /// <summary>
        /// Holds every character typed on the form or its buttons. It is never cleared, so the key
        /// sequence can be typed at any time.
        /// </summary>
        private string m_keybuffer = "";
        /// <summary>
        /// When null, any existing image file is accepted. Otherwise the file name must pass
        /// IsFirmwareFileAllowed.
        /// </summary>
        private HTSCarephone m_detectedHTS = null;
        /// <param name="detectedHTS">Can be null</param>
        public FormReflash(string portName, bool automaticBootLoaderActivation = true, HTSCarephone detectedHTS = null)
        {
            // Required for designer support
            InitializeComponent();

            // Initialize parameter
            m_COMPort = portName;
            m_automaticBootLoaderActivation = automaticBootLoaderActivation;
            m_detectedHTS = detectedHTS;
            
            // Every page control is built once and reused by DisplayStep, so the file name and
            // keep options survive page switches.
            m_imageSelectionControl = new ImageSelection(m_detectedHTS);
            m_progressControl = new Progress();
            m_manualReflashInfo = new ManualReflashInfo();
            m_reflashResultInfo = new ReflashInfo();
            m_shell = new SerialShell();
            m_reflash = new STBLReflash(UpdateProgress, UpdateStatus);
            this.Text = MainForm.GetTranslation("Carephone 6X Reflash");
            btnNext.Enabled = true;
            btnFinish.Enabled = true;
            btnNext.Text = MainForm.GetTranslation("ReflashConnect");
            btnFinish.Text = MainForm.GetTranslation("ReflashClose");
            // Prefills the image with the file saved by the last successful start of a reflash.
            m_imageSelectionControl.Filename = Properties.Settings.Default.LastFirmwareFile;
            m_imageSelectionControl.KeepOptionsVisible = false;
            // In automatic mode the first click already reflashes, so the button text skips the
            // Connect stage.
            if (m_automaticBootLoaderActivation)
            {
                m_currentStep = Step.ImageSelection;
                btnNext.Text = MainForm.GetTranslation("ReflashReflash");

            }
            else
            {
                m_currentStep = Step.ManualReflashInfo;
            }
            // With no port there is nothing to connect to. No page is shown and Next stays
            // disabled.
            if (m_COMPort != string.Empty)
            {
                DisplayStep(m_currentStep);
            }
            else
            {
                btnNext.Enabled = false;
            }
        }

        /// <summary>
        /// Callback handed to STBLReflash. DoEvents lets the progress bar repaint while the reflash
        /// runs synchronously on the UI thread.
        /// </summary>
        private void UpdateProgress(int progressValue)
        {
            m_progressControl.ProgressValue = progressValue;
            Application.DoEvents();
        }

        /// <summary>
        /// Callback that maps each reflash stage to a translated label. A status not listed leaves
        /// statusString empty, which clears the operation text.
        /// </summary>
        private void UpdateStatus(STBL_STATUS status)
        {
            string statusString = string.Empty;
            switch (status)
            {
                case STBL_STATUS.CONTACTING_HTS:
                    statusString = MainForm.GetTranslation("ReflashContactingHTS");
                    break;
                case STBL_STATUS.DONE_STATUS:
                    statusString = MainForm.GetTranslation("ReflashStatusDone");
                    break;
                case STBL_STATUS.DOWNLOADING:
                    statusString = MainForm.GetTranslation("ReflashDownloading");
                    break;
                case STBL_STATUS.ERASING:
                    statusString = MainForm.GetTranslation("ReflashErasing");
                    break;
                case STBL_STATUS.ERROR_STATUS:
                    statusString = MainForm.GetTranslation("ReflashStatusError");
                    break;
                case STBL_STATUS.INITIALIZING:
                    statusString = MainForm.GetTranslation("ReflashInitializing");
                    break;
                case STBL_STATUS.LOADING_MAP_FILE:
                    statusString = MainForm.GetTranslation("ReflashLoadingMapFile");
                    break;                
                case STBL_STATUS.LOAD_IMAGE_FILE:
                    statusString = MainForm.GetTranslation("ReflashLoadingImageFile");
                    break;
                case STBL_STATUS.VERIFYING:
                    statusString = MainForm.GetTranslation("ReflashVerifying");
                    break;
            };
            m_progressControl.Operation = statusString;
            Application.DoEvents();
        }

        // Main button to move across the steps of the reflash
        private void btnNext_Click(object sender, EventArgs e)
        {
            
            // First click, at step 0 = we are in ManualReflashInfo
            if (m_currentStep == Step.ManualReflashInfo)
            {
                // Manual mode: the user has already started the bootloader, so this only opens the
                // bootloader link and reads chip info. The page does not advance on failure.
                STBL_RETURN ret = this.StartCommunication();
                if (ret != STBL_RETURN.SUCCESS)
                {
                    DisplayError(ret);
                }
                else
                {
                    // move to FormReflash.Step.ImageSelection;
                    DisplayStep(Step.ImageSelection);
                    btnNext.Text = MainForm.GetTranslation("ReflashReflash");
                }
            }
            // Second click, at step 1 = we are in image selection and want to start reflash
            else if (m_currentStep == Step.ImageSelection)
            {
                // do not proceed without image file
                if (!File.Exists(m_imageSelectionControl.Filename))
                {
                    // The file name may come from stale settings, so its existence is checked on
                    // each click.
                    MessageBox.Show(MainForm.GetTranslation("FileNotFound"), 
                        MainForm.GetTranslation("DlgERROR"),
                        MessageBoxButtons.OK, 
                        MessageBoxIcon.Error, 
                        MessageBoxDefaultButton.Button1);
                    return;
                }
                // do not proceed with an image that is not meant for the detected HTS (its file
                // name only, as ImageSelection checks it)
                if (m_detectedHTS != null && !m_detectedHTS.IsFirmwareFileAllowed(Path.GetFileName(m_imageSelectionControl.Filename)))
                {
                    // Returns to the image page without touching the port, so the user can pick
                    // another file.
                    m_imageSelectionControl.ShowUnsupportedFileMessage();
                    return;
                }
                // Save the last firmware selected
                Properties.Settings.Default.LastFirmwareFile = m_imageSelectionControl.Filename;

                // In automatic mode the bootloader link only opens now. A failure has already been
                // reported and leaves the user on the image page.
                if (m_automaticBootLoaderActivation)
                {
                    if (!StartBootLoaderAndConnect())
                    {
                        return;
                    }
                }

                // Buttons are disabled before the progress page appears because the DoEvents calls
                // during SendFile would otherwise let a second click or a close re-enter.
                btnNext.Enabled = false;
                btnNext.Visible = false;
                btnFinish.Enabled = false;
                btnNext.Text = MainForm.GetTranslation("ReflashReflash");
                m_progressControl.Filename = m_imageSelectionControl.Filename;
                DisplayStep(Step.Progress);
                m_isProgramming = true;

                // Launch Erase, Download and Check operation
                STBL_RETURN ret = m_reflash.SendFile(m_imageSelectionControl.Filename, 
                    m_imageSelectionControl.KeepUserSettings, 
                    m_imageSelectionControl.KeepFactorySettings);
                // After a failed download only Close stays usable, because Next remains disabled.
                if (ret != STBL_RETURN.SUCCESS)
                {
                    UpdateStatus(STBL_STATUS.ERROR_STATUS);
                    m_isProgramming = false;
                    btnFinish.Enabled = true;
                    btnNext.Enabled = false;
                    this.DisplayStep(Step.EndOfReflash);
                    return;
                }

                // Wait for end of delete and check operations
                for (int i = 0; i < 100; i++)
                {
                    // 100 passes of 10 ms give about one second of pause, and the UI keeps pumping
                    // messages during it.
                    Thread.Sleep(10);
                    Application.DoEvents();
                }

                // Do post sent operations
                try
                {
                    // The device is reached again through the shell after flashing. It must report
                    // ready within HTS_READY_TIMEOUT before any erase or reset command is sent.
                    m_shell.Open(m_COMPort, SHELL_BAUDRATE,CONNECTION_TIMEOUT_s );
                    m_shell.WaitForHTSToBeReady(HTS_READY_TIMEOUT);
                    // Each option the user did not keep is wiped explicitly: audio messages by an
                    // erase command, user settings by a reset.
                    if (!m_imageSelectionControl.KeepUserAudioMessage)
                    {
                        m_shell.SendEraseUserAudioMessage();
                    }
                    if (!m_imageSelectionControl.KeepUserSettings)
                    {
                        m_shell.SendReset();
                    }
                    m_shell.Close();
                }
                catch (Exception ex)
                {
                    // Any shell failure after a completed download still ends on the result page,
                    // with the error status and a Restart button text.
                    m_shell.Close();
                    Trace.Instance.Error(ex);
                    UpdateStatus(STBL_STATUS.ERROR_STATUS);
                    m_isProgramming = false;
                    btnFinish.Enabled = true;
                    btnNext.Text = MainForm.GetTranslation("ReflashRestart");
                    btnNext.Enabled = true;
                    this.DisplayStep(Step.EndOfReflash);
                    return;
                }

                // End of reflash
                m_reflashResultInfo.IsReflashSuccessful = true;
                // The result page is shown before the Done status so the status update lands after
                // the page switch.
                this.DisplayStep(Step.EndOfReflash);

                UpdateStatus(STBL_STATUS.DONE_STATUS);
                m_isProgramming = false;

                // allow closing the window again now that programming is over
                btnFinish.Enabled = true;

                btnNext.Text = MainForm.GetTranslation("ReflashDone");
            }
        }

        /// <summary>
        /// Opens the bootloader link and fills m_chipInfo. Both connect paths call it: the Connect
        /// click and StartBootLoaderAndConnect.
        /// </summary>
        private STBL_RETURN StartCommunication()
        {
            SerialCleaner.CleanPort(m_COMPort,FIRM_BAUDRATE);
            // The port number is taken from the name, so "COM12" gives 12. A name that leaves
            // non-digits makes int.Parse throw.
            int comPortNum = int.Parse(m_COMPort.Replace("COM", ""));
            STBL_RETURN ret = m_reflash.OpenCOMPort(comPortNum, 
                                                    FIRM_BAUDRATE, 
                                                    FIRM_COMTIMEOUT, 
                                                    m_chipInfo);
            if (ret != STBL_RETURN.SUCCESS)
            {
                return ret;
            }

            // if chip is read protected then reading user area and factory area
            // is not possible!
            if (m_chipInfo.isReadProtected)
            {
                // A read-protected chip cannot have its user or factory areas read back, so both
                // keep options are forced off before the image page is used.
                m_imageSelectionControl.KeepUserSettings = false;
                m_imageSelectionControl.KeepFactorySettings = false;
            }

            return STBL_RETURN.SUCCESS;
        }


        // Close button -- finishing the programming menu
        private void btnFinish_Click(object sender, EventArgs e)
        {
            // Closes the bootloader link first. The FormClosing handler that Close raises then
            // closes both links.
            m_reflash.CloseCOMPort();
            Close();
        }

        /// <summary>
        /// Returns false after showing its own error, so callers just stop. Any exception,
        /// including a port name that does not parse, is logged and shown here.
        /// </summary>
        private bool StartBootLoaderAndConnect()
        {
            try
            {                
                m_shell.Open(m_COMPort, SHELL_BAUDRATE, BOOTLOADER_CONNECTION_TIMEOUT_s);
                m_shell.GetSystemStatus();
                // The system status query comes first and the reflash command only after it, on a
                // link opened with the short bootloader timeout.
                m_shell.SendReflash();
                m_shell.Close();
                // trying to communicate with CM firmware task which may be not online
                //at this time therefore wait a little bit.
                Thread.Sleep(200);
                // The shell was closed above, which frees the port for the bootloader link opened
                // here.
                STBL_RETURN ret = this.StartCommunication();
                if (ret != STBL_RETURN.SUCCESS)
                {
                    DisplayError(ret);
                    return false;
                }

            }
            catch (Exception ex)
            {
                Trace.Instance.Error(ex);
                m_shell.Close();
                MessageBox.Show(ex.Message, MainForm.GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only this method and the constructor change m_currentStep, so the page shown and the
        /// step btnNext_Click acts on stay in step.
        /// </summary>
        private void DisplayStep(Step step)
        {
            // Exactly one page control is in pnlMain at a time.
            pnlMain.Controls.Clear();
            switch (step)
            {
                case Step.ManualReflashInfo:
                    pnlMain.Controls.Add(m_manualReflashInfo);
                    break;
                case Step.ImageSelection:
                    pnlMain.Controls.Add(m_imageSelectionControl);
                    break;
                case Step.Progress:
                    pnlMain.Controls.Add(m_progressControl);
                    break;
                case Step.EndOfReflash:
                    pnlMain.Controls.Add(m_reflashResultInfo);
                    break;
            }
            m_currentStep = step;
        }

        /// <summary>
        /// Covers every way of closing (title bar, Escape through CancelButton, Close button).
        /// Programming is never interrupted.
        /// </summary>
        private void FormReflash_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (m_isProgramming)
            {
                e.Cancel = true;
                return;
            }
            // Closes both links because either one may still be open, depending on where the
            // wizard stopped.
            m_shell.Close();
            m_reflash.CloseCOMPort();
        }

        /// <summary>
        /// The English text goes only to the trace. The user sees one translated generic message.
        /// Codes not listed fall to "Unexpected error.".
        /// </summary>
        private void DisplayError(STBL_RETURN ret)
        {
            string err = "";
            switch (ret)
            {
                default:
                    err = "Unexpected error.";
                    break;
                case STBL_RETURN.CMD_NOT_ALLOWED:
                    err = "The command is not allowed.";
                    break;
                case STBL_RETURN.CMD_FAIL:
                    err = "The command failed.";
                    break;
                case STBL_RETURN.CANT_OPEN_COM:
                    err = "Error while opening the serial communication.";
                    break;
                case STBL_RETURN.COM_ALREADY_OPENED:
                    err = "The serial communication over the selected port is already opened.";
                    break;
                case STBL_RETURN.NO_CON_AVAILABLE:
                    err = "No serial communication opened.";
                    break;
                case STBL_RETURN.READ_FAIL:
                    err = "Error while reading data from the serial port.";
                    break;
                case STBL_RETURN.SEND_FAIL:
                    err = "Error while sending data over the serial port.";
                    break;
                case STBL_RETURN.SUCCESS:
                    err = "No error.";
                    break;
                case STBL_RETURN.CANT_INIT_BL:
                    err = "No response from the target, the system memory bootloader was not started.";
                    break;
                case STBL_RETURN.UNREOGNIZED_DEVICE:
                    err = "The device was not recognized.";
                    break;
                case STBL_RETURN.INPUT_PARAMS_MEMORY_ALLOCATION_ERROR:
                    err = "One of the input parameters is not allocated.";
                    break;
                case STBL_RETURN.INPUT_PARAMS_ERROR:
                    err = "One of the input parameters is out of range.";
                    break;

                case STBL_RETURN.FILES_NOERROR:
                    err = "No Error.";
                    break;
                case STBL_RETURN.FILES_BADADDRESSRANGE:
                    err = "Bad file address range.";
                    break;
                case STBL_RETURN.FILES_BADFORMAT:
                    err = "Bad file format.";
                    break;
                case STBL_RETURN.FILES_BADPARAMETER:
                    err = "Bad parameter.";
                    break;
                case STBL_RETURN.FILES_FILEGENERALERROR:
                    err = "File general error.";
                    break;
                case STBL_RETURN.CUST_FILE_NOT_FOUND:
                    err = "The image file was not found";
                    break;
                case STBL_RETURN.FILES_UNEXPECTEDERROR:
                    err = "Unexpected error.";
                    break;
                case STBL_RETURN.FILES_UNABLETOOPENFILE:
                    err = "Unable to open file.";
                    break;
                case STBL_RETURN.FILES_UNABLETOOPENTEMPFILE:
                    err = "Unable to open temporary file.";
                    break;
                case STBL_RETURN.CUST_VERIFICATION_FAILED:
                    err = "Verification failed.";
                    break;
                case STBL_RETURN.CUST_MAP_FILE_NOT_FOUND:
                    err = "The map file was not found";
                    break;
            }

            // SUCCESS shows nothing, so callers may pass any result.
            if (ret != STBL_RETURN.SUCCESS)
            {
                Trace.Instance.Error(err);
                MessageBox.Show(MainForm.GetTranslation("STBL_ERROR"), MainForm.GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Wired to the form and both buttons. Typing "warning" reveals the keep options, which the
        /// constructor hides.
        /// </summary>
        private void Control_KeyPress(object sender, KeyPressEventArgs e)
        {
            m_keybuffer += e.KeyChar;
            if (m_keybuffer.EndsWith("warning"))
            {
                // In manual mode the chip is already connected, so a read-protected chip silently
                // keeps the options hidden. In automatic mode chip info is read only on Reflash,
                // and StartCommunication clears the flags then.
                if (!m_automaticBootLoaderActivation && m_chipInfo.isReadProtected)
                {
                    // keep settings not possible
                    return;
                }
                else
                {

                    // Let the user know that settings cannot be kept.
                    string message = MainForm.GetTranslation("ReflashKeepSettingNotAvailable1") + "\n"
                                   + MainForm.GetTranslation("ReflashKeepSettingNotAvailable2");
                    MessageBox.Show(message,
                                    MainForm.GetTranslation("DlgWarning"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Warning);
                }

                // Allowing selection of user settings and user messages
                m_imageSelectionControl.KeepOptionsEnabled = true;
                // The options are both enabled and made visible, because hiding alone in the
                // constructor is not what disables them.
                m_imageSelectionControl.KeepOptionsVisible = true;
            }
        }
    }
}
