/*
 * Describes one column of a space configuration, with a name, header, width, fill weight and a
 * read-only default value. It converts itself to a WinForms grid column or a DataTable column.
 */
using System.Data;
using System.Windows.Forms;


namespace IXRARIX.BaseDesigner.Project
{
    public interface ISOOSpaceConfigurationColumn
    {
        string DefaultValue { get; }
        float FillWeight { get; set; }
        string HeaderText { get; set; }
        string Name { get; set; }
        int Width { get; set; }

        DataGridViewColumn GetDataGridViewColumn();
        DataColumn GetDataColumn();
        SOOSpaceConfigurationColumn Clone();
        bool Equals(object obj);
    }
}
