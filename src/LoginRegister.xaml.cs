/*
 * Window for both registration and login. On load it fills combo with class names from the server.
 * Choosing a class past index 27 shows a panel where studies fetched for that class can be moved
 * between libo and libo_Copy. Register builds the full name and the study list and sends them with
 * the hashed password. Login writes the login file through CommonUsed and closes the window when
 * it succeeds.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace HWShareWPF
{
    public partial class LoginRegister : Window
    {
        public LoginRegister()
        {
            InitializeComponent();
        }

        private void InitComponent(object sender, RoutedEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            String klassies = cu.ReadClassesFromSSLZennenix();
            // Each ';'-separated piece, including any empty one, becomes one combo entry.
            String[] array = klassies.Split(";".ToCharArray());
            foreach(String klasnaam in array)
            {
                combo.Items.Add(klasnaam);
            }
        }

        private void CheckForSecondPhase(object sender, SelectionChangedEventArgs e)
        {
            // Above index 27 the study panel is shown and libo is refilled; at 27 or below the
            // panel is only hidden, and libo_Copy keeps its contents.
            if (combo.SelectedIndex > 27)
            {
                gridpanel.Visibility = Visibility.Visible;
                CommonUsed cu = new CommonUsed();
                String[] items = cu.ReadStudiesFromSSLZennenix(combo.SelectedItem.ToString());
                libo.Items.Clear();
                foreach(String item in items)
                {
                    libo.Items.Add(item);
                }
            }
            else
            {
                gridpanel.Visibility = Visibility.Hidden;
            }
        }

        private void AddThingy(object sender, RoutedEventArgs e)
        {
            // ItemCollection accepts duplicates, so the same study can be added more than once.
            libo_Copy.Items.Add(libo.SelectedItem);
        }

        private void RemoveThingy(object sender, RoutedEventArgs e)
        {
            libo_Copy.Items.Remove(libo_Copy.SelectedItem);
        }

        private void Register(object sender, RoutedEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            String result = "";
            // An infix gets a space on both sides, so first name A, infix van and last name B give
            // "A van B"; without an infix the first and last name are joined directly.
            if (tusvoeg.Text.Length > 0)
            {
                result = " " + tusvoeg.Text + " ";
            }
            else
            {
                result = "";
            }

            String heeftvakken = "";
            if (combo.SelectedIndex > 27)
            {
                int count = libo_Copy.Items.Count;
                String ret = "";
                for (int i = 0; i < count; i++)
                {
                    ret = ret + libo_Copy.Items.GetItemAt(i) + ";";
                }
                // Joins the chosen studies with ';' and removes the trailing separator, so X and Y
                // give "X;Y"; an empty list stays an empty string.
                heeftvakken = ret.Length > 0 ? ret.Remove(ret.Length-1) : ret;
            }
            else
            {
                // Classes at index 27 or below send the literal text NULL as the study list.
                heeftvakken = "NULL";
            }

            // The combo's selected index is sent as klasid, so the server's class IDs are expected
            // to follow the order of the class list.
            Boolean results = cu.RegisterWithZennenix(vnaam.Text + result + anaam.Text, llnummer.Text, combo.SelectedIndex, cu.CalculateMD5Hash(wachtwoord.Password), heeftvakken);
            if (results == true)
            {
                MessageBox.Show("Je bent nu geregistreerd. Je kunt nu inloggen met je opgegeven gebruikersnaam en wachtwoord.", "Geregistreerd!");
            }
            else
            {
                MessageBox.Show("Er is een fout opgetreden. Meld deze code aan een van de beheerders: 0028.", "Fout");
            }
        }

        private void Login(object sender, RoutedEventArgs e)
        {
            CommonUsed cu = new CommonUsed();
            Boolean stay = false;
            if (Stay.IsChecked == true)
            {
                stay = true;
            }
            // On failure the window stays open and no message is shown.
            Boolean check = cu.LoginToZennenixServers(username.Text, password.Password, stay);
            if (check == true)
            {
                this.Close();
            }
        }
    }
}
