/*
 * Crops a layout drawing on a print page to a polygon the user clicks out. The command first looks
 * for a LayoutDrawingPageItem among the selected entities. If one was already selected at Start,
 * it skips straight to the vertex steps; otherwise it finds one in the selection steps and then
 * jumps there. Left clicks add vertices, mouse moves redraw a closed preview through the cursor,
 * Backspace removes the last vertex, and a right click runs Execute. Execute closes the polygon,
 * pulls its vertices inside the drawing's placed bounding box, rejects an outline that crosses
 * itself, and stores the rest as the drawing's ClippingPath with undo and redo records.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using IBD = IXRARIX.BaseDesigner.Drawing;
using IBEM = IXRARIX.BaseDesigner.EntityManager;

namespace IXRARIX.OpenGLDesigner.Commands
{
	[DisplayName("Crop Drawing")]
	public class CropDrawingPolygon : basePrintCommand
	{
		/// <summary>
		/// The drawing to crop. It stays null until a selected entity maps to a
		/// LayoutDrawingPageItem, and Execute only crops when it is set.
		/// </summary>
		protected LayoutDrawingPageItem drawing;

		/// <summary>
		/// Crop vertices in click order; UndoStep trims them from the end.
		/// </summary>
		protected List<IBD.Vector3> Points = new List<IBD.Vector3>();
		/// <summary>
		/// Pick data from each left click in the vertex step, passed to PickGetPointData and
		/// PickPointAdd on every lookup and redraw.
		/// </summary>
		protected List<IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData> pickPointDatas = new List<IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData>();

		protected SelectionStep select;
		protected RepeatStep repeat;

		protected BasepointStep basepoint;
		protected RepeatStep repeatPt;
		/// <summary>
		/// Set on every mouse move once a drawing is chosen, then reused by the next click; it is
		/// computed at click time only when no move has set it.
		/// </summary>
		protected IXRARIX.OpenGLDesigner.OpenGLDesigner.PickPointData currentPickPoint;
		/// <summary>
		/// The last click position, stored so StepCompleted can look up a pick point when none is
		/// cached.
		/// </summary>
		public int positionX = 0;
		public int positionY = 0;

		public CropDrawingPolygon(PrintDesigner designer)
			: base(designer)
		{
			_id = 4;
			_name = "CropDrawingPolygon";
			_shortcutKey = "kk";
			StatusBarName = "POLY CROP DRAWING";
			showEndButton = true;
			DefineSteps();
		}

		private void DefineSteps()
		{
			select = new SelectionStep(this, StatusTypes.Normal,
				string.Format("{0} - Left-click to select Drawing", StatusBarName),
				"Select");
			select.UseGlobalFilters = false;
			repeat = new RepeatStep(select, this, StatusTypes.Normal,
				string.Format("{0} - Left-click to select Drawing", StatusBarName),
				"GetBasepoint");
			basepoint = new BasepointStep(this, StatusTypes.Normal,
				string.Format("{0} - Left-click first vertex of crop polygon", StatusBarName),
				"GetBasepoint");
			repeatPt = new RepeatStep(basepoint, this, StatusTypes.Normal,
				"{0} - Left-click next vertex or right-click to complete", StatusBarName);

			basepoint.UseSnap = false;

			// The list order matters: Start and StepCompleted jump with stepID 2, which is
			// basepoint, after select (0) and repeat (1); repeatPt is 3.
			steps = new List<OperationStep>()
			{
				select,
				repeat,
				basepoint,
				repeatPt
			};
		}

		protected override void StepCompleted()
		{
			// In the selection steps, the first selected entity that maps to a
			// LayoutDrawingPageItem becomes the target and the command moves to the vertex step;
			// if nothing matches, it stays in selection.
			if (currentStep == select || currentStep == repeat)
			{
				foreach (IBD.Entity ent in selectedEntities)
				{
					BasePageItem item = PrintDesigner.PageItems.GetPageItemFromEntities(ent);
					if (item != null && item is LayoutDrawingPageItem)
					{
						drawing = (LayoutDrawingPageItem)item;
						stepID = 2;
						currentStep = steps[stepID];
						select.Complete = true;
						repeat.Complete = true;
						currentStep.Begin();
						break;
					}
				}
				// This status is raised in both cases, including right after the jump to the
				// vertex step.
				RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{0} - Left-click to select Drawing to crop", StatusBarName));
				return;
			}
			else if (currentStep == basepoint || currentStep == repeatPt)
			{
				// The vertex normally comes from the point cached by HandleMouseMove; only when
				// there is none is it looked up from the stored click position.
				if (currentPickPoint == null)
				{
					currentPickPoint = OGdesigner.PickGetPointData(positionX, positionY, pickPointDatas);
				}
				// A point equal to the last vertex by the vector's != operator is not added again,
				// so clicking the same spot twice adds no second vertex.
				if (Points.Count > 0)
				{
					if (Points.Last() != currentPickPoint.Point)
						Points.Add(currentPickPoint.Point);
				}
				else
				{
					Points.Add(currentPickPoint.Point);
				}
				// Undo becomes available from the second vertex on; with only one vertex, UndoStep
				// would cancel the command.
				if (Points != null && Points.Count() > 1)
					HasUndoableSteps = true;
			}
		}

		public override void UndoStep()
		{
			// Example: with vertices A, B, C, undo removes C and the preview becomes the closed
			// outline A, B, A. With A, B, undo leaves only A, no outline is drawn, and the command
			// cancels below.
			if (Points != null && Points.Count() > 1)
			{
				pickPointDatas.RemoveAt(pickPointDatas.Count() - 1);
				Points.RemoveAt(Points.Count() - 1);

				OGdesigner.PreviewStart();
				if (Points.Count > 1)
				{
					List<IBD.Vector3> pts = new List<IBD.Vector3>();
					pts.AddRange(Points);
					pts.Add(Points[0]);
					IBD.Polyline pl = new IBD.Polyline(OGdesigner.PreviewId(), pts.ToArray()) { Color = previewColor, Closed = true };
					OGdesigner.PreviewAdd(pl);
				}
				OGdesigner.PickPointAdd(pickPointDatas);
				OGdesigner.Draw();
			}
			if (Points != null && Points.Count() > 1)
				HasUndoableSteps = true;
			else
			{
				HasUndoableSteps = false;
				Cancel();
			}
		}

		public override bool HandleKeyDown(KeyEventArgs e)
		{
			// Backspace takes back the last vertex and is handled here instead of reaching the
			// base handler.
			if (e.KeyCode == Keys.Back)
			{
				UndoStep();
				return true;
			}
			return base.HandleKeyDown(e);
		}

		public override bool HandleMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)//right click ends command
			{
				return Execute();
			}
			else if (currentStep == basepoint)
			{
				// Stored before the step handles the click, so StepCompleted can use the click
				// position when no pick point is cached.
				positionX = e.X;
				positionY = e.Y;
				bool result = basepoint.HandleMouseUp(e);
				if (currentPickPoint == null)
				{
					currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
				}
				// The click is added to pickPointDatas and to the step's reference points every
				// time, whether or not Points grew.
				pickPointDatas.Add(currentPickPoint);
				basepoint.ReferencePoints.Add(currentPickPoint.Point);
				return result;
			}
			else
				return base.HandleMouseUp(e);
		}

		public override bool HandleMouseMove(MouseEventArgs e)
		{
			// Once a drawing is chosen, each move rebuilds the preview: the cursor pick point,
			// earlier pick data and, from the first vertex on, a closed outline through the
			// cursor. With vertices A and B and cursor C, the outline is A, B, C, A.
			if (select.Complete)
			{
				OGdesigner.PreviewStart();
				currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
				PickPointDisplay(currentPickPoint);
				OGdesigner.PickPointAdd(pickPointDatas);
				DrawCursorPickPoint(currentPickPoint, e);
				if (Points.Count > 0)
				{
					List<IBD.Vector3> pts = new List<IBD.Vector3>();
					pts.AddRange(Points);
					pts.Add(currentPickPoint.Point);
					pts.Add(Points[0]);
					IBD.Polyline pl = new IBD.Polyline(OGdesigner.PreviewId(), pts.ToArray()) { Color = previewColor, Closed = true };
					OGdesigner.PreviewAdd(pl);
				}
				OGdesigner.Draw();
				if (Points.Count > 0)
				{
					// The displacement runs from the last vertex to the cursor and is shown to
					// three decimals; a last vertex at (2,1) and a cursor at (5,5) show 3.000,
					// 4.000.
					IBD.Vector3 d = (currentPickPoint.Point - Points[Points.Count - 1]);
					RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{2} - Left-click next vertex or right-click to complete - Displacement: {0:N3}, {1:N3}", d.X, d.Y, StatusBarName));
				}
			}
			else
			{
				return currentStep.HandleMouseMove(e);
			}
			return true;
		}

		public override void Start()
		{
			RaiseCommandStatusChanged(StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
			// Same search as in StepCompleted, so a drawing that was already selected skips the
			// selection steps entirely.
			foreach (IBD.Entity ent in selectedEntities)
			{
				BasePageItem item = PrintDesigner.PageItems.GetPageItemFromEntities(ent);
				if (item != null && item is LayoutDrawingPageItem)
				{
					drawing = (LayoutDrawingPageItem)item;
					stepID = 2;
					currentStep = steps[stepID];
					select.Complete = true;
					repeat.Complete = true;
					currentStep.Begin();
					break;
				}
			}
			// select.Complete is only set when a drawing was found, so reaching here means nothing
			// matched and selection starts from step 0.
			if (!select.Complete)
			{
				currentStep = steps[0];
				currentStep.Begin();
				RaiseCommandStatusChanged(StatusTypes.Normal, string.Format("{0} - Select Drawing to crop", StatusBarName));
			}
		}

		public override bool Execute()
		{
			// The preview ends first, so the cursor outline is gone whatever happens next.
			OGdesigner.PreviewEnd();
			// At least three vertices and a chosen drawing are needed; otherwise the command
			// reports that it was cancelled and leaves the drawing unchanged.
			if (Points.Count > 2 && drawing != null)
			{
				// The undo snapshot is taken before the points or the drawing change.
				undoRedo.CreateUndo(null);
				// Repeating the first vertex closes the outline before clamping and the crossing
				// test.
				Points.Add(Points[0]);

				//Confine the crop deeply, corner to border.
				IBD.Rectangle rect = drawing.BoundingBox();
				// A box with zero width or length skips clamping. Otherwise the box is scaled by
				// the instance's ShapeScale about a default vector and only then shifted by its
				// Basepoint, so shifting does not get scaled too.
				if (rect != null && rect.Width > 0 && rect.Length > 0)
				{
					//Scale, then move
					rect.Scale(new IBD.Vector3(), drawing.BlockInstance.ShapeScale, drawing.BlockInstance.ShapeScale);
					rect.Move(drawing.BlockInstance.Basepoint);

					for (int i = 0; i < Points.Count; i++)
					{
						// Each vertex, including the closing one, is pulled into the placed box.
						Points[i] = Points[i].FitPointInRectangle(rect);
					}
				}
				IBD.Polyline tempPoly = new IBD.Polyline(-1, Points.ToArray());
				// An outline that crosses itself is rejected, and the drawing keeps its current
				// clipping.
				if (tempPoly.IsSelfCrossing())
				{
					RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Crop line invalid", StatusBarName));
				}
				else
				{
					//Crop
					OGdesigner.SceneRemove(drawing.DrawData);
					drawing.ClippingPath = tempPoly;
					drawing.Update();
					OGdesigner.SceneAdd(drawing.DrawData, true);

					undoRedo.CreateRedo(null);
					CreateUndoItem();
				}
				// This is also raised after the invalid-crop message, so that path ends with
				// "Command Finished" too.
				RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Finished", StatusBarName));
			}
			else
			{
				RaiseCommandStatusChanged(StatusTypes.Finish, string.Format("{0} - Command Canceled", StatusBarName));
			}
			OGdesigner.Draw();
			return true;
		}
	}
}
