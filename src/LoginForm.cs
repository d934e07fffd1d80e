/*
 * Login window that fills in stored credentials on load, checks and authenticates what the user
 * types through LoginService, then saves the credentials and raises LoginSuccess with the user
 * name. The service is created in the constructor, so it exists before the Load handler uses it.
 * The password box's right icon switches masking on and off.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using DRAMEVAN.Services;
using Guna.UI2.WinForms; // using namespace của Guna.UI2

namespace DRAMEVAN
{
    public partial class LoginForm : Form
    {
        private readonly LoginService _loginService;
        private Guna2BorderlessForm borderlessForm;
        private Guna2GradientPanel bgPanel;
        private TableLayoutPanel tlpCenterLayout;
        private Guna2ControlBox btnClose;
        private Guna2ControlBox btnMin;
        private Guna2ShadowPanel cardPanel;
        private Guna2TextBox txtUserName;
        private Guna2TextBox txtPassword;
        private Guna2Button btnLogin;

        private bool _passVisible = false;
        /// <summary>
        /// Raised only after authentication succeeds and the credentials are saved, with the
        /// entered user name. The form does not close itself.
        /// </summary>
        public event Action<string>? LoginSuccess;

         
        public LoginForm()
        {
            InitializeComponent();
            _loginService = new LoginService();
        }

        private void LoginForm_Load(object? sender, EventArgs e)
        {
            // The boxes are filled only when the service reports stored credentials. Otherwise the
            // placeholders stay.
            if (_loginService.TryReadCredentials(out var userName, out var password))
            {
                txtUserName.Text = userName;
                txtPassword.Text = password;
            }
        }

        private async void BtnLogin_Click(object? sender, EventArgs e)
        {
            // Disabling the whole form blocks repeat clicks while the login is awaited. The
            // finally block enables it again on every path.
            this.Enabled = false;
            try
            {
                await LoginAsync();
            }
            finally
            {
                this.Enabled = true;
            }
        }

        private async Task LoginAsync()
        {
            try
            {
                // Null or empty fields stop here before any service call. Text made only of spaces
                // still passes.
                if (string.IsNullOrEmpty(txtUserName.Text) || string.IsNullOrEmpty(txtPassword.Text))
                {
                    MessageBox.Show("Please enter user name and password");
                    return;
                }

                var success = await _loginService.AuthenticateUserAsync(txtUserName.Text, txtPassword.Text);
                
                if (!success)
                {
                    MessageBox.Show("Username or password incorrect");
                    return;
                }

                // Saving happens only after a successful check, so a failed attempt leaves stored
                // credentials unchanged.
                _loginService.SaveCredentials(txtUserName.Text, txtPassword.Text);
                LoginSuccess?.Invoke(txtUserName.Text);

            }
            catch (Exception ex)
            {
                // Exceptions from authentication or saving are shown here instead of escaping the
                // async void click handler.
                MessageBox.Show($"Login failed: {ex.Message}");
            }
        }

        private void BtnTogglePass_Click(object? sender, EventArgs e)
        {
            _passVisible = !_passVisible;
            // '\0' turns masking off so the text shows, and the icon changes to match.
            txtPassword.PasswordChar = _passVisible ? '\0' : '●';
            txtPassword.IconRight = _passVisible ? DRAMEVAN.Resource.visible : DRAMEVAN.Resource.hide;
        }
    }
}
