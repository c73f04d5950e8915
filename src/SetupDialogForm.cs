using System;
using System.Windows.Forms;

namespace ASCOM.UniversalMeade
{
    /// <summary>
    /// The setup dialog that Telescope.SetupDialog opens: the serial port of the mount.
    /// </summary>
    public partial class SetupDialogForm : Form
    {
        public SetupDialogForm()
        {
            InitializeComponent();
            comboBoxComPort.Items.AddRange(SerialComm.ports);
            comboBoxComPort.Text = Properties.Settings.Default.ComPort;
        }

        /// <summary>
        /// Stores the port in the settings and in SerialComm. A failed connect on the new port is
        /// reported once.
        /// </summary>
        private void cmdOK_Click(object sender, EventArgs e)
        {
            Properties.Settings.Default.ComPort = comboBoxComPort.Text;
            Properties.Settings.Default.Save();
            SerialComm.port(comboBoxComPort.Text);
            SerialComm.mShowNextConnectException = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Nothing is stored; Telescope reloads the settings.
        /// </summary>
        private void cmdCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
