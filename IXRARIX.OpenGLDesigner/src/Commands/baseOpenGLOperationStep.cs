/*
 * Operation step for OpenGL commands that keeps a typed reference to its owning command and can
 * switch the mouse cursor to one loaded from a file. Cursor handles come from the project's cursor
 * cache when it has them; otherwise they are loaded through user32 from the images folder under
 * the common application path. The cursor's Tag records the file name, so asking again for the
 * current file does nothing.
 */
using System;
using System.Runtime.InteropServices;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class baseOpenGLOperationStep : IXRARIX.BaseDesigner.Commands.OperationStep
    {
        [DllImport("user32.dll")]
        private static extern IntPtr LoadCursorFromFile(string fileName);

        protected baseOpenGLCommand OGcommand;

        public baseOpenGLOperationStep(string name, string hint, baseOpenGLCommand command) : base(name, hint, command)
        {
            OGcommand = command;
        }

        public void SetCursorFromFile(string filename)
        {
            // If the file is neither cached nor present on disk, the current cursor is left
            // unchanged.
            if (CursorIcon.Tag == null || CursorIcon.Tag.ToString() != filename)
            {
                if (IXRARIX.Project.Project.Instance.Cursors != null && IXRARIX.Project.Project.Instance.Cursors.ContainsKey(filename))
                {
                    CursorIcon = new System.Windows.Forms.Cursor(IXRARIX.Project.Project.Instance.Cursors[filename]);
                    CursorIcon.Tag = filename;
                    SetCursor();
                }
            else if (System.IO.File.Exists(Project.Project.Instance.Properties.CommonApplicationPath + "DisplayResources\\Images\\" + filename))
                {
                    IntPtr ptr = LoadCursorFromFile(Project.Project.Instance.Properties.CommonApplicationPath + "DisplayResources\\Images\\" + filename);
                    // The handle is stored, when a cache exists, so later steps requesting this file skip reloading.
                    if (Project.Project.Instance.Cursors != null)
                        Project.Project.Instance.Cursors[filename] = ptr;
                    CursorIcon = new System.Windows.Forms.Cursor(ptr);
                    CursorIcon.Tag = filename;
                    SetCursor();
                }
            }
        }

        public void UseDefaultCursor()
        {
            SetCursorFromFile("gray.cur");
        }
    }
}
