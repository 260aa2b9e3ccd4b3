/*
 * Loads a network-map JSON file and draws its generated layout as view-only entities. Devices are
 * drawn as black rectangles with port circles, and connections as cyan polylines or splines. Undo
 * history is cleared first. Any read or parse failure, or an empty file, ends the command quietly
 * with Completed. The rest of the file defines the JSON shapes: DrawNetMapHandler holds device,
 * definition, connection and generated-entity maps keyed by Guid, and the Draw* classes are the
 * placed items.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.Project;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
    [DisplayName("Debug Network Map")]
    public class DebugNetMap : baseOpenGLCommand
    {
        public DebugNetMap(OpenGLDesigner designer) : base(designer)
        {
            _id = 46;
            _name = nameof(DebugNetMap);
            _shortcutKey = "DebugNetMap";
            _viewOnly = true;
            StatusBarName = "DEBUG NETWORK MAP";
        }

        public DebugNetMap()
        {
        }

        protected override void StepCompleted()
        {
        }

        public override void Start()
        {
            Execute();
        }

        public override void Cancel()
        {
            base.Cancel();
        }

        public override bool Execute()
        {
            // Both the designer's undo stack and the layout undo history are cleared before
            // anything is loaded.
            designer.UndoRedo.ClearAllHistory();
            designer.UI.RaiseClearAllLayoutUndoHistory();
            var json = "";
            using (var open = new OpenFileDialog())
            {
                open.Title = "Select File";
                open.Multiselect = false;
                open.Filter = "JSON Files|*.json;*.txt";
                if (open.ShowDialog(designer) != DialogResult.OK)
                {
                    RaiseCommandStatusChanged(StatusTypes.Completed, "");
                    return true;
                }
                try
                {
                    json = File.ReadAllText(open.FileName);
                }
                catch
                {
                    RaiseCommandStatusChanged(StatusTypes.Completed, "");
                    return true;
                }
            }

            if (string.IsNullOrWhiteSpace(json))
            {
                RaiseCommandStatusChanged(StatusTypes.Completed, "");
                return true;
            }

            var setts = new JsonSerializerSettings();
            setts.Formatting = Formatting.Indented;
            setts.TypeNameHandling = TypeNameHandling.None;

            var handler = (DrawNetMapHandler) null;
            try
            {
                // These replacements rename the assembly and namespace in the file's type names to
                // this assembly's, so "$type" values can be matched against the classes below.
                json = json.Replace(", NetworkMapTest", ", IXRARIX.OpenGLDesigner");
                json = json.Replace("NetworkMap.", "IXRARIX.OpenGLDesigner.Commands.");
                // With TypeNameHandling.None, Generated would only hold plain DrawEntity objects,
                // so it is rebuilt just below from the raw JSON.
                handler = JsonConvert.DeserializeObject<DrawNetMapHandler>(json, setts);
                if (handler != null && JObject.Parse(json)["Generated"] is JObject generated)
                {
                    var serializer = JsonSerializer.Create(setts);
                    handler.Generated = new ConcurrentDictionary<Guid, DrawEntity>();
                    foreach (var prop in generated.Properties())
                    {
                        // Property names starting with "$" are JSON metadata, not entity keys.
                        // Each remaining name must parse as a Guid, and a bad one lands in the
                        // catch.
                        if (prop.Name.StartsWith("$") || !(prop.Value is JObject entity))
                        {
                            continue;
                        }
                        handler.Generated[Guid.Parse(prop.Name)] = ReadDrawEntity(entity, serializer);
                    }
                }
            }
            catch (Exception)
            {
                RaiseCommandStatusChanged(StatusTypes.Completed, "");
                return true;
            }

            if (handler == null || handler.Generated == null)
            {
                RaiseCommandStatusChanged(StatusTypes.Completed, "");
                return true;
            }

            var ents = new HashSet<Entity>();
            foreach (var item in handler.Generated.Values)
            {
                if (item is DrawDevice dev)
                {
                    // Each generated device's Id must be a key in Devices, and that device's
                    // DefinitionId must be a key in DeviceDefs.
                    var device = handler.Devices[dev.Id];
                    var def = handler.DeviceDefs[device.DefinitionId];
                    var width = def.Width;
                    var height = def.Height;
                    // A closed rectangle from the basepoint with the definition's width and
                    // height, on z = 10. The first corner is repeated to close it.
                    var points = new List<Vector3>() {
                        new Vector3(dev.Basepoint.X, dev.Basepoint.Y, 10),
                        new Vector3(dev.Basepoint.X + width, dev.Basepoint.Y, 10),
                        new Vector3(dev.Basepoint.X + width, dev.Basepoint.Y + height, 10),
                        new Vector3(dev.Basepoint.X, dev.Basepoint.Y + height, 10),
                        new Vector3(dev.Basepoint.X, dev.Basepoint.Y, 10)
                    };

                    var pl = designer.EntManager.CreateLine(points.ToArray(), Color.Black, new LineStyle(2));
                    ents.Add(pl);

                    foreach (var port in def.Ports.Values)
                    {
                        var ptLoc = new Vector3(dev.Basepoint.X + port.XOffset, dev.Basepoint.Y + port.YOffset, 10);
                        // Each port is a full circle of radius 0.5, centred at its offset from the
                        // device basepoint.
                        var arc = designer.EntManager.CreateArc(ptLoc, 0.5, 0, 360, Color.Black, new LineStyle(2));
                        ents.Add(arc);
                    }
                    // Skips the connection checks, since a device is fully drawn at this point.
                    continue;
                }

                if (item is DrawConnLine line)
                {
                    var points = new List<Vector3>();
                    foreach (var pt in line.Points)
                    {
                        points.Add(new Vector3(pt.X, pt.Y, 10));
                    }
                    var pl = designer.EntManager.CreateLine(points.ToArray(), Color.Cyan, new LineStyle(2));

                    ents.Add(pl);
                }
                if (item is DrawConnSpline spline)
                {
                    var points = new List<Vector3>();
                    foreach (var pt in spline.Knots)
                    {
                        points.Add(new Vector3(pt.X, pt.Y, 10));
                    }
                    var cps = new List<Vector3>();
                    foreach (var pt in spline.ControlPoints)
                    {
                        cps.Add(new Vector3(pt.X, pt.Y, 10));
                    }
                    var sp = designer.EntManager.CreateSpline(points.ToArray(), Color.Cyan, new LineStyle(2));
                    // The spline gets its knots when created and its control points afterwards,
                    // then merges the two.
                    sp.ControlPoints = cps.ToArray();
                    (sp).CreateCombinedKnotsCps();
                    ents.Add(sp);
                }
            }

            // The set is added in one batch, then the view is redrawn and zoomed to show
            // everything.
            OGdesigner.SceneAdd(ents, true);
            OGdesigner.Draw();
            OGdesigner.ZoomAll();
            RaiseCommandStatusChanged(StatusTypes.Completed, "");
            return true;
        }

        /// <summary>
        /// Takes the type name before the first comma. For example,
        /// "IXRARIX.OpenGLDesigner.Commands.DrawDevice, IXRARIX.OpenGLDesigner" matches
        /// typeof(DrawDevice).FullName. A missing or unmatched "$type" yields a plain DrawEntity,
        /// which Execute does not draw.
        /// </summary>
        private static DrawEntity ReadDrawEntity(JObject obj, JsonSerializer serializer)
        {
            var typeName = ((string)obj["$type"] ?? "").Split(',')[0].Trim();
            if (typeName == typeof(DrawDevice).FullName) return obj.ToObject<DrawDevice>(serializer);
            if (typeName == typeof(DrawConnLine).FullName) return obj.ToObject<DrawConnLine>(serializer);
            if (typeName == typeof(DrawConnSpline).FullName) return obj.ToObject<DrawConnSpline>(serializer);
            return obj.ToObject<DrawEntity>(serializer);
        }
    }

    /// <summary>
    /// Public fields filled by JSON; entries in Generated are keyed by the entity Guid used as the
    /// JSON property name.
    /// </summary>
    public class DrawNetMapHandler
    {
        public ConcurrentDictionary<Guid, NetDevice> Devices;
        public ConcurrentDictionary<Guid, NetDeviceDefinition> DeviceDefs;
        public ConcurrentDictionary<Guid, NetConnection> Connections;
        public ConcurrentDictionary<Guid, DrawEntity> Generated;
    }

    /// <summary>
    /// A local 2D point with public fields, separate from the designer's Vector3.
    /// </summary>
    public class Vector2
    {
        public double X;
        public double Y;
    }

    public class NetDeviceDefinition
    {
        public Guid Id { get; set; }
        /// <summary>
        /// Width and Height give the device rectangle's size, measured from its basepoint.
        /// </summary>
        public double Width { get; set; }
        public double Height { get; set; }
        public Dictionary<Guid, NetPort> Ports { get; set; }
    }

    public class NetPort
    {
        public Guid Id { get; set; }
        public byte Directions { get; set; }
        /// <summary>
        /// Offsets are measured from the device basepoint.
        /// </summary>
        public double XOffset { get; set; }
        public double YOffset { get; set; }
    }

    public class NetDevice
    {
        public Guid Id { get; set; }
        public Guid DefinitionId { get; set; }
        public int RoughX { get; set; }
        public int RoughY { get; set; }
    }

    public class NetConnection
    {
        public Guid Id { get; set; }
        public Guid DeviceAId { get; set; }
        public Guid DeviceBId { get; set; }
        public Guid PortAId { get; set; }
        public Guid PortBId { get; set; }
    }

    public class DrawEntity
    {
        public Guid Id { get; set; }
    }

    public class DrawDevice : DrawEntity
    {
        /// <summary>
        /// The lower-left corner of the drawn device rectangle.
        /// </summary>
        public Vector2 Basepoint { get; set; }
    }

    public class DrawConnSpline : DrawEntity
    {
        /// <summary>
        /// Knots are the points the curve passes through. ControlPoints are copied to the spline
        /// after it is created.
        /// </summary>
        public List<Vector2> Knots { get; set; }
        public List<Vector2> ControlPoints { get; set; }
        public Guid ConnectId { get; set; }
    }

    public class DrawConnLine : DrawEntity
    {
        /// <summary>
        /// Points are drawn as one cyan polyline in order.
        /// </summary>
        public List<Vector2> Points { get; set; }
        public Guid ConnectId { get; set; }
    }
}
