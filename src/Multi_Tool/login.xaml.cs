/*
 * Signs in to the cloud service. On button click it posts the values of the two password boxes as
 * form fields. When the server replies without an HTTP error, it stores the reply text as Token
 * and closes the dialog with a true result.
 */
using Multi_Tool.Properties;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace Multi_Tool
{
    /// <summary>
    /// Логика взаимодействия для login.xaml
    /// </summary>
    public partial class Login : Window
    {
        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The cloud's sign-in token, set once the server accepts the pair.
        /// </summary>
        public string Token { get; private set; }

        public void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Any body the server returns is taken as the token. Only WebException is
                    // caught, and its message is shown under the server-error title.
                    byte[] answer = client.UploadValues(Settings.Default.ServerUrl + "cloud/login", new NameValueCollection { { "login", LoginTextBox.Password }, { "password", PasswordTextBox.Password } });
                    Token = Encoding.UTF8.GetString(answer);
                }
                DialogResult = true;
            }
            catch (WebException ex)
            {
                MessageBox.Show(ex.Message, new Utils().ResToCode("m_servererror"));
            }
        }
    }
}
