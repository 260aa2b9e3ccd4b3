/*
 * Wraps one static render window shared by every designer instance, covering drawing behind a
 * nesting suspend counter, rendering to pixel buffers and bitmaps, scene file import and export,
 * and picking. A static catalog built by InitializeFMProps defines each face-material type's
 * editable properties and defaults. Two shared tables keyed by application material name hold each
 * name's type and property values. Every UpdateFaceMaterial_* helper builds a renderer material,
 * adds it to the render window and rewrites both tables. The generic UpdateFaceMaterial overloads
 * route into those helpers. Picking turns cursor pixels into depth-ordered entity ids or into
 * unsnapped model points.
 */
#pragma warning disable IDE1006

using DevComponents.DotNetBar;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DM = Display.Math;
using E = IXRARIX.BaseDesigner.Drawing;
using System.IO;
using DC = IXRARIX.BaseDesigner.DesignerClasses;

namespace IXRARIX.OpenGLDesigner
{
    public partial class OpenGLDesigner : BaseDesigner.BaseDesigner
    {
        /// <summary>
        /// Nesting counter for suspended drawing. Each DrawOff adds one, each DrawOn removes one,
        /// and Draw renders only at zero, so two DrawOff calls need two DrawOn calls before drawing
        /// resumes.
        /// </summary>
        private int drawOff = 0;
        /// <summary>
        /// Static catalog of material types, filled once by InitializeFMProps. Each key maps to
        /// ordered property definitions whose names must match the keys and casts used in
        /// UpdateFaceMaterial for that type.
        /// </summary>
        private static Dictionary<string, List<FMProp>> FMProps;
        private bool active;
        private bool initOpenGL;
        protected static UserControl OpenGLCtl;
        /// <summary>
        /// Static, so all designer instances and all static material methods work on this one
        /// render window; the material methods dereference it without a null check.
        /// </summary>
        private static Display.RenderWindow renderWindow;
        private static IntPtr ControlHandle;
        private static bool UseAssemblies;
        internal bool ShowSyncChanges;
        private MouseMode dynamicMouse;
        private bool rotateAboutPoint;
        public bool mouseRotate;
        private bool duringInitialGLStart;
        private bool alreadyRestarted;
        private System.Windows.Forms.Timer lastViewTimer;
        internal DropOutStack<CameraPosition> lastView;
        private Image toggleOn;
        private Image toggleOff;
        private bool hasLastCamera;
        private Display.Camera lastCamera;
        public double lastExtents;
        protected double LocalGridSnapIncrement;
        protected bool LocalUseSnap;
        protected bool LocalUseGridIncrement;
        protected bool LocalSelectionFilter;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Timer timer1;
        private ItemContainer contRight;
        private ButtonItem btnFilterOnOff;
        private ButtonItem btnFilterProduct;
        private ButtonItem btnFilterConnection;
        private ButtonItem btnFilterRooms;
        private ButtonItem btnFilterBackground;
        private ItemContainer contCenter;
        private ButtonItem btnSnapOnOff;
        private ButtonItem btnSnapEndpoint;
        private ButtonItem btnSnapMidpoint;
        private ButtonItem btnSnapIntersection;
        private ButtonItem btnSnapPerp;
        private ButtonItem btnSnapCenter;
        private ButtonItem btnSnapGrid;
        private ItemContainer contLeft;
        private ButtonItem btnZoomAll;
        private ButtonItem btnZoomExtents;
        private ButtonItem btnZoomIn;
        private ButtonItem btnZoomOut;
        private ButtonItem btnFilterImage;
        public Bar bar1;
        private ButtonItem btnOrthoOnOff;
        private ItemContainer itemContainer1;
        private ComboBoxItem cmbSnapDistance;
        private ButtonItem btnZoomLast;
        private ButtonItem btnPan;

        /// <summary>
        /// Win32 call that suspends painting of the given window, or resumes it when passed a zero
        /// handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "LockWindowUpdate")]
        private static extern bool LockWindowUpdate(IntPtr hWndLock);

        public void DepthBufferSave()
        {
            renderWindow.SaveDepthBuffer();
        }

        public void ExportDispFile()
        {
            // Writes the render window's entities to the chosen XML file; a cancelled dialog
            // writes nothing.
            SaveFileDialog dialog = new SaveFileDialog();

            dialog.FileName = "scene_export.xml";
            dialog.Filter = "XML-File | *.xml";

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                renderWindow.SaveEntities(dialog.FileName);
            }
        }

        public void ImportDispFile()
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "XML-File (*.xml)|*.xml|R2V File (*.r2v)|*.r2v";

            // VerifyFileFilter runs only after OK because && short-circuits; if either test fails,
            // the scene is left untouched.
            if (dialog.ShowDialog() == DialogResult.OK && DC.OpenFileDialogResultVerification.VerifyFileFilter(dialog))
            {
                // XML files go into the renderer, then their face materials are read again from
                // the same file and passed through UpdateFaceMaterial, so the shared tables also
                // learn their types and values. Any other extension is handed to the DI_Revit
                // constructor together with the render window.
                if (Path.GetExtension(dialog.FileName).Equals(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    renderWindow.AddFile(dialog.FileName);
                    List<Display.FaceMaterials.FaceMaterial> fMs = Display.DisplayFile.GetFaceMaterialFromFile(dialog.FileName);
                    foreach (var f in fMs)
                    {
                        UpdateFaceMaterial(f);
                    }
                }
                else
                {
                    new DI_Revit(renderWindow, dialog.FileName);
                }
                // Runs after either branch so imported content comes into view.
                ZoomAll();
            }
        }

        public void PickSaveBuffer()
        {
            renderWindow.Picking.SaveBuffer();
        }

        public void DrawOff()
        {
            drawOff++;
        }
        public void DrawOn()
        {
            // Decrements only while positive. A surplus DrawOn therefore cannot push the counter
            // below zero, where a later DrawOff would only bring it back to zero and fail to
            // suspend drawing.
            if (drawOff > 0)
            {
                drawOff--;
            }
        }
        public void Draw()
        {
            // When there is no render window, the control is inactive or drawing is suspended, the
            // call simply returns and no redraw is queued for later.
            if ((renderWindow != null) && active && drawOff == 0)
            {
                renderWindow.Draw();
            }
        }

        public void Draw2Pixels(int width, int height, out byte[] pixelData)
        {
            // Each dimension is capped at 8000 pixels before rendering, so a request for 10000 x
            // 600 yields a buffer for 8000 x 600; readers of the buffer must use the capped size.
            int width2 = Math.Min(width, 8000);
            int height2 = Math.Min(height, 8000);

            pixelData = renderWindow.DrawToPixels(width2, height2).ToArray();
        }

        public void Draw2Pixels(Vector3 corner3d_1, Vector3 corner3d_2, int width, int height, out byte[] pixelData)
        {
            // The camera and extents are captured before the view moves to the box and are
            // restored after rendering, so the on-screen view ends where it started.
            Display.Camera oldCamera = renderWindow.View.Camera;
            double oldExtents = renderWindow.Extents;

            Draw2PixelsViewSetup(corner3d_1, corner3d_2);
            Draw2Pixels(width, height, out pixelData);

            renderWindow.View.Camera = oldCamera;
            renderWindow.View.ZoomExtents(oldExtents);
        }

        private void Draw2PixelsViewSetup(Vector3 corner3d_1, Vector3 corner3d_2)
        {
            // Midpoint of the corners: (0,0,0) and (10,4,0) give (5,2,0). The zoom comes from the
            // renderer's extents for the same two corners.
            Vector3 center3d = corner3d_1 + (corner3d_2 - corner3d_1) / 2.0;
            Display.Math.Vector3 center3dDisp = new Display.Math.Vector3(center3d.X, center3d.Y, center3d.Z);
            double extents = renderWindow.ExtentsFromWindow(EntityConvert.toVector(corner3d_1), EntityConvert.toVector(corner3d_2));

            // The camera is read, recentred on the midpoint and assigned back to the view before
            // the extents are applied, so the box fills the view around its center.
            Display.Camera tempCamera = renderWindow.View.Camera;
            tempCamera.ViewCenter(center3dDisp);
            renderWindow.View.Camera = tempCamera;

            renderWindow.View.ZoomExtents(extents);
        }

        public Bitmap DrawEntities2Bitmap(int width, int height, List<IXRARIX.BaseDesigner.Drawing.Entity> dbEntities)
        {
            // Same 8000 cap as Draw2Pixels; the bitmap is sized from the capped values, so the
            // buffer and the bitmap agree.
            int width2 = Math.Min(width, 8000);
            int height2 = Math.Min(height, 8000);

            List<Display.Entities.Entity> dispEntities = new List<Display.Entities.Entity>();
            // Each designer entity may expand into several display entities drawn in its own
            // colour, with attribute points following showAttributePoints. Only these entities are
            // rendered, not the whole scene.
            for (int i = 0; i < dbEntities.Count; i++)
            {
                dispEntities.AddRange(EntityConvert.toDispEntity(dbEntities[i], dbEntities[i].Color, showAttributePoints));
            }
            byte[] tempBuffer = renderWindow.DrawToPixels(width2, height2, dispEntities).ToArray();

            // 24 bits per pixel matches the three bytes per pixel read from the buffer below.
            Bitmap bm = new Bitmap(width2, height2, PixelFormat.Format24bppRgb);
            BitmapData bmData = bm.LockBits(new System.Drawing.Rectangle(0, 0, bm.Width, bm.Height), ImageLockMode.WriteOnly, bm.PixelFormat);

            // Each row of width2 * 3 bytes is copied to the start of its own bitmap row, so any
            // Stride padding, as for a width of 7, is skipped.
            int rowBytes = width2 * 3;
            for (int y = 0; y < height2; y++)
            {
                Marshal.Copy(tempBuffer, y * rowBytes, IntPtr.Add(bmData.Scan0, y * bmData.Stride), rowBytes);
            }

            // Unlocking after the copy makes the pixels part of the bitmap. The caller owns the
            // returned Bitmap and is responsible for disposing it.
            bm.UnlockBits(bmData);
            return bm;
        }

        public void DrawSpeedTest()
        {
            // The renderer's result is divided by 1000, and 60 is then divided by that value; a
            // return of 1500 gives a display time of 1.5 and an FPS of 40.
            double displ_Time = renderWindow.DrawSpeedTest(60) / 1000.0;
            double fps = 60 / displ_Time;

            MessageBox.Show("Display time = " + displ_Time + "\nFPS = " + fps);
        }

        public static void InitializeFMProps()
        {
            // Only the first call builds the catalog; later calls return at once and keep the
            // existing one.
            if (FMProps != null) return;

            // Shared by both file-browser properties of the Texture type.
            string fileFilter = "Image Files (*.png, *.gif, *.jpg, *.bmp, *.tiff, *.exif)|*.png;*.gif;*.jpg;*.bmp;*.tiff;*.exif;";

            FMProps = new Dictionary<string, List<FMProp>>();

            FMProps.Add("Basic", new List<FMProp>());
            // Every property name added here is also a key that UpdateFaceMaterial reads for the
            // same type, so renaming one side alone makes that lookup throw KeyNotFoundException.
            FMProps["Basic"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));

            FMProps.Add("Checker", new List<FMProp>());
            FMProps["Checker"].Add(new FMFloatMinMaxProp("Scale", 1.0f, true, 1.0f, 20.0f, true));
            FMProps["Checker"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));
            FMProps["Checker"].Add(new FMProp("Color 1", typeof(Color), Color.Black, true));
            FMProps["Checker"].Add(new FMProp("Color 2", typeof(Color), Color.White, true));

            FMProps.Add("Granite", new List<FMProp>());
            FMProps["Granite"].Add(new FMFloatMinMaxProp("Scale", 1.0f, true, 1.0f, 100.0f, true));
            FMProps["Granite"].Add(new FMFloatMinMaxProp("Noise Scale", 1.0f, true, 1.0f, 100.0f, true));
            FMProps["Granite"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));
            FMProps["Granite"].Add(new FMProp("Color", typeof(Color), Color.Gray, true));

            FMProps.Add("Marble", new List<FMProp>());
            FMProps["Marble"].Add(new FMFloatMinMaxProp("Scale", 1.0f, true, 1.0f, 100.0f, true));
            FMProps["Marble"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));
            FMProps["Marble"].Add(new FMProp("Color", typeof(Color), Color.White, true));
            FMProps["Marble"].Add(new FMProp("Vein Color", typeof(Color), Color.LightGray, true));

            FMProps.Add("Texture", new List<FMProp>());
            FMProps["Texture"].Add(new FMFloatMinMaxProp("Scale", 1.0f, true, 1.0f, 100.0f, true));
            FMProps["Texture"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));
            FMProps["Texture"].Add(new FMFileBrowserProp("Filename Color", "", true, "Select an Image File", fileFilter));
            FMProps["Texture"].Add(new FMFileBrowserProp("Filename Normal", "", true, "Select an Image File", fileFilter));

            FMProps.Add("Wood", new List<FMProp>());
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Scale", 2.0f, true, 1.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Noisiness", 3.0f, true, 1.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Shininess", 64.0f, true, 0.0f, 128.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Ring Freq", 4.0f, true, 0.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Light Grains", 1.0f, true, 0.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Dark Grains", 0.0f, true, 0.0f, 100.0f, true));
            // Stored in the table's hundredfold units: UpdateFaceMaterial_Wood divides it by 100,
            // so this default of 25 reaches the renderer as 0.25.
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Grains Threshold", 25.0f, true, 0.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMFloatMinMaxProp("Grain Scale", 27.0f, true, 0.0f, 100.0f, true));
            FMProps["Wood"].Add(new FMProp("Light Color", typeof(Color), Color.FromArgb(153, 77, 23), true));
            FMProps["Wood"].Add(new FMProp("Dark Color", typeof(Color), Color.FromArgb(102, 51, 23), true));
            // Also divided by 100 per axis before rendering, so this default becomes (0.5, 0.1,
            // 0.1) in the renderer.
            FMProps["Wood"].Add(new FMProp("Noise Scale", typeof(Display.Math.Vector3),
                                           new Display.Math.Vector3(50, 10, 10), true));
        }

        public static void UpdateFaceMaterial(Display.FaceMaterials.FaceMaterial fm)
        {
            if (fm == null) return;

            // Any exception inside is swallowed, such as a missing key or a boxed value that fails
            // a later cast. A bad material met during import therefore does not stop the loop that
            // calls this.
            try
            {
                string material = null;
                Dictionary<string, object> props = new Dictionary<string, object>();

                // Each branch tests for one renderer material type; the first match sets the
                // catalog key and copies the object's fields into props under the catalog's
                // property names. An unmatched type leaves material null, and nothing is stored.
                if (fm as Display.FaceMaterials.FM_Basic is Display.FaceMaterials.FM_Basic fmBasic)
                {
                    material = "Basic";
                    props.Add("Shininess", fmBasic.shininess);
                }
                else if (fm as Display.FaceMaterials.FM_Checker is Display.FaceMaterials.FM_Checker fmChecker)
                {
                    material = "Checker";
                    props.Add("Scale", fmChecker.scale);
                    props.Add("Shininess", fmChecker.shininess);
                    props.Add("Color 1", Color.FromArgb(fmChecker.color1.iR, fmChecker.color1.iG, fmChecker.color1.iB));
                    props.Add("Color 2", Color.FromArgb(fmChecker.color2.iR, fmChecker.color2.iG, fmChecker.color2.iB));
                }
                else if (fm as Display.FaceMaterials.FM_Granite is Display.FaceMaterials.FM_Granite fmGranite)
                {
                    material = "Granite";
                    props.Add("Scale", fmGranite.scale);
                    props.Add("Noise Scale", fmGranite.noiseScale);
                    props.Add("Shininess", fmGranite.shininess);
                    props.Add("Color", Color.FromArgb(fmGranite.color.iR, fmGranite.color.iG, fmGranite.color.iB));
                }
                else if (fm as Display.FaceMaterials.FM_Marble is Display.FaceMaterials.FM_Marble fmMarble)
                {
                    material = "Marble";
                    props.Add("Scale", fmMarble.scale);
                    props.Add("Shininess", fmMarble.shininess);
                    props.Add("Color", Color.FromArgb(fmMarble.color.iR, fmMarble.color.iG, fmMarble.color.iB));
                    props.Add("Vein Color", Color.FromArgb(fmMarble.veinColor.iR, fmMarble.veinColor.iG, fmMarble.veinColor.iB));
                }
                else if (fm as Display.FaceMaterials.FM_Texture is Display.FaceMaterials.FM_Texture fmTexture)
                {
                    material = "Texture";
                    props.Add("Scale", fmTexture.scale);
                    props.Add("Shininess", fmTexture.shininess);
                    props.Add("Filename Color", fmTexture.fileName_Color);
                    props.Add("Filename Normal", fmTexture.fileName_Normal);
                }
                else if (fm as Display.FaceMaterials.FM_Wood is Display.FaceMaterials.FM_Wood fmWood)
                {
                    material = "Wood";
                    props.Add("Scale", fmWood.scale);
                    props.Add("Noisiness", fmWood.noisiness);
                    props.Add("Shininess", fmWood.shininess);
                    props.Add("Ring Freq", fmWood.ringFreq);
                    props.Add("Light Grains", fmWood.lightGrains);
                    props.Add("Dark Grains", fmWood.darkGrains);
                    // Scaled up by 100 as the inverse of UpdateFaceMaterial_Wood, so a renderer
                    // threshold of 0.25 is stored as 25 and a noise axis of 0.5 as 50.
                    props.Add("Grains Threshold", fmWood.grainThreshold * 100.0f);
                    props.Add("Grain Scale", fmWood.grainScale);
                    props.Add("Light Color", Color.FromArgb(fmWood.lightColor.iR, fmWood.lightColor.iG, fmWood.lightColor.iB));
                    props.Add("Dark Color", Color.FromArgb(fmWood.darkColor.iR, fmWood.darkColor.iG, fmWood.darkColor.iB));
                    props.Add("Noise Scale", new Display.Math.Vector3(fmWood.noiseScale.X * 100.0,
                                              fmWood.noiseScale.Y * 100.0, fmWood.noiseScale.Z * 100.0));
                }

                if (material != null)
                {
                    UpdateFaceMaterial(fm.appName, material, props);
                }
            }
            catch (Exception)
            {
            }
        }

        public static void UpdateFaceMaterial(string appName, string mat = null, Dictionary<string, object> props = null)
        {
            // Blank names are ignored, so no table entry is made for them.
            if (string.IsNullOrWhiteSpace(appName)) return;

            // Without props, the values already stored for the name are reapplied, and a name with
            // nothing stored is ignored. The helpers read their arguments before replacing the
            // stored dictionary, so passing that dictionary back in works.
            if (props == null)
            {
                if (!FMPropValues.ContainsKey(appName)) return;
                else props = FMPropValues[appName];
            }

            // A blank material means the type last recorded for the name; if none is recorded, the
            // method returns without change.
            if (string.IsNullOrWhiteSpace(mat))
            {
                mat = GetMaterial(appName);
            }

            if (mat == null) return;

            // Each case unboxes the catalog's keys to the exact types shown. A missing key throws
            // KeyNotFoundException, and a value boxed as another type, such as a double for a
            // float, throws InvalidCastException. An unknown material name does nothing.
            switch (mat)
            {
                case "Basic":
                    UpdateFaceMaterial_Basic(appName, (float)props["Shininess"]);
                    break;
                case "Checker":
                    UpdateFaceMaterial_Checker(appName, (float)props["Scale"], (float)props["Shininess"],
                                                (Color)props["Color 1"], (Color)props["Color 2"]);
                    break;
                case "Granite":
                    UpdateFaceMaterial_Granite(appName, (float)props["Scale"], (float)props["Noise Scale"],
                                               (float)props["Shininess"], (Color)props["Color"]);
                    break;
                case "Marble":
                    UpdateFaceMaterial_Marble(appName, (float)props["Scale"], (float)props["Shininess"],
                                               (Color)props["Color"], (Color)props["Vein Color"]);
                    break;
                case "Texture":
                    UpdateFaceMaterial_Texture(appName, (float)props["Scale"], (float)props["Shininess"],
                                        (string)props["Filename Color"], (string)props["Filename Normal"]);
                    break;
                case "Wood":
                    UpdateFaceMaterial_Wood(appName, (float)props["Scale"], (float)props["Noisiness"],
                                            (float)props["Shininess"], (float)props["Ring Freq"], (float)props["Light Grains"],
                                            (float)props["Dark Grains"], (float)props["Grains Threshold"], (float)props["Grain Scale"],
                                            (Color)props["Light Color"], (Color)props["Dark Color"],
                                            (Display.Math.Vector3)props["Noise Scale"]);
                    break;
                default:
                    break;
            }
        }

        public static object GetPropValue(string appName, string propName)
        {
            // Null comes back for a blank argument, an unknown name or an unknown property alike,
            // so null alone doesn't tell which was missing.
            if (string.IsNullOrEmpty(appName) || string.IsNullOrEmpty(propName)) return null;
            if (!FMPropValues.ContainsKey(appName)) return null;
            if (!FMPropValues[appName].ContainsKey(propName)) return null;

            return FMPropValues[appName][propName];
        }

        public static Dictionary<string, object> GetAllPropValues(string appName)
        {
            // Returns the stored dictionary itself, so changes made by the caller change the
            // stored values. appName must not be null, since Dictionary.ContainsKey throws on a
            // null key.
            if (FMPropValues.ContainsKey(appName)) return FMPropValues[appName];
            else return null;
        }

        public static Dictionary<string, object> GetAllDefaultPropValues(string material)
        {
            // Builds a fresh dictionary of defaults in catalog order, holding the keys
            // UpdateFaceMaterial needs for that type. It requires InitializeFMProps first, because
            // FMProps is dereferenced here.
            if (!FMProps.ContainsKey(material)) return null;

            Dictionary<string, object> props = new Dictionary<string, object>();
            foreach (var p in FMProps[material])
            {
                props.Add(p.name, p.defValue);
            }

            return props;
        }

        public static HashSet<string> GetAllAppNames(bool forceLowerCase = false)
        {
            // Returns a new set each time. With forceLowerCase, names differing only in case
            // merge, so "Oak" and "oak" yield the single entry "oak".
            if (FMPropValues == null) return new HashSet<string>();
            HashSet<string> set = new HashSet<string>();
            foreach (var key in FMPropValues.Keys)
            {
                if (forceLowerCase) set.Add(key.ToLowerInvariant());
                else set.Add(key);
            }

            return set;
        }

        public static string GetMaterial(string appName)
        {
            if (string.IsNullOrEmpty(appName)) return null;

            // Gives the type recorded by the latest UpdateFaceMaterial_* call for this name, or
            // null if there is none.
            if (FMMaterialValues.ContainsKey(appName)) return FMMaterialValues[appName];
            else return null;
        }

        public static List<string> GetAllMaterials()
        {
            // Empty before InitializeFMProps; otherwise a new list of the type names sorted with
            // CompoundStringCompare.
            if (FMProps == null) return new List<string>();
            else return FMProps.Keys.OrderBy(x => x, new Common.CompoundStringCompare()).ToList();
        }

        public static List<FMProp> GetProps(string material)
        {
            if (string.IsNullOrEmpty(material)) return null;

            // Returns the catalog's own list, so edits to it change the definitions seen by every
            // later caller and by GetAllDefaultPropValues.
            if (!FMProps.ContainsKey(material)) return null;
            else return FMProps[material];
        }

        public static void RemoveFaceMaterial(string appName)
        {
            if (string.IsNullOrEmpty(appName)) return;

            // Removes the material from the renderer and from both tables; table entries that
            // don't exist are skipped.
            renderWindow.Material.Remove(appName);
            if (FMMaterialValues.ContainsKey(appName)) FMMaterialValues.Remove(appName);
            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
        }

        public static void ClearFaceMaterials()
        {
            // New dictionary instances replace both tables, so dictionaries returned earlier by
            // GetAllPropValues no longer track the stored values.
            renderWindow.Material.Clear();
            FMMaterialValues = new Dictionary<string, string>();
            FMPropValues = new Dictionary<string, Dictionary<string, object>>();
        }

        public static void UpdateFaceMaterial_Basic(string appName, float shininess)
        {
            // All six helpers share these steps: build the renderer material, add it to the render
            // window, replace the name's property entry with a new dictionary of this type's
            // values only, and record the type through the indexer, which adds or overwrites.
            // Because the entry is replaced and not merged, turning a Checker name into Basic
            // keeps only Shininess.
            Display.FaceMaterials.FM_Basic fmap1 = new Display.FaceMaterials.FM_Basic(appName, shininess);
            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Shininess", shininess);

            FMMaterialValues[appName] = "Basic";
        }

        public static void UpdateFaceMaterial_Checker(string appName, float scale, float shininess, Color color1, Color color2)
        {
            Display.FaceMaterials.FM_Checker fmap1 = new Display.FaceMaterials.FM_Checker(appName, EntityConvert.toColor(color1),
                                                                                          EntityConvert.toColor(color2), scale, shininess);
            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Scale", scale);
            FMPropValues[appName].Add("Shininess", shininess);
            FMPropValues[appName].Add("Color 1", color1);
            FMPropValues[appName].Add("Color 2", color2);

            FMMaterialValues[appName] = "Checker";
        }

        public static void UpdateFaceMaterial_Granite(string appName, float scale, float noiseScale, float shininess, Color color)
        {
            Display.FaceMaterials.FM_Granite fmap1 = new Display.FaceMaterials.FM_Granite(appName, EntityConvert.toColor(color), scale, noiseScale, shininess);
            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Scale", scale);
            FMPropValues[appName].Add("Noise Scale", noiseScale);
            FMPropValues[appName].Add("Shininess", shininess);
            FMPropValues[appName].Add("Color", color);

            FMMaterialValues[appName] = "Granite";
        }

        public static void UpdateFaceMaterial_Marble(string appName, float scale, float shininess, Color color, Color veinColor)
        {
            Display.FaceMaterials.FM_Marble fmap1 = new Display.FaceMaterials.FM_Marble(appName, EntityConvert.toColor(color),
                                                                                         EntityConvert.toColor(veinColor), scale, shininess);
            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Scale", scale);
            FMPropValues[appName].Add("Shininess", shininess);
            FMPropValues[appName].Add("Color", color);
            FMPropValues[appName].Add("Vein Color", veinColor);

            FMMaterialValues[appName] = "Marble";
        }

        public static void UpdateFaceMaterial_Texture(string appName, float scale, float shininess, string fileNameColor, string fileNameNormal = null)
        {
            Display.FaceMaterials.FM_Texture fmap1 = null;
            // A blank normal-map name selects the constructor without one and is stored as an
            // empty string.
            if (string.IsNullOrWhiteSpace(fileNameNormal))
            {
                fmap1 = new Display.FaceMaterials.FM_Texture(appName, fileNameColor, scale, shininess);
                fileNameNormal = "";
            }
            else
            {
                fmap1 = new Display.FaceMaterials.FM_Texture(appName, fileNameColor, fileNameNormal, scale, shininess);
            }

            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Scale", scale);
            FMPropValues[appName].Add("Shininess", shininess);
            FMPropValues[appName].Add("Filename Color", fileNameColor);
            FMPropValues[appName].Add("Filename Normal", fileNameNormal);

            FMMaterialValues[appName] = "Texture";
        }

        public static void UpdateFaceMaterial_Wood(string appName, float scale, float noisiness, float shininess, float ringFreq,
                                                   float lightGrains, float darkGrains, float grainsThreshold, float grainScale,
                                                   Color lightColor, Color darkColor, Display.Math.Vector3 noiseScale)
        {
            // The threshold and noise scale are divided by 100 for the renderer while the table
            // keeps the caller's values; a threshold of 25 and a noise scale of (50,10,10) reach
            // the renderer as 0.25 and (0.5,0.1,0.1).
            Display.FaceMaterials.FM_Wood fmap1 = new Display.FaceMaterials.FM_Wood(appName, EntityConvert.toColor(lightColor),
                                                                                             EntityConvert.toColor(darkColor),
                                                                                             scale, ringFreq, lightGrains, darkGrains,
                                                                                             grainsThreshold*0.01f,
                                                                                             new Display.Math.Vector3(noiseScale.X * 0.01,
                                                                                                                      noiseScale.Y * 0.01,
                                                                                                                      noiseScale.Z * 0.01),
                                                                                             noisiness, grainScale, shininess);
            renderWindow.Material.Add(fmap1);

            if (FMPropValues.ContainsKey(appName)) FMPropValues.Remove(appName);
            FMPropValues.Add(appName, new Dictionary<string, object>());

            FMPropValues[appName].Add("Scale", scale);
            FMPropValues[appName].Add("Noisiness", noisiness);
            FMPropValues[appName].Add("Shininess", shininess);
            FMPropValues[appName].Add("Ring Freq", ringFreq);
            FMPropValues[appName].Add("Light Grains", lightGrains);
            FMPropValues[appName].Add("Dark Grains", darkGrains);
            FMPropValues[appName].Add("Grains Threshold", grainsThreshold);
            FMPropValues[appName].Add("Grain Scale", grainScale);
            FMPropValues[appName].Add("Light Color", lightColor);
            FMPropValues[appName].Add("Dark Color", darkColor);
            FMPropValues[appName].Add("Noise Scale", noiseScale);

            FMMaterialValues[appName] = "Wood";
        }

        //Picking
        public List<uint> PickGetEntityIds(int positionX, int positionY)
        {
            // A 10-pixel square centred on the cursor: (100,200) gives corners (105,205) and
            // (95,195), searched in crossing mode.
            DM.Vector2 corner2d_1 = new DM.Vector2(positionX + 5, positionY + 5);
            DM.Vector2 corner2d_2 = new DM.Vector2(positionX - 5, positionY - 5);
            List<uint> ids = renderWindow.Picking.GetEntityIds(corner2d_1, corner2d_2, Display.Picking.WindowMode.CROSSING);

            // Each id gets its entity's ZDepth. Ids without an entity, or every id when no entity
            // manager is set, get int.MinValue and so sort after all real depths.
            Dictionary<uint, double> zLevels = new Dictionary<uint, double>();
            foreach (uint id in ids)
            {
                if (this.EntManager != null)
                {
                    E.Entity ent = this.EntManager.GetEntity((int)id);
                    if (ent == null) zLevels[id] = int.MinValue;
                    else zLevels[id] = ent.ZDepth();
                }
                else
                {
                    zLevels[id] = int.MinValue;
                }
            }

            // Highest depth first; OrderByDescending is stable, so ids with equal depth keep the
            // renderer's order.
            return ids.OrderByDescending(id => zLevels[id]).ToList();
        }

        public List<uint> PickGetEntityIds(E.Vector3 corner3d_1, E.Vector3 corner3d_2, int windowMode)
        {
            // Only X and Y of the corners are used, and windowMode is cast to the renderer's enum
            // without a range check.
            return renderWindow.Picking.GetEntityIds(new Display.Math.Vector2(corner3d_1.X, corner3d_1.Y),
                                            new Display.Math.Vector2(corner3d_2.X, corner3d_2.Y), (Display.Picking.WindowMode)windowMode);
        }

        //Return Location Without Snap
        public E.Vector3 PickGetLocationOnly(int positionX, int positionY)
        {
            // Z is forced to 0 and no snapping is applied.
            var myLoc = renderWindow.PixelLocationTo3D(positionX, positionY);
            return new E.Vector3(myLoc.X, myLoc.Y, 0);
        }

        public System.Drawing.Point ConvertModelLocationToScreenLocation(Display.Math.Vector3 location)
        {
            Display.Math.Vector2 dispScreenPt = renderWindow.ModelLocationTo2D(location);
            // The renderer point is truncated to int (12.7 becomes 12), treated as relative to
            // this control, and converted to screen coordinates.
            return this.PointToScreen(new System.Drawing.Point((int)dispScreenPt.X, (int)dispScreenPt.Y));
        }

        public PickPointData PickGetPointData(int positionX, int positionY)
        {
            // Delegates with an empty list of extra points.
            return PickGetPointData(positionX, positionY, new List<E.Vector3>());
        }

        public PickPointData PickGetCursorData(int positionX, int positionY)
        {
            // Uses the unsnapped location, so the result lies at Z 0 and is tagged ABS.
            var myLoc = PickGetLocationOnly(positionX, positionY);
            return new PickPointData(myLoc)
            {
                PointType = PickPointType.ABS
            };
        }
    }
}
