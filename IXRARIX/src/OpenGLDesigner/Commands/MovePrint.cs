/*
 * Moves selected print-page entities from a start point to a destination point. The steps run
 * select, repeat, basepoint, then destinationpoint; Start skips to the start-point step when
 * entities are already selected, and QuickMove can enter at the destination step with a known
 * start. Once the start point is set, mouse moves remove the selected page items from the scene
 * and show them as one preview block instance offset to the cursor. Execute moves every entity by
 * Distance, relocates the page items behind block inserts and refreshes the scene; Cancel adds the
 * removed page items back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IBD = IXRARIX.BaseDesigner.Drawing;
using IBD_C = IXRARIX.BaseDesigner.Commands;
using IBEM = IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.OpenGLDesigner.Commands;
using System.ComponentModel;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;
using IOG = IXRARIX.OpenGLDesigner.OpenGLDesigner;
using Display.Entities;
using Display.Math;

namespace IXRARIX.OpenGLDesigner.Commands
{
	[DisplayName("Move")]
	public class MovePrint : basePrintCommand
	{
		SelectionStep select;
		BasepointStep basepoint;
		BasepointStep destinationpoint;
		RepeatStep repeat;
		IBD.Vector3 lastLocation;
		protected IOG.PickPointData currentPickPoint;
		/// <summary>
		/// Pick data from clicks after the selection step; a click computes a new entry only when
		/// no mouse move cached one.
		/// </summary>
		protected List<IOG.PickPointData> pickPointDatas = new List<IOG.PickPointData>();
		
		public MovePrint(PrintDesigner designer)
			: base(designer)
		{
			_id = 5;
			_name = "MovePrint";
			_shortcutKey = "mp";
			StatusBarName = "MOVE";

			DefineSteps();
		}

		private bool BasepointPicked
		{
			get
			{
				if (basepoint != null && basepoint.Complete)
					return true;
				return false;
			}
		}
		/// <summary>
		/// Destination minus start with Z dropped; for example, a start at (1,2,3) and a
		/// destination at (4,6,9) give (3,4,0).
		/// </summary>
		public IBD.Vector3 Distance
		{
			get
			{
				IBD.Vector3 offset = destinationpoint.Location - basepoint.Location;
				offset.Z = 0;
				return offset;
			}
		}

		private void DefineSteps()
		{
			// These hints are formatted once, with the selection count at construction time;
			// StepCompleted and Start rewrite them with the current count.
			select = new SelectionStep(this, IBD_C.BaseCommand.StatusTypes.Start,
				string.Format("{0} - Left-click to select object", StatusBarName),
				"Select");
			repeat = new RepeatStep(select, this, IBD_C.BaseCommand.StatusTypes.Normal,
				string.Format("{1} - {0} objects selected, select more or right-click to continue - Press Control + left-click to deselect an object", selectionCount, StatusBarName),
				"GetBasepoint");

			basepoint = new BasepointStep(this, IBD_C.BaseCommand.StatusTypes.Normal,
				string.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName),
				"GetBasepoint");
			destinationpoint = new BasepointStep(this, IBD_C.BaseCommand.StatusTypes.Normal,
				string.Format("{0} - Left-click destination point for move", StatusBarName),
				"GetBasepoint");

			steps = new List<IBD_C.OperationStep>()
			{
				select,
				repeat,
				basepoint,
				destinationpoint
			};
		}

		/// <summary>
		/// Runs after each completed step. It highlights the current selection, updates the
		/// start-point hint while the start is still open, and once the start is set gives its
		/// location to the destination step as a reference point.
		/// </summary>
		protected override void StepCompleted()
		{
			//Called when selection is picked
			OGdesigner.SelectedClear();
			OGdesigner.SelectedAdd(selectedEntities);
			OGdesigner.Draw();

			if (!basepoint.Complete)
				basepoint.hint = string.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName);
			else if (basepoint.Complete)
			{
				destinationpoint.ReferencePoints.Add(basepoint.Location);
			}
			select.hint = repeat.hint = string.Format("{1} - {0} objects selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
		}

		/// <summary>
		/// Returns to the selection step and drops the cached preview block so the next move
		/// rebuilds it.
		/// </summary>
		private void Reset()
		{
			stepID = 0;
			previewEntities = null;
			basepoint.Complete = false;
			OGdesigner.PreviewEnd();
			baseBlock = null;
		}

		/// <summary>
		/// Enters directly at the destination step with moveStart as the start point, skipping
		/// selection and start-point picking; it moves whatever selectedEntities already holds.
		/// </summary>
		public void QuickMove(IOG.PickPointData moveStart)
		{ 
			basepoint.Location = moveStart.Point;
			basepoint.Complete = true;
			destinationpoint.ReferencePoints.Add(basepoint.Location);
			stepID = 3;
			currentStep = steps[stepID];
			currentStep.Begin();
			destinationpoint.SetCursorFromFile("move.cur");
			pickPointDatas.Add(moveStart);
		}
		
		/// <summary>
		/// Jumps to the start-point step; the destination cursor is set now for later.
		/// </summary>
		public void QuickMove2()
		{ 
			stepID = 2;
			currentStep = steps[stepID];
			currentStep.Begin();
			destinationpoint.SetCursorFromFile("move.cur");
		}

		public override bool HandleMouseMove(MouseEventArgs e)
		{
			// Until the start point exists, moves go to the base handler.
			if (!BasepointPicked)
				return base.HandleMouseMove(e);

			OGdesigner.PreviewStartFrame();

			// Snapping uses the destination step's reference points, which include the start
			// point.
			currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, destinationpoint.ReferencePoints);
		
			PickPointDisplay(currentPickPoint);
			// The preview block is built once and kept until Reset or ResetPreview clears it. Its
			// preview entities become a display Block, and the original page items leave the scene
			// so only the moving copy shows.
			if (previewEntities == null)
			{
				CreatePreviewEntities();
				lastLocation = basepoint.Location;
			}

			if (previewEntities != null && baseBlock == null)
			{
				List<Entity> temp = IOG.EntityConvert.toDispEntity(new IBD.BlockDefinition(OGdesigner.PreviewId(), previewEntities), previewColor, OGdesigner.showAttributePoints);
				baseBlock = temp.FirstOrDefault() as Block;
				OGdesigner.PreviewAdd(baseBlock);

				foreach (BasePageItem item in PrintDesigner.PageItems.GetPageItemFromEntities(selectedEntities))
				{
					OGdesigner.SceneRemove(item.DrawData);
				}
			}
			if (baseBlock != null)
			{
				// Each move deletes the previous instance and adds one shifted by the offset from
				// the start; a start at (2,2) and a cursor at (5,3) place it at (3,1). An id of
				// zero or below means there is no instance yet.
				if (blockInstanceId > 0)
					OGdesigner.PreviewDelete(blockInstanceId);

				Vector3 displacement = IOG.EntityConvert.toVector(currentPickPoint.Point - basepoint.Location);
				blockInstanceId = OGdesigner.PreviewId();
				BlockInstance inst = new BlockInstance(blockInstanceId, new Display.Entities.Data.Plane(displacement), baseBlock.AppId);
				OGdesigner.PreviewAdd(inst);
			}

			lastLocation = currentPickPoint.Point;
			OGdesigner.Draw();
			RaiseCommandStatusChanged(IBD_C.BaseCommand.StatusTypes.Normal,
				string.Format("{1} - Left-click destination point for move - Displacement: {0}", currentPickPoint.Point - basepoint.Location, StatusBarName));
			return true;
		}

		public override bool HandleMouseUp(MouseEventArgs e)
		{
			// A right click while selecting ends selection and moves to the start-point step,
			// running Execute first if nothing is selected; this path returns false.
			if (currentStep == select && e.Button == MouseButtons.Right)
			{
				if (selectedEntities.Count == 0)
					Execute();
				stepID = 2;
				currentStep = steps[stepID];
				StepCompleted();
				currentStep.Begin();
			} else if (e.Button == MouseButtons.Right)//right click ends command
			{
				return Execute();
			}
			else
			{
				// Clicks after selection record their pick point, computing one if no mouse move
				// cached it.
				if (currentStep != select)
				{
					if (currentPickPoint == null)
					{
						currentPickPoint = OGdesigner.PickGetPointData(e.X, e.Y, pickPointDatas);
					}
					pickPointDatas.Add(currentPickPoint);
				}
				return base.HandleMouseUp(e);
			}
			return false;
		}

		public override void Start()
		{
			RaiseCommandStatusChanged(IBD_C.BaseCommand.StatusTypes.Start, "Command Started");

			// When entities are already selected, the selection steps are skipped and those
			// entities are highlighted.
			if (selectedEntities.Count() == 0)
				stepID = 0;
			else
			{
				stepID = 2;
				basepoint.hint = string.Format("{1} - Left-click start point to move {0} objects", selectionCount, StatusBarName);
				OGdesigner.SelectedAdd(selectedEntities);
				OGdesigner.Draw();
			}
			currentStep = steps[stepID];
			currentStep.Begin();
		}

		public override void Cancel()
		{
			// After base.Cancel and Reset, the page items removed by the preview are added back to
			// the scene.
			base.Cancel();
			Reset();
			List<BasePageItem> items = PrintDesigner.PageItems.GetPageItemFromEntities(selectedEntities);
			if (items != null)
			{
				foreach (BasePageItem item in items)
				{
					OGdesigner.SceneAdd(item.DrawData, true);
				}
			}
			OGdesigner.Draw();
		}
		public override bool Execute()
		{
			// Both points must be complete; otherwise nothing moves, but Reset and the finish
			// message still run.
			if (selectedEntities != null && (basepoint.Complete & destinationpoint.Complete))
			{
				bool fullRedraw = false;
				OGdesigner.SelectedClear();
				OGdesigner.PreviewEnd();
				baseBlock = null;

				// Undo is recorded from the selected entities that are not page items, before they
				// move; redo is recorded from the same set afterwards.
				undoRedo.CreateUndo(PrintDesigner.PageItems.NonPageItemEnts(selectedEntities));

				// A set, so each entity is refreshed only once even if page-item draw data
				// overlaps the selection.
				HashSet<IBD.Entity> updateEnts = new HashSet<IBD.Entity>();

				List<BaseDrawingItem> updateItems = new List<BaseDrawingItem>();
				foreach (IBD.Entity ent in selectedEntities)
				{
					ent.Move(Distance);
					if (ent is IBD.BlockInsert)
					{
						IBD.BlockInsert bi = (IBD.BlockInsert)ent;
						BasePageItem item = PrintDesigner.PageItems.GetPageItemFromEntities(bi);
						if (item != null)
						{
							// The page item follows the insert's new basepoint and its draw data
							// is queued for refresh; drawing items are also updated later.
							item.Relocate(bi.Basepoint);
							
							foreach (IBD.Entity ged in item.DrawData)
							{
								updateEnts.Add(ged);
							}

							if (item is BaseDrawingItem)
								updateItems.Add((BaseDrawingItem)item);

							// If a moved block's Symbol is longer than 10000, the whole scene is
							// cleared and every entity is refreshed instead of swapping single
							// entries.
							if (bi.BlockReference != null && bi.BlockReference.Symbol.Length > 10000)
								fullRedraw = true;
						}
					}
					updateEnts.Add(ent);
				}

				undoRedo.CreateRedo(PrintDesigner.PageItems.NonPageItemEnts(selectedEntities));
				CreateUndoItem();
				
				if (fullRedraw)
				{
					OGdesigner.SceneClear();
					PrintDesigner.RefreshAllEnts(true);
				}
				else
				{
					// Otherwise the changed entities are swapped in the scene, and each drawing
					// item's draw data is removed, rebuilt by Update and added back.
					OGdesigner.SceneRemove(updateEnts);
					OGdesigner.SceneAdd(updateEnts, true);
					foreach (BaseDrawingItem di in updateItems)
					{
						OGdesigner.SceneRemove(di.DrawData);
						di.Update();
						OGdesigner.SceneAdd(di.DrawData, true);
					}
				}
				
				OGdesigner.Draw();
			}
			// Distance in the message reads the step locations after Reset, which does not clear
			// them.
			Reset();
			RaiseCommandStatusChanged(IBD_C.BaseCommand.StatusTypes.Finish,
				string.Format("{2} - Moved {0} objects {1}", selectionCount, Distance, StatusBarName));
			return true;
		}
	}
}
