using System;
using System.Windows.Forms;

namespace Installer
{
    /// <summary>
    /// Asks for the proxy of the download center. OK writes the boxes into the ProxySettings it
    /// was given; Cancel leaves it as it was.
    /// </summary>
    public partial class Form_Proxy : Form
    {
        private ProxySettings _ps;

        public ProxySettings PS
        {
            get { return _ps; }
        }

        public Form_Proxy(ProxySettings ps)
        {
            InitializeComponent();
            _ps = ps;
            tbHost.Text = ps.Host;
            tbPort.Text = ps.Port.ToString();
            tbUserName.Text = ps.UserName;
            tbPassword.Text = ps.Password;
            tbDomain.Text = ps.Domain;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            int iPort = 0;
            int.TryParse(tbPort.Text, out iPort);
            _ps.SetProxyReferences(tbHost.Text, iPort, tbUserName.Text, tbPassword.Text, tbDomain.Text);
        }
    }
}
