/*
 * Draws markers over the drawing for the products listed in the last sync's change summary. Start
 * runs the base selection setup, then reads Project.Instance.LastSync.ChangeSummary. It builds the
 * markers with CreateSyncChangeEntities, hands them to PreviewAdd and redraws, so they are preview
 * items and do not become drawing entities. Each flag list holds guids that are resolved through
 * the entity manager, and only ProductInsert results get a marker. Most markers are small icons
 * placed just past the product's bottom-right bounds corner, moved products get an arrow line, and
 * the useLinework switch swaps some icons for filled shapes.
 */
using AcDbEntity = IXRARIX.BaseDesigner.Drawing.Entity;
using AcDbProductInsert = IXRARIX.BaseDesigner.Drawing.ProductInsert;
using Color = System.Drawing.Color;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.BaseDesigner.Cloud;

namespace IXRARIX.OpenGLDesigner.Commands
{
    public class SyncChanges : Select
    {
        /// <summary>
        /// Alpha 125 of 255 makes every marker colour about half transparent, so the product under
        /// it stays visible.
        /// </summary>
        private Color addColor = Color.FromArgb(125, Color.LightGreen);
        private Color removedColor = Color.FromArgb(125, Color.Red);
        private Color movedColor = Color.FromArgb(125, Color.DarkOrange);

        /// <summary>
        /// When true, the added, review and remove lists draw filled shapes instead of icons; the
        /// other lists always use icons.
        /// </summary>
        private bool useLinework = false;

        public SyncChanges(OpenGLDesigner designer) : base(designer)
        {
            _name = "ShowSyncChanges";
            _shortcutKey = "changes";
            StatusBarName = "SELECT";
        }

        public override void Start()
        {
            base.Start();

            // Each link of the chain is checked, so a project with no sync yet or no summary adds
            // no preview.
            if (Project.Project.Instance != null && Project.Project.Instance.LastSync != null && Project.Project.Instance.LastSync.ChangeSummary != null)
            {
                var items = CreateSyncChangeEntities(Project.Project.Instance.LastSync?.ChangeSummary, OGdesigner);
                OGdesigner.PreviewAdd(items);
                OGdesigner.Draw();
            }

            // A null selectedEntities makes the comparison false, so the property panel is cleared
            // only for a real, empty selection.
            if (selectedEntities?.Count == 0)
            {
                OGdesigner.PropertyPanel.SetCommandProperties(null);
            }
        }

        /// <summary>
        /// Walks the summary's lists one after another and appends one marker per resolvable
        /// product insert, so the array order follows the list order. A guid that no longer
        /// resolves, or that resolves to something other than a ProductInsert, is skipped without
        /// error. Each marker takes a fresh PreviewId from the designer.
        /// </summary>
        private AcDbEntity[] CreateSyncChangeEntities(SyncChangeSummary changes, OpenGLDesigner OGdesigner)
        {
            var entMgr = OGdesigner.EntManager;
            // The base block definition scale sizes the icons, so they grow and shrink with the
            // symbols they annotate.
            double scale = entMgr.SensorPatternMgr.BaseBlkDefScale;

            // Lifts every marker one unit in z so it sits above the product geometry.
            Vector3 offset = new Vector3(0, 0, 1);

            //entities to preview
            List<AcDbEntity> sds = new List<AcDbEntity>();

            // A null summary yields an empty array, which gives Start an empty preview.
            if (changes == null || OGdesigner == null)
                return sds.ToArray();
            //add new
            if (changes.FlaggedAsAdded != null)
            {
                foreach (var guid in changes.FlaggedAsAdded)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            if (useLinework)
                            {
                                // A full 0 to 360 degree arc of radius 3, centred on the insert's
                                // base point and filled, forms a solid green disc; Pickable false
                                // keeps it out of selection.
                                var c = new Arc(OGdesigner.PreviewId());
                                c.Color = addColor;
                                c.Radius = 3;
                                c.StartAngle = 0;
                                c.EndAngle = 360;
                                c.Basepoint = AcDbProductInsert.Basepoint;
                                c.Fill = new FillStyle()
                                {
                                    hasFill = true,
                                    Pickable = false,
                                    Solid = addColor
                                };
                                sds.Add(c);
                            }
                            else
                            {
                                // This passes BaseBlkDefScale again, the same value held in scale.
                                var i = AddImage("added", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), OGdesigner.EntManager.SensorPatternMgr.BaseBlkDefScale);
                                sds.Add(i);
                            }
                        }
                    }

                }
            }

            if (changes.FlaggedReview != null)
            {
                foreach (var guid in changes.FlaggedReview)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            if (useLinework)
                            {
                                // A closed triangle about the origin, 4 units long and pointing
                                // along +x, made of three corners plus a repeat of the first
                                // point.
                                Polyline arrow = new Polyline(OGdesigner.PreviewId(),
                                                               new Vector3[] {
                                                                                new Vector3(2,0,0),
                                                                                new Vector3(-2,-1,0),
                                                                                new Vector3(-2,1,0),
                                                                                new Vector3(2,0,0)}, true);
                                arrow.Color = movedColor;
                                arrow.Fill = new FillStyle()
                                {
                                    hasFill = true,
                                    Pickable = false,
                                    Solid = movedColor
                                };
                                // Moves the origin-centred triangle so that it sits on the
                                // insert's base point.
                                arrow.Move(AcDbProductInsert.Basepoint);

                                sds.Add(arrow);

                            }
                            else
                            {
                                var i = AddImage("flagged", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                                sds.Add(i);
                            }
                        }
                    }

                }
            }

            if (changes.FlaggedToRemove != null)
            {
                foreach (var guid in changes.FlaggedToRemove)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            if (useLinework)
                            {
                                // A filled 3 by 3 red square at the insert's base point.
                                BaseDesigner.Drawing.Rectangle rect = new BaseDesigner.Drawing.Rectangle(OGdesigner.PreviewId());
                                rect.Color = removedColor;
                                rect.Basepoint = AcDbProductInsert.Basepoint;
                                rect.Width = 3;
                                rect.Length = 3;
                                rect.Fill = new FillStyle()
                                {
                                    hasFill = true,
                                    Pickable = false,
                                    Solid = removedColor
                                };

                                sds.Add(rect);
                            }
                            else
                            {
                                var i = AddImage("removed", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                                sds.Add(i);
                            }
                        }
                    }
                }
            }

            if (changes.CloudMovedProductLocations != null)
            {
                // Each entry pairs a product guid (Key) with a displacement vector (Value).
                foreach (var product in changes.CloudMovedProductLocations)
                {
                    var item = OGdesigner.EntManager.GetEntity(product.Key);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert productInsert)
                        {
                            // The line runs from the old position back to the current one. For
                            // example, base point (10,5,0) with Value (3,0,0) gives a line from
                            // (7,5,1) to (10,5,1).
                            var p = new Polyline(OGdesigner.PreviewId(),
                                new Vector3[] { productInsert.Basepoint - product.Value + offset, productInsert.Basepoint + offset });
                            p.Color = movedColor;
                            p.Style = new LineStyle() { Style = LineStyle.openGLStyles.SOLID, Thickness = 3 };
                            // The arrow cap is on the end point, so it points at where the product
                            // is now.
                            p.EndCap = new LineCap(LineCap.CapStyle.Arrow);
                            sds.Add(p);
                        }
                    }
                   
                }
            }

            // This list and the ones below always use icons, whatever useLinework is.
            if (changes.FlaggedProgrammed != null)
            {
                foreach (var guid in changes.FlaggedProgrammed)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            var i = AddImage("programmed", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                            sds.Add(i);
                        }
                    }
                }
            }

            if (changes.FlaggedGrouped != null)
            {
                foreach (var guid in changes.FlaggedGrouped)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            var i = AddImage("grouped", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                            sds.Add(i);
                        }
                    }
                }
            }

            if (changes.FlaggedAssigned != null)
            {
                foreach (var guid in changes.FlaggedAssigned)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            var i = AddImage("assigned", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                            sds.Add(i);
                        }
                    }
                }
            }

            if (changes.FlaggedSkipped != null)
            {
                foreach (var guid in changes.FlaggedSkipped)
                {
                    var item = OGdesigner.EntManager.GetEntity(guid);
                    if (item != null)
                    {
                        if (item is AcDbProductInsert AcDbProductInsert)
                        {
                            // Skipped products reuse the "removed" icon.
                            var i = AddImage("removed", AcDbProductInsert.GetBoundsCorner(AcDbProductInsert.BoundsCornerPosition.BottomRight) + offset, OGdesigner.PreviewId(), scale);
                            sds.Add(i);
                        }
                    }
                }
            }

            return sds.ToArray();
        }

        /// <summary>
        /// Creates an icon frame raised a further 10 units in z, on top of the marker offset. It is
        /// drawn as a square symbol of half the scale per side; for example, scale 2 gives a 1 by 1
        /// icon.
        /// </summary>
        private static ImageFrame AddImage(string name, Vector3 position, int id, double scale)
        {
            ImageFrame img = new ImageFrame(id);
            img.Basepoint = position + new Vector3(0, 0, 10);
            img.Filename = IconPathHelper(name);
            img.Width = 0.5 * scale;
            img.Length = 0.5 * scale;
            img.Symbol = true;
            return img;
        }

        /// <summary>
        /// Resolves Icons/Shared/32/&lt;name&gt;.png under the common application path, returning
        /// null when the file does not exist.
        /// </summary>
        private static string IconPathHelper(string iconName)
        {
            // For example, the name "added" resolves to
            // CommonApplicationPath\Icons\Shared\32\added.png, built with the nested Path.Combine
            // calls.
            string fullpath = Path.Combine(Project.Project.Instance.Properties.CommonApplicationPath, Path.Combine("Icons", Path.Combine("Shared", Path.Combine("32", iconName + ".png"))));
            if (!File.Exists(fullpath))
                return null;

            return fullpath;

        }

    }
}
