/*
 * PDF is a rectangle entity that also carries a page image, its file name and a page number.
 */
#region Using Directives
using System.Drawing;
#endregion

namespace IXRARIX.BaseDesigner.Drawing;

public class PDF : Rectangle
{
    public PDF(int id) : base(id) { }

    private PDF() : base() { }

    public Image File { get; set; }

    public string Filename { get; set; }

    public int PageNumber { get; set; }
}
