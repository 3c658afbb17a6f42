/*
 * Lets the user pick a carephone model, edit one text field per programming step on tabs built
 * from that model's HTSCarephoneManager, and open, save or print those values; it also reads and
 * updates a connected unit through the shared SerialController. Selecting a model creates a new
 * manager and calls BuildTabs, which refills m_fields and the language menu. A successful open or
 * save and each language change also rebuild through BuildTabs, so m_fields always matches the
 * visible tabs. The chosen port, model and language go into Properties.Settings as they change and
 * are written when the form closes. Printing copies field values into m_printSteps and pages
 * through them with m_printIndex.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.IO.Ports;
using System.Resources;
using System.Windows.Forms;
using HTS62_Programming_Tool.controls;

namespace HTS62_Programming_Tool
{
    /// <summary>
    /// Main window: the carephone model, its tabs with one field per step, the display language
    /// and the settings file (open, save, print); the connected unit (version, date and time,
    /// reflash).
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// The English string table, MainForm.resx.
        /// </summary>
        private static readonly ResourceManager g_strings = new ResourceManager(typeof(MainForm));

        /// <summary>
        /// Null until a model is selected. A new instance replaces it on model selection or a
        /// successful open, while a language change alters it in place.
        /// </summary>
        private HTSCarephoneManager m_manager;
        /// <summary>
        /// Holds the fields of every tab in build order. BuildTabs clears and refills it, and save,
        /// print and language change take their values from it.
        /// </summary>
        private List<HTSProgrammingField> m_fields = new List<HTSProgrammingField>();
        /// <summary>
        /// Shared by every field's label, so it is kept across tab rebuilds.
        /// </summary>
        private ToolTip m_toolTip = new ToolTip();
        /// <summary>
        /// True only while SelectCarephone runs with keepManager, so the SelectedIndexChanged
        /// handler returns without replacing m_manager or rebuilding the tabs.
        /// </summary>
        private bool m_selectingCarephone;
        /// <summary>
        /// Built by menuPrint_Click and walked by document_PrintPage.
        /// </summary>
        private List<StepPrintDetail> m_printSteps;
        /// <summary>
        /// Index of the next step to draw; 0 also marks the page that carries the title.
        /// </summary>
        private int m_printIndex;
        /// <summary>
        /// Set by a successful read and handed to the reflash form from the update link. A failed
        /// read keeps the old value but hides the control that shows the link.
        /// </summary>
        private HTSCarephone m_connectedHTS;

        public MainForm()
        {
            InitializeComponent();

            // The designer's texts are replaced from the string table; a key with no entry shows
            // as the key itself.
            this.Text = GetTranslation("AppTitle");
            menuFile.Text = GetTranslation("MenuFile");
            menuOpen.Text = GetTranslation("MenuOpen");
            menuSave.Text = GetTranslation("MenuSave");
            menuPrint.Text = GetTranslation("MenuPrint");
            menuExit.Text = GetTranslation("MenuExit");
            menuLanguage.Text = GetTranslation("MenuLanguage");
            lblCarephone.Text = GetTranslation("CarephoneModel");
            menuManualReflash.Text = GetTranslation("MenuManualReflash");
            lblCOMPort.Text = GetTranslation("COMPort");
            btnReadUnit.Text = GetTranslation("ReadUnit");
            btnSetDateTime.Text = GetTranslation("SetDateTime");
            connectedHTSInfo.SetHeaders(GetTranslation("ConnectedUnit"), GetTranslation("UnitVersion"), GetTranslation("UnitBuild"),
                GetTranslation("UnitSerialNumber"), GetTranslation("UpdateUnit"));
            // Port errors become message boxes on this form; the handler is removed again in
            // MainForm_FormClosed.
            SerialController.Instance.RSErrorNotify += SerialController_RSErrorNotify;

            // The stored port is listed too; any name can be typed. Setting the text sets the port.
            string port = Properties.Settings.Default.COMPort;
            cbxCOMPort.Items.AddRange(SerialPort.GetPortNames());
            // An empty stored port adds no item. A stored port that is not present now is still
            // listed so it stays selectable.
            if (port != string.Empty && !cbxCOMPort.Items.Contains(port))
                cbxCOMPort.Items.Add(port);
            // When this changes the text, TextChanged passes the port to SerialController and
            // stores it again.
            cbxCOMPort.Text = port;

            // Selecting the stored model builds its manager and tabs.
            cbxCarephone.Items.AddRange(HTSCarephoneManager.GetAvailableCarephones().ToArray());
            // With keepManager false, a change of selection runs the handler, which builds the
            // manager and tabs. When no listed model has the stored CMI, nothing is selected, and
            // the check below falls back.
            SelectCarephone(Properties.Settings.Default.CarephoneType, false);
            // Falls back to the first model. The handler then stores that model's CMI over the
            // unmatched one SelectCarephone wrote. With an empty list no manager is created.
            if (cbxCarephone.SelectedIndex < 0 && cbxCarephone.Items.Count > 0)
                cbxCarephone.SelectedIndex = 0;
        }

        /// <summary>
        /// The English text for a key, or the key itself when the table has none.
        /// </summary>
        public static string GetTranslation(string key)
        {
            // Asking for the invariant culture gives the neutral (English) resources whatever the
            // UI culture is. GetString returns null for a missing key.
            string text = g_strings.GetString(key, CultureInfo.InvariantCulture);
            return text ?? key;
        }

        /// <summary>
        /// The stored display language; 0 means the current culture's.
        /// </summary>
        private string Language
        {
            get
            {
                // A stored 0 means no language has been chosen.
                int lcid = Properties.Settings.Default.Language;
                // The result is text, because the manager and the language menu compare it with
                // lcid.ToString(); for example, a stored 1031 yields "1031".
                return lcid == 0 ? Tools.GetLCIDFromCurrentCulture() : lcid.ToString();
            }
        }

        /// <summary>
        /// Selects the listed model with this CMI; with keepManager the current manager stays.
        /// </summary>
        private void SelectCarephone(byte cmi, bool keepManager)
        {
            // If the matching item is already selected, no SelectedIndexChanged fires, so the
            // current tabs and their edits stay whatever keepManager is.
            m_selectingCarephone = keepManager;
            // Every item with a matching CMI is selected in turn, so among duplicates the last one
            // wins. If none matches, the selection is unchanged.
            foreach (HTSCarephone carephone in cbxCarephone.Items)
            {
                if (carephone.Version.CMI == cmi)
                    cbxCarephone.SelectedItem = carephone;
            }
            m_selectingCarephone = false;
            // Stored even when no listed model matched.
            Properties.Settings.Default.CarephoneType = cmi;
        }

        private void cbxCarephone_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_selectingCarephone)
                return;
            HTSCarephone carephone = (HTSCarephone)cbxCarephone.SelectedItem;
            // Each selection gets a new manager. BuildTabs receives no edits, so values typed for
            // the previous model are dropped.
            m_manager = new HTSCarephoneManager(carephone, Language);
            Properties.Settings.Default.CarephoneType = carephone.Version.CMI;
            BuildTabs(null);
        }

        /// <summary>
        /// One tab per repository tab, one field per step showing its stored value or its default;
        /// edits given are put back into the new fields.
        /// </summary>
        private void BuildTabs(Dictionary<StepSubStepDefinition, string> edits)
        {
            // Kept so the same tab index is shown again if the new layout has that many tabs; it
            // is -1 when there are none.
            int selectedTab = tabControl.SelectedIndex;
            tabControl.TabPages.Clear();
            // Cleared together with the pages so it lists only the fields built below.
            m_fields.Clear();
            foreach (KeyValuePair<int, string> tab in m_manager.GetTabs())
            {
                TabPage page = new TabPage(tab.Value);
                FlowLayoutPanel panel = new FlowLayoutPanel();
                panel.Dock = DockStyle.Fill;
                panel.AutoScroll = true;
                panel.FlowDirection = FlowDirection.TopDown;
                panel.WrapContents = false;
                foreach (StepSubStepDefinition step in m_manager.GetStepsForTab(tab.Key))
                {
                    // Every step gets an HTSTextField.
                    HTSProgrammingField field = new HTSTextField();
                    field.Step = step;
                    field.Label = step.m_label;
                    m_toolTip.SetToolTip(field.GetLabel(), step.m_tooltip);
                    // InitialValue is the manager's value for the step, or the step's default when
                    // the manager has none. The label turns bold only where ActualValue differs
                    // from it.
                    field.InitialValue = m_manager.GetValue(step) ?? step.m_defaultValue;
                    // Edits passed in by a language change replace the shown value, so an unsaved
                    // edit survives and stays bold. ContainsKey finds an edit only if the rebuilt
                    // step equals the old key under StepSubStepDefinition's equality.
                    field.ActualValue = (edits != null && edits.ContainsKey(step)) ? edits[step] : field.InitialValue;
                    field.ContextMenuStrip = new ContextMenuStrip();
                    // field is declared inside the loop, so each anonymous method captures its own
                    // field and each menu item resets only its row.
                    field.ContextMenuStrip.Items.Add(GetTranslation("ResetToDefault"), null, delegate { field.ResetToDefaultValue(); });
                    panel.Controls.Add(field);
                    m_fields.Add(field);
                }
                page.Controls.Add(panel);
                tabControl.TabPages.Add(page);
            }
            if (selectedTab >= 0 && selectedTab < tabControl.TabCount)
                tabControl.SelectedIndex = selectedTab;
            // Rebuilt with the tabs so its check mark follows the stored language.
            BuildLanguageMenu();
        }

        private void BuildLanguageMenu()
        {
            menuLanguage.DropDownItems.Clear();
            foreach (int lcid in m_manager.GetAvailableLanguages())
            {
                // new CultureInfo throws for an LCID that .NET does not know.
                ToolStripMenuItem item = new ToolStripMenuItem(new CultureInfo(lcid).DisplayName);
                // Checked when it matches the stored language, or the current culture's language
                // when none is stored.
                item.Checked = lcid.ToString() == Language;
                item.Click += delegate { ChangeLanguage(lcid); };
                menuLanguage.DropDownItems.Add(item);
            }
        }

        private void ChangeLanguage(int lcid)
        {
            // Only changed fields are carried over, keyed by step, so the rebuilt fields with the
            // new language's labels keep unsaved edits.
            Dictionary<StepSubStepDefinition, string> edits = new Dictionary<StepSubStepDefinition, string>();
            foreach (HTSProgrammingField field in m_fields)
            {
                if (field.IsChanged)
                    edits[field.Step] = field.ActualValue;
            }
            // Stored before the rebuild so that Language, which BuildLanguageMenu reads, checks
            // the new entry.
            Properties.Settings.Default.Language = lcid;
            // The manager and its values stay; only the repository language changes.
            m_manager.ChangeRepositoryLanguage(lcid.ToString());
            BuildTabs(edits);
        }

        private void menuOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = GetTranslation("SettingsFileFilter");
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                // A fresh manager reads the file, so a refused file leaves the current one as it is.
                HTSCarephoneManager manager = new HTSCarephoneManager(m_manager.Carephone, Language);
                try
                {
                    manager.OpenFile(dialog.FileName);
                }
                catch (Exception ex)
                {
                    // Shows the message of whatever the manager threw; m_manager and the fields
                    // stay as they were.
                    MessageBox.Show(this, ex.Message, GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // Opening builds the file's model in the culture's language; the chosen one is put back.
                manager.ChangeRepositoryLanguage(Language);
                m_manager = manager;
                // keepManager true stops the handler from replacing the manager that has just read
                // the file with a fresh one for the file's model.
                SelectCarephone(m_manager.Carephone.Version.CMI, true);
                // No edits are passed, so the file's values become both the initial and the shown
                // values.
                BuildTabs(null);
            }
        }

        private void menuSave_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = GetTranslation("SettingsFileFilter");
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;

                // Every field's value is added, changed or not, so the saved settings cover all
                // steps on the tabs.
                m_manager.ClearSettings();
                foreach (HTSProgrammingField field in m_fields)
                    m_manager.AddSetting(field.Step, field.ActualValue);
                try
                {
                    m_manager.SaveFile(dialog.FileName);
                }
                catch (Exception ex)
                {
                    // BuildTabs is skipped, so the fields keep their values and their bold marks.
                    MessageBox.Show(this, ex.Message, GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                // The saved values become the fields' initial values.
                BuildTabs(null);
            }
        }

        private void menuPrint_Click(object sender, EventArgs e)
        {
            // Sub-step 0 is added first, so it takes the step's first slot.
            List<HTSProgrammingField> fields = new List<HTSProgrammingField>(m_fields);
            // Orders by step number, then sub-step number; for example, (2,1), (1,0), (2,0) become
            // (1,0), (2,0), (2,1).
            fields.Sort(delegate(HTSProgrammingField a, HTSProgrammingField b)
            {
                return a.Step.m_step != b.Step.m_step ? a.Step.m_step.CompareTo(b.Step.m_step) : a.Step.m_subStep.CompareTo(b.Step.m_subStep);
            });
            StepPrintDetailList list = new StepPrintDetailList();
            foreach (HTSProgrammingField field in fields)
                list.AddValue(field.Step, field.ActualValue);
            list.Sort();
            m_printSteps = list.Steps;

            // Both are disposed when the preview closes. Printing from the preview runs the same
            // handlers.
            using (PrintDocument document = new PrintDocument())
            using (PrintPreviewDialog preview = new PrintPreviewDialog())
            {
                document.DocumentName = m_manager.GenericCarephoneName;
                // Each print job, whether the preview's rendering or a print started from it,
                // raises BeginPrint, so each one starts again from the first step and the title.
                document.BeginPrint += delegate { m_printIndex = 0; };
                document.PrintPage += document_PrintPage;
                preview.Document = document;
                preview.Width = 800;
                preview.Height = 700;
                preview.ShowDialog(this);
            }
        }

        /// <summary>
        /// The model's name as title, then one line per step: its number and label, and its values
        /// one under the other.
        /// </summary>
        private void document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Fonts come from the user settings.
            Font title = Properties.Settings.Default.PrintTitle;
            Font header = Properties.Settings.Default.PrintHeader;
            Font text = Properties.Settings.Default.PrintText;
            float x = e.MarginBounds.Left;
            // Values start at 60% of the printable width; for example, a left margin of 100 and a
            // width of 650 put them at 490.
            float valueX = x + e.MarginBounds.Width * 0.6f;
            float y = e.MarginBounds.Top;

            // Only the page that begins with the first step gets the title. Every page repeats the
            // column headers.
            if (m_printIndex == 0)
            {
                e.Graphics.DrawString(m_manager.GenericCarephoneName, title, Brushes.Black, x, y);
                y += title.GetHeight(e.Graphics) * 1.5f;
            }
            e.Graphics.DrawString(GetTranslation("PrintStep"), header, Brushes.Black, x, y);
            e.Graphics.DrawString(GetTranslation("PrintValue"), header, Brushes.Black, valueX, y);
            y += header.GetHeight(e.Graphics) * 1.5f;

            while (m_printIndex < m_printSteps.Count)
            {
                StepPrintDetail step = m_printSteps[m_printIndex];
                string[] values = step.ValuesToStringArray();
                // A step takes one text line per value, and at least one line when it has no
                // values.
                float height = text.GetHeight(e.Graphics) * Math.Max(1, values.Length);
                // A step that does not fit is left for the next page, with m_printIndex still
                // pointing at it.
                if (y + height > e.MarginBounds.Bottom)
                {
                    e.HasMorePages = true;
                    return;
                }
                // The label is drawn in a box that ends 10 units left of the values and is as tall
                // as the values. A long label wraps and is cut at that height.
                e.Graphics.DrawString(step.Number + ". " + step.Label, text, Brushes.Black, new RectangleF(x, y, valueX - x - 10, height));
                e.Graphics.DrawString(string.Join("\n", values), text, Brushes.Black, valueX, y);
                // Adds half a text line between steps.
                y += height + text.GetHeight(e.Graphics) / 2;
                m_printIndex++;
            }
            // Reached only when every step has been drawn.
            e.HasMorePages = false;
        }

        private void cbxCOMPort_TextChanged(object sender, EventArgs e)
        {
            // Runs on every text change, typed or picked, so typing COM12 sets and stores COM1 on
            // the way.
            SerialController.Instance.COMPort = cbxCOMPort.Text;
            Properties.Settings.Default.COMPort = cbxCOMPort.Text;
        }

        private void SerialController_RSErrorNotify(Exception error)
        {
            MessageBox.Show(this, error.Message, GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Shows the unit's version; its model is selected for editing when there are data files for it.
        /// </summary>
        private void btnReadUnit_Click(object sender, EventArgs e)
        {
            VerCommand ver = new VerCommand();
            // No answer, or an answer without product data, hides the unit panel.
            if (!SerialController.Instance.ExecuteCmd(ver) || ver.HTSProduct == null)
            {
                connectedHTSInfo.Visible = false;
                MessageBox.Show(this, GetTranslation("UnitNoAnswer"), GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            m_connectedHTS = new HTSCarephone(ver.HTSProduct);
            connectedHTSInfo.UpdateData(m_connectedHTS);
            connectedHTSInfo.Visible = true;
            // The model is selected with keepManager false. A different model gets a new manager
            // and fresh tabs, dropping unsaved edits, while an already-selected model keeps them.
            if (HTSCarephoneManager.IsCarephoneSupported(ver.HTSProduct.CMI))
                SelectCarephone(ver.HTSProduct.CMI, false);
            else
                MessageBox.Show(this, string.Format(GetTranslation("UnitNotSupported"), ver.HTSProduct.CMI), GetTranslation("DlgWarning"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void btnSetDateTime_Click(object sender, EventArgs e)
        {
            // Only a failure is reported; success shows nothing.
            if (!SerialController.Instance.ExecuteCmd(new SetDateTimeCommand()))
                MessageBox.Show(this, GetTranslation("UnitNoAnswer"), GetTranslation("DlgERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void connectedHTSInfo_UpdateLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The automatic reflash gets the unit from the last successful read.
            Reflash(true, m_connectedHTS);
        }

        private void menuManualReflash_Click(object sender, EventArgs e)
        {
            // A manual reflash passes no unit.
            Reflash(false, null);
        }

        /// <summary>
        /// The reflash form opens the port itself, so the controller's connection is closed first.
        /// </summary>
        private void Reflash(bool automatic, HTSCarephone carephone)
        {
            SerialController.Instance.Close();
            // The port is the combo box text as it stands; the form is disposed after its modal
            // run.
            using (FormReflash form = new FormReflash(cbxCOMPort.Text, automatic, carephone))
                form.ShowDialog(this);
        }

        private void menuExit_Click(object sender, EventArgs e)
        {
            // Closing raises FormClosed, which stores the settings.
            Close();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unsubscribed so that the singleton controller no longer calls into this closed form.
            SerialController.Instance.RSErrorNotify -= SerialController_RSErrorNotify;
            // Port, model and language changes made during the session are written to disk only
            // here.
            Properties.Settings.Default.Save();
        }
    }
}
