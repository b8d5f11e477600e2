/*
 * A DataGridView that owns a components container, which is disposed along with it. The
 * constructor that takes a container adds the grid to that container, so disposing the container
 * also disposes the grid.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace TallyConsoleApplication
{
    public class ResourceIOGridView : System.Windows.Forms.DataGridView
    {
        private IContainer components = null;

        public ResourceIOGridView()
        {
            InitializeComponent();
        }

        public ResourceIOGridView(IContainer container)
        {
            // The grid is added to the owner's container before its own components are created.
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion

    }
}
