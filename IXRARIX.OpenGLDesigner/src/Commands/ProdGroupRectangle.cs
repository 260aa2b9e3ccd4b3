/*
 * Creates a catalog product group from a two-point rectangle. After both corners are picked and
 * neither side is zero, it asks for a catalog name, then builds a filled rectangle centered
 * between the corners plus a text label just below it. Both entities are registered with the
 * project's product group manager under that catalog and this designer's ID, added to the scene
 * and recorded for undo and redo. Cancelling the dialog cancels the command, while a zero-length
 * side or incomplete corners end it with a status message.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.BaseDesigner.ViewModifier;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Catalog Group Rectangle")]
    public class ProdGroupRectangle : Rectangle2pt
    {
        #region Constructors

        public ProdGroupRectangle(OpenGLDesigner designer) :  base(designer)
        {
            _id = 7;
            _name = "ProdGroupRectangle";
            _shortcutKey = "h2";
            StatusBarName = "CATALOG GROUP RECTANGLE";
            aColor = Color.Magenta;
            aLineStyle = new BaseDesigner.Drawing.LineStyle(2, BaseDesigner.Drawing.LineStyle.openGLStyles.SOLID);
        }

        #endregion

        #region Methods

        public override bool Execute()
        {
            #region First Rectangle

            if (pt1.Complete && pt2.Complete)
            {
                double width;
                double height;
                width = Math.Abs(pt1.Location.X - pt2.Location.X);
                height = Math.Abs(pt1.Location.Y - pt2.Location.Y);

                // A zero width or height, for example two corners with the same X, creates
                // nothing.
                if (width > 0 && height > 0)
                {

                    string classification = null;
                    using (frmEnterProdGroupCat dialog = new frmEnterProdGroupCat())
                    {
                        // The dialog is prefilled with the last catalog used, and the catalog
                        // chosen here becomes the default for next time.
                        if (dialog.ShowForm(ProductGroupManager.lastCreatedGroupCatalog) == DialogResult.Cancel)
                        {
                            Cancel();
                            return true;

                        }

                        classification = dialog.catalog;
                        ProductGroupManager.lastCreatedGroupCatalog = dialog.catalog;
                    }

                    OGdesigner.PreviewEnd();

                    //make sure the productGroup DataSource will pick up a Dataset Change
                    Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;

                    // The rectangle's center at Z 0: corners (0,0) and (4,2) give (2,1), with
                    // width 4 and height 2.
                    Vector3 loc = new Vector3((pt1.Location.X + pt2.Location.X) / 2, (pt1.Location.Y + pt2.Location.Y) / 2, 0);


                    // Undo state is captured before the entities are created.
                    undoRedo.CreateUndo();

                    var rect =designer.EntManager.CreateRectangle(loc, width, height, aColor, aLineStyle);
                    rect.Fill = aFillStyle;
                    // The label is placed 0.2 below the rectangle's lower-left corner; for the
                    // example above that is (0,-0.2).
                    var txt = designer.EntManager.CreateText(loc + new Vector3(-width / 2, -height / 2 - 0.2, 0.0),
                        classification,
                        aColor);
                    // Keeps the font family and style, but sets the size to the entity manager's
                    // product label height.
                    txt.Font = new Font(txt.Font.FontFamily, designer.EntManager.ProductLabelHeight,txt.Font.Style);
                    
                    Project.Project.Instance.ProdGroupManager.AddNewBoundary(rect, txt, classification, designer.DesignerID);
                    OGdesigner.SceneAdd(
                        new Entity[] {rect, txt},true);

                    selectedEntities.Clear();

                    selectedEntities.Add(rect);
                    selectedEntities.Add(txt);
                    // Both entities are selected, so redo covers the rectangle and its label
                    // together.
                    undoRedo.CreateRedo(selectedEntities);
                    CreateUndoItem();
                    RaiseCommandStatusChanged(StatusTypes.Finish,
                        string.Format("{2} - Created Catalog Group {0} by {1}", rect.Width, rect.Length, StatusBarName));
                }
                else
                {
                    RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Catalog Group not created, 0 length side", StatusBarName));
                }
            }
            #endregion
            else
            {
                OGdesigner.PreviewEnd();
                RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Canceled", StatusBarName));
            }

            OGdesigner.Draw();
            return true;
        }

        #endregion
    }
}
