using System;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Asks whether the newer version of the tool found on the server is downloaded now.
    /// Yes downloads it, No goes on with the catalog, Cancel leaves the settings unchanged.
    /// </summary>
    public partial class FormUpdate : Form
    {
        public FormUpdate()
        {
            InitializeComponent();
        }

        public FormUpdate(bool bDoNotAskAgain) : this()
        {
            this.checkBox_DoNotAskAgain.Checked = bDoNotAskAgain;
        }

        public void GetFormValues(out bool bDoNotAskAgain)
        {
            bDoNotAskAgain = this.checkBox_DoNotAskAgain.Checked;
        }
    }
}
