using System.Windows.Forms;

namespace HTS62_Programming_Tool
{
    public partial class ReflashInfo : UserControl
    {
        /// <summary>
        /// Both pictures share one position; the setter keeps exactly one of them visible and sets
        /// the matching translated text.
        /// </summary>
        bool m_isReflashSuccessful;
        public bool IsReflashSuccessful
        {
            set
            {
                m_isReflashSuccessful = value;

                if (m_isReflashSuccessful)
                {
                    textInfo.Text = MainForm.GetTranslation("ReflashIsSuccessfull");

                    pictureFail.Visible = false;
                    pictureOK.Visible = true;
                }
                else
                {
                    textInfo.Text = MainForm.GetTranslation("ReflashFailed");

                    pictureFail.Visible = true;
                    pictureOK.Visible = false;
                }
            }
            get { return m_isReflashSuccessful; }
        }

        public ReflashInfo()
        {
            InitializeComponent();
            
            // Goes through the setter so a new control starts in the failed state, with its text
            // and icon set.
            IsReflashSuccessful = false;
        }
   }
}
