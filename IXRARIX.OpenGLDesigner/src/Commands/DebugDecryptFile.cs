/*
 * Lets the user pick an input file and an output path, asks for a key, and decrypts the input into
 * the output. A toast reports whether the decrypt call returned true.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Decrypt File")]
    public class DebugDecryptFile : baseOpenGLCommand
    {
        public DebugDecryptFile(OpenGLDesigner designer) : base(designer)
        {
            _id = 55;
            _name = nameof(DebugDecryptFile);
            _shortcutKey = "tl";
            StatusBarName = "DECRYPT FILE";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            var files = GetInputOutputFiles();
            if (files == null)
            {
                // False is returned here without raising a status change, unlike the other exits.
                return false;
            }
            using (var dlg = new frmGenericTextEntry("Enter key", ""))
            {
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // Passes the two paths in order: input first, output second.
                    if (FileObfuscationHelper.DecryptFile(files.Item1, files.Item2, dlg.Value))
                    {
                        designer.UI.ShowToastNote("decrypt successful", false);
                    }
                    else
                    {
                        designer.UI.ShowToastNote("decrypt failed", false);
                    }
                }
            }
            // Raised after any dialog result, including cancelling the key prompt.
            RaiseCommandStatusChanged(StatusTypes.Completed, string.Format("DecryptedFile"));
            return true;
        }

        /// <summary>
        /// Returns null if either dialog is cancelled. The save dialog is shown only after an input
        /// file has been chosen.
        /// </summary>
        private Tuple<string, string> GetInputOutputFiles()
        {
            using (var inputDialog = new OpenFileDialog())
            {
                if (inputDialog.ShowDialog(designer) == DialogResult.OK)
                {
                    using (var outputDialog = new SaveFileDialog())
                    {
                        if (outputDialog.ShowDialog(designer) != DialogResult.OK)
                        {
                            return null;
                        }
                        return new Tuple<string, string>(inputDialog.FileName, outputDialog.FileName);
                    }
                }
            }
            return null;
        }
    }
}
