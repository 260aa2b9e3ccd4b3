/*
 * Encrypts one file into another with a key the user types. Starting the command runs Execute,
 * which asks for an input file and then an output path, prompts for the key, and passes all three
 * to the helper's EncryptFile. The result appears as a toast note, and the command then reports a
 * Ready status.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;

using IXRARIX.BaseDesigner.Commands;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.DesignerClasses;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Encrypt File")]
    public class DebugEncryptFile : baseOpenGLCommand
    {
        public DebugEncryptFile(OpenGLDesigner designer) : base(designer)
        {
            _id = 55;
            _name = "DebugEncryptFile";
            _shortcutKey = "tl";

            StatusBarName = "ENCRYPT FILE";
        }
        public override void Start()
        {
            Execute();
        }
        public override bool Execute()
        {
            Tuple<string, string> files = GetInputOutputFiles();
            // Null means a file dialog was cancelled, so the command stops with false and raises
            // no status change.
            if(files == null)
            {
                return false;
            }
            using (frmGenericTextEntry frm = new frmGenericTextEntry("Enter key", ""))
            {
                if(frm.ShowDialog() == DialogResult.OK)
                {
                    if(FileObfuscationHelper.EncryptFile(files.Item1, files.Item2, frm.Value))
                    {
                        designer.UI.ShowToastNote("encrypt successful", false);
                    }
                    else
                    {
                        designer.UI.ShowToastNote("encrypt failed",false);
                    }
                }
            }
            // Reached whether the key prompt was cancelled or encryption failed, so Execute
            // returns true in every case once both files are chosen.
            RaiseCommandStatusChanged(BaseCommand.StatusTypes.Ready, string.Format("EncryptedFile"));
            return true;
        }
        Tuple<string,string> GetInputOutputFiles()
        {
            using (OpenFileDialog frm = new OpenFileDialog())
            {
                // The save dialog opens only after an input file is picked.
                if (frm.ShowDialog(designer) == DialogResult.OK)
                {
                    using (SaveFileDialog frm2 = new SaveFileDialog())
                    {
                        if(frm2.ShowDialog(designer) == DialogResult.OK)
                        {
                            return new Tuple<string, string>(frm.FileName, frm2.FileName);
                        }
                    }
                }
            }

            return null;
        }
    }   
    
}
