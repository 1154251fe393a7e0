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

        public void Button_Click(object sender, RoutedEventArgs e)
        {

        }
    }
}
