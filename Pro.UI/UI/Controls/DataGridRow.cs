namespace Pro.UI.Controls
{
    /// <summary>The row of the program's data grids.</summary>
    public class DataGridRow : System.Windows.Controls.DataGridRow
    {
    }
}
