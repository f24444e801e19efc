using System;
using System.Windows.Forms;

namespace SoftwareDownloadManager
{
    /// <summary>
    /// Shows the licence terms of the QuaraTixs before the first download that installs or
    /// extracts them or builds a driver pack. Accept returns OK; Decline returns Cancel and
    /// nothing is downloaded or built.
    /// </summary>
    public partial class FormEula : Form
    {
        public FormEula()
        {
            InitializeComponent();
        }
    }
}
