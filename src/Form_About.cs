using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

namespace Installer
{
    public partial class Form_About : Form
    {
        public Form_About()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnLoad.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The EventArgs.</param>
        private void Form_About_Load(object sender, EventArgs e)
        {
            // Get Assembly informations
            Assembly AssInfo = Assembly.GetExecutingAssembly();

            // Gets the assembly title
            object[] obj = AssInfo.GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
            // Each attribute must be declared on the assembly, or the [0] index throws.
            var oTitle = (AssemblyTitleAttribute)obj[0];

            // Gets the assembly description
            object[] obj2 = AssInfo.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
            var oDescription = (AssemblyDescriptionAttribute)obj2[0];

            // Gets the assembly company
            object[] obj3 = AssInfo.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
            var oCompany = (AssemblyCompanyAttribute)obj3[0];

            // Gets the copyright
            object[] obj4 = AssInfo.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            var oCopyright = (AssemblyCopyrightAttribute)obj4[0];

            // Gets the assembly product
            object[] obj5 = AssInfo.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            var oProduct = (AssemblyProductAttribute)obj5[0];

            // Get the version
            System.Version ver = AssInfo.GetName().Version;

            //
            // Assign to the controls
            this.lblProductName.Text = oProduct.Product;
            this.lblAppDescriptionVer.Text = oDescription.Description + " - Ver. " + ver;
            this.lblCopyright.Text = oCopyright.Copyright;
        }

    }
}//NameSpace
