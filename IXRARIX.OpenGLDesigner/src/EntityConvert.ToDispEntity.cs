/*
 * Converts designer drawing entities into lists of display entities for the OpenGL view. The first
 * toDispEntity overload tests the entity's runtime type and forwards it to a typed overload.
 * Inside a branch, more specific types are tested before the more general one. Types it does not
 * match produce an empty list. Each typed overload uses the entity's own Color when no override
 * colour is passed and builds wire, text or point attributes from it. It returns one or more
 * display entities tagged with an ID from the source. The two rotation helpers turn points in the
 * XY plane about a base point, for panel locations.
 */
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Common;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace IXRARIX.OpenGLDesigner {
	public partial class OpenGLDesigner : IXRARIX.BaseDesigner.BaseDesigner {
		#region EntityConvert Class
		public partial class EntityConvert {
			#region toDispEntity
			// converter function
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.Entity entity, Nullable<Color> color, bool includeAttributePoints) {
				// When includeAttributePoints is false, any AttributePoint stops here with a fresh
				// empty list, so callers can AddRange the result without a null check. The
				// AttributePoint branch further down is therefore reached only when the flag is
				// true.
				if (entity is IXRARIX.BaseDesigner.Drawing.AttributePoint) {
					if (!includeAttributePoints) {
						return new List<Display.Entities.Entity>();
					}
				}

				// The Room, RevisionCloud, Hatch and Wall tests run only for entities that are
				// Polylines. A more specific type must be checked here before the plain polyline
				// overload at the end of the branch takes it.
				if (entity is IXRARIX.BaseDesigner.Drawing.Polyline) {
					IXRARIX.BaseDesigner.Drawing.Polyline polyline = entity as Polyline;
					if (entity is IXRARIX.BaseDesigner.Drawing.Room) {
						return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.Room, color);
					}
					if (entity is IXRARIX.BaseDesigner.Drawing.RevisionCloud) {
						return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.RevisionCloud, color);
					}
					if (entity is IXRARIX.BaseDesigner.Drawing.Hatch) {
						return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.Hatch, color);
					}
					// Wall gets no overload of its own; it is drawn exactly like the fallback
					// polyline below.
					if (entity is IXRARIX.BaseDesigner.Drawing.Wall) {
						return toDispEntity(polyline, color);
					}
					return toDispEntity(polyline, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.ProductInsert) {
					return toDispEntity(entity as ProductInsert, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.Spline) {
					return toDispEntity(entity as Spline, color);
				}
				// Text and ImageFrame are tested only inside the Rectangle branch, so they reach
				// their own overloads only when they also pass the Rectangle test.
				if (entity is IXRARIX.BaseDesigner.Drawing.Rectangle) {
					if (entity is IXRARIX.BaseDesigner.Drawing.Text) {
						return toDispEntity(entity as Text, color);
					}
					if (entity is IXRARIX.BaseDesigner.Drawing.ImageFrame) {
						return toDispEntity(entity as ImageFrame, color);
					}
					return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.Rectangle, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.Point) {
					return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.Point, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.BlockDefinition) {
					// Only block definitions pass includeAttributePoints on; every other overload is
					// called without it.
					return toDispEntity(entity as BlockDefinition, color, includeAttributePoints);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.BlockInsert) {
					return toDispEntity(entity as BlockInsert, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.Arc) {
					return toDispEntity(entity as Arc, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.ComboLeader) {
					return toDispEntity(entity as ComboLeader, color);
				}
				// SensorPoint and ConnectionPoint are cast to AttributePoint so that the
				// attribute-point marker overload draws them.
				if (entity is IXRARIX.BaseDesigner.Drawing.SensorPoint) {
					return toDispEntity((IXRARIX.BaseDesigner.Drawing.AttributePoint)(entity as IXRARIX.BaseDesigner.Drawing.SensorPoint), color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.ConnectionPoint) {
					return toDispEntity((IXRARIX.BaseDesigner.Drawing.AttributePoint)(entity as IXRARIX.BaseDesigner.Drawing.ConnectionPoint), color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.AttributePoint) {
					return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.AttributePoint, color);
				}
				if (entity is IXRARIX.BaseDesigner.Drawing.PanelLoc) {
					return toDispEntity(entity as IXRARIX.BaseDesigner.Drawing.PanelLoc, color);
				}

				// unsupported - return empty list
				return new List<Display.Entities.Entity>();
			}

			/// <summary>
			/// Draws a fixed-size marker that ignores any scale: a full circle of radius 0.5 at the
			/// base point plus a cross of two lines, each 1.5 long. All parts are solid and 2 wide.
			/// For a base point at (10, 20), the vertical line runs from (10, 20.75) to (10,
			/// 19.25). The cross lines are put at Z = 0, while the circle's plane keeps the base
			/// point's Z.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.AttributePoint point, Nullable<Color> color) {

				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();

				if (!color.HasValue) {
					color = point.Color;
				}

				Display.Math.Vector3 pos = toVector(point.Basepoint);

				Display.AttributeSystem.WireAt at = new Display.AttributeSystem.WireAt(toColor(color), Display.AttributeSystem.LineStyle.solid, 2f);
				Display.Entities.Data.Plane plane = new Display.Entities.Data.Plane(pos);

				entities.Add(new Display.Entities.Arc(point.ID, plane, 0.5, 0.0, 360.0, at));
				entities.Add(new Display.Entities.PolyLine(point.ID, new List<Display.Math.Vector3>() { new Display.Math.Vector3(pos.X, pos.Y + 0.75, 0), new Display.Math.Vector3(pos.X, pos.Y - 0.75, 0) }, at));
				entities.Add(new Display.Entities.PolyLine(point.ID, new List<Display.Math.Vector3>() { new Display.Math.Vector3(pos.X + 0.75, pos.Y, 0), new Display.Math.Vector3(pos.X - 0.75, pos.Y, 0) }, at));

				return entities;
			}

			/// <summary>
			/// Draws a panel location as a square rotated by Orientation about the base point, with
			/// a two-line "Panel Loc" label. A one-line name is placed above the square when Name
			/// has non-blank text.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.PanelLoc pnlLoc, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = pnlLoc.Color;
				}
				double dScale = pnlLoc.ShapeScale;
				Display.Entities.Data.ColorRGBA col = toColor(color);
				IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles style = pnlLoc.Style.Style;

				// main outline
				Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(col, style, (float)pnlLoc.Style.Thickness);
				Display.Entities.Data.Plane plane = toPlane(pnlLoc.Basepoint, pnlLoc.RotationMaxtrix, dScale);

				double dSize = 2.3;
				double dTStep = 0.1;
				double dD = 0.5;
				double dDBased = 1.0;
				// Sizes are scaled only when ShapeScale is positive and not 1; zero or negative
				// scales keep the unit sizes. With scale 2, dSize becomes 4.6 (halfSize 2.3),
				// dTStep 0.2, dD 1.0 and dDBased 2.0.
				if ((dScale != 1.0) && (dScale > 0)) {
					dSize *= dScale;
					dTStep *= dScale;
					dD *= dScale;
					dDBased *= dScale;
				}
				// the square

				double halfSize = dSize / 2;

				// Five corners are listed, with the last one repeating the first, so the outline
				// returns to its start. They are built unrotated around the base point.
				List<Vector3> verts = new List<Vector3>();
				verts.AddRange(new Vector3[]{
						new Vector3(pnlLoc.Basepoint.X-halfSize, pnlLoc.Basepoint.Y-halfSize, pnlLoc.Basepoint.Z),
						new Vector3(pnlLoc.Basepoint.X+halfSize, pnlLoc.Basepoint.Y-halfSize, pnlLoc.Basepoint.Z),
						new Vector3(pnlLoc.Basepoint.X+halfSize, pnlLoc.Basepoint.Y+halfSize, pnlLoc.Basepoint.Z),
						new Vector3(pnlLoc.Basepoint.X-halfSize, pnlLoc.Basepoint.Y+halfSize, pnlLoc.Basepoint.Z),
						new Vector3(pnlLoc.Basepoint.X-halfSize, pnlLoc.Basepoint.Y-halfSize, pnlLoc.Basepoint.Z)
				});
				List<Display.Math.Vector3> verts2 = new List<Display.Math.Vector3>();
				// Each corner is turned by Orientation degrees about the base point and converted
				// to a display vector in one step.
				foreach (Vector3 vert in verts) {
					verts2.Add(RotatePoint2DDisplayVector(pnlLoc.Basepoint, vert, pnlLoc.Orientation));
				}
				Display.Entities.PolyLine pl = new Display.Entities.PolyLine(pnlLoc.ID, verts2, true, wa);
				entities.Add(pl);

				// text
				Display.AttributeSystem.TextAt ta = new Display.AttributeSystem.TextAt(toColor(color));
				ta.FontName = "Arial";
				ta.Bold = false;
				ta.Italic = false;
				ta.HorizontalJustify = Display.AttributeSystem.HorizontalJustify.Left; // left for now due to problems with glfptglyph
				ta.VerticalJustify = Display.AttributeSystem.VerticalJustify.Up;
				// The label uses the plane from toPlane at the base point, with the rotation
				// matrix and scale, and passes dD as its size.
				Display.Entities.Text text = new Display.Entities.Text(pnlLoc.ID, "Panel\r\nLoc", plane, 0, dD, ta);
				entities.Add(text);

				if (!string.IsNullOrWhiteSpace(pnlLoc.Name)) {
					// The name anchor sits dTStep above the top edge of the unrotated square. At
					// scale 1 that is 1.15 + 0.1 = 1.25 above the base point. It is then rotated
					// with RotatePoint2D so that it follows the square's orientation.
					Vector3 cablePos1 = new Vector3(pnlLoc.Basepoint.X, pnlLoc.Basepoint.Y + halfSize + dTStep, pnlLoc.Basepoint.Z);
					plane = toPlane(RotatePoint2D(pnlLoc.Basepoint, cablePos1, pnlLoc.Orientation), pnlLoc.RotationMaxtrix, dScale);

					ta = new Display.AttributeSystem.TextAt(toColor(color));
					ta.FontName = "Arial";
					ta.Bold = false;
					ta.Italic = false;
					ta.HorizontalJustify = Display.AttributeSystem.HorizontalJustify.Left;
					ta.VerticalJustify = Display.AttributeSystem.VerticalJustify.Base;
					// Line breaks are removed from Name so it renders as a single line, unlike the
					// two-line fixed label.
					text = new Display.Entities.Text(pnlLoc.ID, StringHelper.RemoveLineBreaks(pnlLoc.Name), plane, 0, dDBased, ta);
					entities.Add(text);
				}

				return entities;
			}

			/// <summary>
			/// Standard 2D rotation by a positive angle in degrees: shift the point so the pivot is
			/// the origin, apply the rotation, then shift back. Z is copied unchanged. For example,
			/// (1, 0) turned 90 degrees about (0, 0) gives roughly (0, 1), with floating-point
			/// residue in X.
			/// </summary>
			public static Display.Math.Vector3 RotatePoint2DDisplayVector(IXRARIX.BaseDesigner.Drawing.Vector3 rotateAbout, IXRARIX.BaseDesigner.Drawing.Vector3 ptToRotate, double degree) {
				double radian = degree * GeometryUtilities.degreeToRadian;
				double angleCos = Math.Cos(radian);
				double angleSin = Math.Sin(radian);
				double x = (angleCos * (ptToRotate.X - rotateAbout.X) - angleSin * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.X);
				double y = (angleSin * (ptToRotate.X - rotateAbout.X) + angleCos * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.Y);
				return new Display.Math.Vector3(x, y, ptToRotate.Z);
			}

			/// <summary>
			/// Same rotation as RotatePoint2DDisplayVector, but it returns a designer Vector3. That
			/// suits callers such as the panel-name anchor, which pass the point on to toPlane.
			/// </summary>
			public static IXRARIX.BaseDesigner.Drawing.Vector3 RotatePoint2D(IXRARIX.BaseDesigner.Drawing.Vector3 rotateAbout, IXRARIX.BaseDesigner.Drawing.Vector3 ptToRotate, double degree) {
				double radian = degree * GeometryUtilities.degreeToRadian;
				double angleCos = Math.Cos(radian);
				double angleSin = Math.Sin(radian);
				double x = (angleCos * (ptToRotate.X - rotateAbout.X) - angleSin * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.X);
				double y = (angleSin * (ptToRotate.X - rotateAbout.X) + angleCos * (ptToRotate.Y - rotateAbout.Y) + rotateAbout.Y);
				return new IXRARIX.BaseDesigner.Drawing.Vector3(x, y, ptToRotate.Z);
			}

			/// <summary>
			/// Converts an arc or circle. The radius is always multiplied by ShapeScale, with no
			/// check for zero or negative scale. Every result ends with a square point marker at
			/// the centre.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.Arc dbArc, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = dbArc.Color;
				}

				Display.Entities.Data.ColorRGBA col = toColor(color);
				IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles style = dbArc.Style.Style;
				Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(col, style, (float)dbArc.Style.Thickness);

				Display.Math.Vector3 center = toVector(dbArc.Basepoint);

				// full circles
				if ((dbArc.StartAngle == dbArc.EndAngle) || (Math.Abs(dbArc.EndAngle - dbArc.StartAngle) >= 360)) {
					// A filled circle gets a CircleFill. The outline is added as well only when
					// the solid fill colour's alpha is above zero.
					if (dbArc.Fill.hasFill) {
						entities.Add(new Display.Entities.CircleFill(dbArc.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), toFillAt(dbArc.Fill)));
						if (dbArc.Fill.Solid.A > 0) {
							entities.Add(new Display.Entities.Arc(dbArc.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), wa));
						}
					}
					else {
						Display.Entities.Arc dispArc = new Display.Entities.Arc(dbArc.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), wa);
						entities.Add(dispArc);
					}
				}
				else {
					// An Orientation below 0.1 in absolute value counts as unrotated and uses a
					// plain plane at the centre. Anything larger builds the plane from the arc's
					// rotation matrix.
					if (Math.Abs(dbArc.Orientation) < 0.1) {
						Display.Entities.Arc dispArc = new Display.Entities.Arc(dbArc.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), (float)dbArc.StartAngle, (float)dbArc.EndAngle, wa);
						entities.Add(dispArc);
					}
					else {
						Display.Entities.Arc dispArc = new Display.Entities.Arc(dbArc.ID, toPlane(dbArc.Basepoint, dbArc.RotationMaxtrix), (float)(dbArc.Radius * dbArc.ShapeScale), (float)dbArc.StartAngle, (float)dbArc.EndAngle, wa);
						entities.Add(dispArc);

					}
				}

				// center of each arc
				Display.AttributeSystem.PointAt actr = new Display.AttributeSystem.PointAt(toColor(color), Display.AttributeSystem.PointStyle.square, 2, 1);
				// The centre marker is added for full circles and partial arcs alike, in the same
				// colour as the arc.
				entities.Add(new Display.Entities.Point(dbArc.ID, center, actr));
				return entities;
			}

			/// <summary>
			/// Draws each arc in Cloud as a partial arc, tagged with the cloud's ID rather than the
			/// arc's own. There is no full-circle test and no centre marker. A null Cloud yields an
			/// empty list.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.RevisionCloud revCloud, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = revCloud.Color;
				}
				Display.Entities.Data.ColorRGBA col = toColor(color);
				IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles style = revCloud.Style.Style;
				Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(col, style, (float)revCloud.Style.Thickness);

				if (revCloud.Cloud != null) {
					// arc cloud loop
					foreach (IXRARIX.BaseDesigner.Drawing.Arc cloudArc in revCloud.Cloud) {
						Display.Math.Vector3 center = toVector(cloudArc.Basepoint);
						if (Math.Abs(cloudArc.Orientation) < 0.1) {
							Display.Entities.Arc dispArc = new Display.Entities.Arc(revCloud.ID, new Display.Entities.Data.Plane(center), (float)(cloudArc.Radius * cloudArc.ShapeScale), (float)cloudArc.StartAngle, (float)cloudArc.EndAngle, wa);
							entities.Add(dispArc);
						}
						else {
							Display.Entities.Arc dispArc = new Display.Entities.Arc(revCloud.ID, toPlane(cloudArc.Basepoint, cloudArc.RotationMaxtrix), (float)(cloudArc.Radius * cloudArc.ShapeScale), (float)cloudArc.StartAngle, (float)cloudArc.EndAngle, wa);
							entities.Add(dispArc);
						}
					}
				}

				return entities;
			}

			/// <summary>
			/// Draws only the Polyline and Arc members of Pattern; any other entity type in the
			/// pattern is skipped. Every output is tagged with the hatch's ID and drawn with the
			/// hatch's wire attributes.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.Hatch hatch, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = hatch.Color;
				}

				Display.Entities.Data.ColorRGBA col = toColor(color);
				IXRARIX.BaseDesigner.Drawing.LineStyle.openGLStyles style = hatch.Style.Style;
				Display.AttributeSystem.WireAt wa = new Display.AttributeSystem.WireAt(col, style, (float)hatch.Style.Thickness);

				if (hatch.Pattern != null) {
					foreach (IXRARIX.BaseDesigner.Drawing.Entity entity in hatch.Pattern) {
						if (entity is IXRARIX.BaseDesigner.Drawing.Polyline) {
							IXRARIX.BaseDesigner.Drawing.Polyline poly = entity as IXRARIX.BaseDesigner.Drawing.Polyline;

							List<Display.Math.Vector3> pts = new List<Display.Math.Vector3>();
							// A two-vertex pattern line becomes an open segment and its Closed
							// flag is ignored. Longer polylines keep their Closed flag.
							if (poly.Vertices.Length == 2) {
								Display.Math.Vector3 dispStart = toVector(poly.Vertices[0]);
								Display.Math.Vector3 dispEnd = toVector(poly.Vertices[1]);
								entities.Add(new Display.Entities.PolyLine(hatch.ID, new List<Display.Math.Vector3> { dispStart, dispEnd }, wa));
							}
							else {
								for (int i = 0; i < poly.Vertices.Length; i++) {
									pts.Add(toVector(poly.Vertices[i]));
								}
								entities.Add(new Display.Entities.PolyLine(hatch.ID, pts, poly.Closed, wa));
							}
						}
						else if (entity is IXRARIX.BaseDesigner.Drawing.Arc) {
							IXRARIX.BaseDesigner.Drawing.Arc dbArc = entity as IXRARIX.BaseDesigner.Drawing.Arc;

							Display.Math.Vector3 center = toVector(dbArc.Basepoint);
							// Uses the same full-circle, fill and orientation rules as the Arc
							// overload, but adds no centre marker.
							if ((dbArc.StartAngle == dbArc.EndAngle) || (Math.Abs(dbArc.EndAngle - dbArc.StartAngle) >= 360)) {
								if (dbArc.Fill.hasFill) {
									entities.Add(new Display.Entities.CircleFill(hatch.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), toFillAt(dbArc.Fill)));
									if (dbArc.Fill.Solid.A > 0) {
										entities.Add(new Display.Entities.Arc(hatch.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), wa));
									}
								}
								else {
									Display.Entities.Arc dispArc = new Display.Entities.Arc(hatch.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), wa);
									entities.Add(dispArc);
								}
							}
							else {
								if (Math.Abs(dbArc.Orientation) < 0.1) {
									Display.Entities.Arc dispArc = new Display.Entities.Arc(hatch.ID, new Display.Entities.Data.Plane(center), (float)(dbArc.Radius * dbArc.ShapeScale), (float)dbArc.StartAngle, (float)dbArc.EndAngle, wa);
									entities.Add(dispArc);
								}
								else {
									Display.Entities.Arc dispArc = new Display.Entities.Arc(hatch.ID, toPlane(dbArc.Basepoint, dbArc.RotationMaxtrix), (float)(dbArc.Radius * dbArc.ShapeScale), (float)dbArc.StartAngle, (float)dbArc.EndAngle, wa);
									entities.Add(dispArc);
								}
							}
						}
					}
				}
				return entities;
			}

			/// <summary>
			/// Style, size and thickness come straight from the point entity; only the colour can
			/// be overridden.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.Point dbPoint, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = dbPoint.Color;
				}

				Display.AttributeSystem.PointAt pa = new Display.AttributeSystem.PointAt(toColor(color), dbPoint.Style, (float)dbPoint.Size, (float)dbPoint.Thickness);
				Display.Math.Vector3 loc = toVector(dbPoint.Location);
				entities.Add(new Display.Entities.Point(dbPoint.ID, loc, pa));

				return entities;
			}

			/// <summary>
			/// Once the leader's colour has been substituted, it is passed to every part. The
			/// arrow, extension, marker and text are therefore drawn in the leader's colour rather
			/// than their own.
			/// </summary>
			public static List<Display.Entities.Entity> toDispEntity(IXRARIX.BaseDesigner.Drawing.ComboLeader leader, Nullable<Color> color) {
				List<Display.Entities.Entity> entities = new List<Display.Entities.Entity>();
				if (!color.HasValue) {
					color = leader.Color;
				}

				// arrow
				if (leader.ArrowEntity != null) {
					entities.AddRange(toDispEntity(leader.ArrowEntity, color));
					// The extension is drawn only when an arrow exists; an extension without an
					// arrow is skipped.
					if (leader.ExtensionEntity != null) {
						entities.AddRange(toDispEntity(leader.ExtensionEntity, color));
					}
				}

				// marker
				if (leader.MarkerEntity != null) {
					entities.AddRange(toDispEntity(leader.MarkerEntity, color));
				}

				// text
				if (leader.TextEntity != null) {
					entities.AddRange(toDispEntity(leader.TextEntity, color));
				}

				return entities;
			}

			#endregion toDispEntity
		}
		#endregion EntityConvert Class
	}
}
