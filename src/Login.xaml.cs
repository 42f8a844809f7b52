/*
 * Handles sign-in for the application. The constructor fills in the credentials saved in the user
 * settings, a click on the login button posts them as a form to the configured server, and a
 * success response stores them in `Repository` and opens `MainWindow`. The "remember me" box
 * decides whether the typed username and a DPAPI-protected copy of the password are written back
 * to the settings or cleared. The password is encrypted for the current Windows user, so
 * `ProtectPassword` and `UnprotectPassword` must be used as a pair.
 */
using Registry_Management.Models;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MessageBox = System.Windows.MessageBox;
using Registry_Management.Utils;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Registry_Management;

/// <summary>
/// Interaction logic for Login.xaml
/// </summary>
public partial class Login : Window
{
    private Repository _repository;
    /// <summary>
    /// Checked before every login request so that no POST is sent while offline.
    /// </summary>
    private readonly NetworkConnectivityChecker _connectivityChecker;
    public Login()
    {
        InitializeComponent();

        _connectivityChecker = new NetworkConnectivityChecker();

        // A non-empty saved username is taken to mean "remember me" was on last time, so the
        // password is decrypted and the box is re-checked.
        if (Properties.Settings.Default.username != string.Empty)
        {
            UsernameTextBox.Text = Properties.Settings.Default.username;
            PasswordTextBox.Password = UnprotectPassword(Properties.Settings.Default.password);
            RememberMeCheckBox.IsChecked = true;
        }
    }

    private async void LoginButton_Click(object sender, RoutedEventArgs e)
    {
        Cursor = Cursors.Wait;
        // Both values are trimmed, so a password with leading or trailing spaces is sent and saved
        // without them.
        var username = UsernameTextBox.Text.Trim();
        var password = PasswordTextBox.Password.Trim();

        try
        {
            if (await LoginTask(username, password))
            {
                // Created before the Remember-me block rewrites the settings, so that Repository
                // reads the typed credentials.
                MainWindow mainWindow = new MainWindow();
                if (RememberMeCheckBox.IsChecked == true)
                {
                    Properties.Settings.Default.username = username;
                    Properties.Settings.Default.password = ProtectPassword(password);
                    Properties.Settings.Default.Save();
                }
                else
                {
                    // Clearing both settings stops the next start from pre-filling the form.
                    Properties.Settings.Default.username = "";
                    Properties.Settings.Default.password = "";
                    Properties.Settings.Default.Save();
                }

                // The main window is shown before this one closes; under WPF's default shutdown
                // mode, closing the last open window would end the application.
                mainWindow.Show();
                Close();
            }
            else
            {
                MessageBox.Show("Λάθος όνομα χρήστη ή κωδικός πρόσβασης.");
            }
        }
        catch (Exception)
        {
            // Any exception from `LoginTask`, such as a failed HTTP request or a bad server URI,
            // ends up here rather than in the wrong-credentials branch.
            MessageBox.Show("Υπήρξε κάποιο σφάλμα.");
        }
        finally
        {
            Cursor = Cursors.Arrow;
        }
    }

    /// <summary>
    /// Encrypts with DPAPI in `CurrentUser` scope, so only the same Windows account can decrypt the
    /// result. Base64 turns the bytes into a string that fits in a string setting. A null or empty
    /// password is returned unchanged.
    /// </summary>
    private static string ProtectPassword(string password)
    {
        if (string.IsNullOrEmpty(password))
            return password;
        var data = ProtectedData.Protect(Encoding.UTF8.GetBytes(password), null, DataProtectionScope.CurrentUser);
        return Convert.ToBase64String(data);
    }

    /// <summary>
    /// Returns the stored value unchanged if it is not Base64 or fails to decrypt, for example when
    /// it was saved by another Windows user. This way a bad setting never stops the window from
    /// opening.
    /// </summary>
    private static string UnprotectPassword(string stored)
    {
        if (string.IsNullOrEmpty(stored))
            return stored;
        try
        {
            var data = ProtectedData.Unprotect(Convert.FromBase64String(stored), null, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(data);
        }
        catch (FormatException)
        {
            return stored;
        }
        catch (CryptographicException)
        {
            return stored;
        }
    }

    private void UIElement_OnMouseDown(object sender, MouseButtonEventArgs e)
    {
        // Only a left-button press starts dragging the window.
        if (e.ChangedButton == MouseButton.Left)
            DragMove();
    }

    private void MinimizeButton_Click(object sender, RoutedEventArgs e)
    {
        WindowState = WindowState.Minimized;
    }

    private void CloseButton_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    /// <summary>
    /// Returns false on no connection or a non-success status; a request that fails throws to the
    /// caller, which shows it as an error rather than as a wrong password.
    /// </summary>
    public async Task<bool> LoginTask(string username, string password)
    {
        if (!_connectivityChecker.IsConnectedToInternet())
        {
            MessageBox.Show("Δεν υπάρχει διαθέσιμη σύνδεση στο διαδίκτυο. Ελέγξτε τη σύνδεση σας και δοκιμάστε ξανά.");
            return false;
        }
        // Create the POST request content
        var content = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "email", username },
                    { "password", password }
                });
        // The callback accepts a server certificate only when validation reported no SSL policy
        // errors.
        var handler = new HttpClientHandler()
        {
            ServerCertificateCustomValidationCallback = (sender, cert, chain, sslPolicyErrors) =>
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            }
        };
        // Create an HttpClient
        using HttpClient client = new HttpClient(handler);
        // The login endpoint setting is a relative path, resolved against this base address.
        client.BaseAddress = new Uri(Properties.Settings.Default.server);
        // Send POST request
        HttpResponseMessage response = await client.PostAsync(Properties.Settings.Default.login_end_point, content);
        string responseBody = await response.Content.ReadAsStringAsync();

        if (response.IsSuccessStatusCode)
        {
            // The credentials are stored only after a success status, so later `Repository` calls
            // use ones the server accepted.
            Repository.SetCredentials(username, password);
            return true;
        }
        return false;
    }

    private void TextBlock_MouseDown(object sender, MouseButtonEventArgs e)
    {
        // Opens the forgot-password window and closes the login window.
        var passwordRestorationPage = new ForgotPasswordWindow();
        passwordRestorationPage.Show();
        Close();
    }
}
