using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HWShareWPF
{
    public partial class AddNote : Window
    {
        public AddNote()
        {
            InitializeComponent();
        }

        private void AddNoteThing(object sender, RoutedEventArgs e)
        {
        }
    }
}
