/*
 * Runs the project connections' cleanup and, when it returns a log, reports and records it. A
 * non-empty log is shown in a message box truncated to 500 characters. The project is then marked
 * dirty and the designer refreshed, and the full log is written next to the project file as its
 * name plus "_CleanupLog.txt". An empty or null log changes nothing.
 */
using System.IO;

namespace IXRARIX.ControlsDesigner.Commands
{
    public class DoCleanup : IXRARIX.OpenGLDesigner.baseOpenGLCommand
    {

        public DoCleanup(OpenGLDesigner.OpenGLDesigner designer)
            : base(designer)
        {
            this._name = "DoCleanup";
            this.StatusBarName = "Run Cleanup";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
  
            string cleanupLog = Project.Project.Instance.Connections.Cleanup();
            if (!string.IsNullOrEmpty(cleanupLog))
            {
                designer.UI.ShowMessageBox("Automatic Cleanup", Common.StringHelper.TruncateLongString(cleanupLog, 500), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information, System.Windows.Forms.MessageBoxDefaultButton.Button1);
                Project.Project.Instance.IsDirty = true;
                Project.Project.Instance.UI.SetIsDirty();
                designer.RefreshDesigner();
                // Any exception while writing the log file is ignored; the dirty mark and refresh
                // already made stay in effect.
                try
                {
                    FileInfo info = new FileInfo(Project.Project.Instance.Properties.FileName);
                    File.WriteAllText(Path.Combine(info.Directory.FullName , System.IO.Path.GetFileNameWithoutExtension(info.Name) + "_CleanupLog.txt"), cleanupLog);
                }
                catch
                { }
                
            }


            // Reports success whether or not cleanup produced a log.
            return true;
        }
    }
}
