using System.Windows.Forms;

namespace TallyConsoleApplication
{
    /// <summary>
    /// Base of the main window's table grids; frmTallySystem.GetGridView returns the grid of a
    /// table as this type's subclass.
    /// </summary>
    public class GridView : DataGridView
    {
    }
}
