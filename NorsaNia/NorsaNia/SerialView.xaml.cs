using System.Windows;
using System.Windows.Controls;
using WelroNex.AppCore;

namespace NorsaNia
{
    /// <summary>
    /// Takes the user's e-mail and serial number and registers them when the serial passes.
    /// </summary>
    public partial class SerialView : UserControl
    {
        /// <summary>
        /// The window that hosts this view; it closes when the view is done.
        /// </summary>
        public Window Wnd { get; set; }

        public SerialView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The vendor's key scheme is not part of this source, so no serial passes.
        /// </summary>
        public bool ChkSerial(string serial)
        {
            return false;
        }

        private void btnRegister_Click(object sender, RoutedEventArgs e)
        {
            string email = tbEmail.Text.Trim();
            string serial = tbSerial.Text.Trim();
            if (email == "" || serial == "")
            {
                MessageBox.Show("Please enter your e-mail and your serial number.", "Registration");
                return;
            }

            if (!ChkSerial(serial))
            {
                MessageBox.Show("The serial number is not valid.", "Registration");
                return;
            }

            IoRegistry.Save("sn", serial);
            IoRegistry.Save("email", email);
            IoRegistryProvider.activated = true;
            MessageBox.Show("Thank you for registering " + IoAppSettings.Product + ".", "Registration");
            Wnd.Close();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            Wnd.Close();
        }
    }
}
