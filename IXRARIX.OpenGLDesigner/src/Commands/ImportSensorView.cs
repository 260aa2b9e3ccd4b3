/*
 * Reads sensor positions from a chosen text file and adds one sensor point for each valid line, as
 * a single undoable step. Start shows the file dialog and passes the chosen path to Import. Import
 * parses each line with the invariant culture and adds the sensors through the entity manager. It
 * then puts them into the scene, makes them the new selection and records the undo item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.OpenGLDesigner.Commands
{
    /// <summary>
    /// Imports sensor points from a text file: one sensor a line, "x,y[,lens[,orientation]]" in
    /// drawing units; blank lines and lines starting with '#' are skipped.
    /// </summary>
    [DisplayName("Import Sensor View")]
    public class ImportSensorView : baseOpenGLCommand
    {
        public ImportSensorView(OpenGLDesigner designer) : base(designer)
        {
            _id = 159;
            _name = "ImportSensorView";
            StatusBarName = "IMPORT SENSOR VIEW";
        }

        public override void Start()
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Title = "Select Sensor View File";
                dialog.Filter = "Sensor View Files (*.csv, *.txt)|*.csv;*.txt|All Files|*.*";
                if (dialog.ShowDialog() == DialogResult.OK)
                    Import(dialog.FileName);
            }
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Done", StatusBarName));
        }

        /// <summary>
        /// Adds the file's sensors to the drawing; returns them.
        /// </summary>
        public List<Entity> Import(string fileName)
        {
            List<Entity> added = new List<Entity>();
            // The undo snapshot is taken before any sensor exists, so undoing removes everything
            // this call imported.
            undoRedo.CreateUndo(null);
            foreach (string raw in File.ReadAllLines(fileName))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                    continue;
                string[] parts = line.Split(',');
                // Lines with fewer than two fields, or whose x or y does not parse, are skipped
                // silently; the invariant culture reads "12.5,3" as x 12.5 and y 3.
                if (parts.Length < 2 ||
                    !double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double x) ||
                    !double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double y))
                    continue;
                // An empty or missing lens field gives null; an unparsable orientation stays null,
                // and the line is still imported.
                string lens = parts.Length > 2 && parts[2].Trim().Length > 0 ? parts[2].Trim() : null;
                double? orientation = null;
                if (parts.Length > 3 && double.TryParse(parts[3], NumberStyles.Float, CultureInfo.InvariantCulture, out double o))
                    orientation = o;
                // Every sensor is placed at z = 0.
                added.Add(designer.EntManager.AddSensorPoint(new Vector3(x, y, 0), lens, orientation));
            }
            // The scene is changed only when something was added, yet the selection, redo snapshot
            // and undo item are still recorded for a file with no valid lines.
            if (added.Count > 0)
                OGdesigner.SceneAdd(added.ToArray(), true);
            selectedEntities.Clear();
            foreach (Entity ent in added)
                selectedEntities.Add(ent);
            undoRedo.CreateRedo(selectedEntities);
            CreateUndoItem(null);
            OGdesigner.Draw();
            RaiseCommandStatusChanged(StatusTypes.Finished, string.Format("{0} - Imported {1} sensors", StatusBarName, added.Count));
            return added;
        }
    }
}
