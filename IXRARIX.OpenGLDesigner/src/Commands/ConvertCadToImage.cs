using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Replaces the drawing's CAD background with a picture of it: the visible background
    /// (no products, wires or rooms) is drawn to a PNG beside the project, placed on a new
    /// "CAD as Image" layer, and the background entities are removed.
    /// </summary>
    [DisplayName("Convert CAD To Image")]
    public class ConvertCadToImage : baseOpenGLCommand
    {
        /// <summary>Width of the picture in pixels.</summary>
        public int ImageWidth { get; set; } = 4096;

        public ConvertCadToImage(OpenGLDesigner designer) : base(designer)
        {
            _id = 157;
            _name = "ConvertCadToImage";
            StatusBarName = "CONVERT CAD TO IMAGE";
        }

        public override void Start()
        {
            Execute();
        }

        public override bool Execute()
        {
            Entity[] background = designer.EntManager.GetAllVisibileEnts(designer.EntManager.Layers, false, true).Where(e => !(e is Room)).ToArray();
            if (background.Length == 0)
            {
                RaiseCommandStatusChanged(StatusTypes.Cancel, string.Format("{0} - No CAD to convert", StatusBarName));
                return true;
            }
            string folder = IXRARIX.Project.Project.Instance.Properties?.ProjectTempPath;
            if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                folder = Path.GetTempPath();
            string fileName = Path.Combine(folder, string.Format("CAD_{0}_{1}.png", designer.DesignerID, Guid.NewGuid().ToString("N").Substring(0, 8)));

            undoRedo.CreateUndo(background.ToList());
            ImageFrame frame = designer.EntManager.GetDesignBackgroundAsImage(ImageWidth, fileName, true, true);
            if (frame != null)
            {
                designer.EntManager.RemoveEntities(background);
                foreach (Entity ent in background)
                    OGdesigner.SceneRemove(ent.ID);
                OGdesigner.SceneAdd(new Entity[] { frame }, true);
                selectedEntities.Clear();
                selectedEntities.Add(frame);
            }
            undoRedo.CreateRedo(selectedEntities);
            CreateUndoItem(null);
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - {1}", StatusBarName, frame != null ? "Converted" : "Nothing converted"));
            OGdesigner.Draw();
            return true;
        }
    }
}
