/*
 * Takes one file, either from an open-file dialog in Execute or as a path passed to
 * QuickComboImport, and sends it by extension to the matching importer. CAD drawings go to
 * ImportCAD, visual exports go to ImportVisual, pathway files go to the products tool box panel,
 * and anything else goes to PlaceImageOrPacket. Each importer command created here gets the
 * designer's status handler attached, so its messages reach the same place as this command's.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IXRARIX.OpenGLDesigner;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.ControlsDesigner.DesignerClasses;
using IXRARIX.ControlsDesigner.SidePanels;
using IXRARIX.BaseDesigner.DesignerClasses;

namespace IXRARIX.ControlsDesigner.Commands
{
    class ComboImport : baseOpenGLCommand
    {
        public ComboImport(OpenGLDesigner.OpenGLDesigner designer)
            : base(designer)
        {
            _id = 24;
            _name = "ComboImport";
            _shortcutKey = "i";

            this.StatusBarName = "COMBO IMPORT";
        }

        public override bool HandleMouseDown(MouseEventArgs e)
        {
            return base.HandleMouseDown(e);
        }

        public override bool HandleMouseDblClick(MouseEventArgs e)
        {
            return base.HandleMouseDblClick(e);
        }

        void ImportFile(string filename)
        {
            // The extension is lowercased and matched with Contains, so ".DWG" and ".dxf" both
            // take the CAD branch.
            string extension = Path.GetExtension(filename).ToLower();

            if (extension.Contains("dxf") || extension.Contains("dwg"))
            {
                ImportCAD cmd = new ImportCAD(this.OGdesigner);
                cmd.OnCommandStatusChanged += this.OGdesigner.CurrentCommand_OnCommandStatusChanged;
                cmd.QuickCadImport(filename);
            }
            else if (extension.Contains("bin") || extension.Contains("vlc"))
            {
                ImportVisual cmd = new ImportVisual(this.OGdesigner);
                cmd.OnCommandStatusChanged += this.OGdesigner.CurrentCommand_OnCommandStatusChanged;
                cmd.QuickImport(filename);
            }
            else if (extension.Contains("psa"))
            {
                // The pattern match imports only when the tool box panel is a
                // ProductsToolBoxPanel; with any other panel the file is ignored.
                if (this.designer.ToolBoxPanel is ProductsToolBoxPanel pProductsToolBoxPanel)
                    pProductsToolBoxPanel.ImportPathwayProducts(filename);
            }
            else
            {
                // Files picked under the PDF filter land here, since no earlier branch tests for
                // pdf. Only this branch makes its command the designer's current command before
                // importing.
                PlaceImageOrPacket cmd = new PlaceImageOrPacket(this.OGdesigner);
                cmd.OnCommandStatusChanged += this.OGdesigner.CurrentCommand_OnCommandStatusChanged;
                this.OGdesigner.SetCurrentCommand(cmd);
                cmd.QuickImageImport(filename);
            }
        }

        public void QuickComboImport(string filename)
        {
            ImportFile(filename);
        }
        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.Title = "Select File";
                ofd.Multiselect = false;

                ofd.Filter = "PDF|*.pdf"
                    + "|CAD File|*.dwg;*.dxf"
                    + "|Visual Export|*.bin; *.vlc"
                    + "|Image File|*.bmp;*.jpg;*.jpeg;*.png;*.tif;*.tiff";

                // Because && short-circuits, VerifyFileFilter is evaluated only after the user
                // pressed OK.
                if (ofd.ShowDialog() == DialogResult.OK
                    && OpenFileDialogResultVerification.VerifyFileFilter(ofd))
                {
                    ImportFile(ofd.FileName);
                }
            }

            // Execute returns false on every path, whether or not a file was imported.
            return false;
        }
    }
}
