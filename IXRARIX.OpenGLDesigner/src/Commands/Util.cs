/*
 * Designer commands for the OpenGL view: one picks an insert in another designer and hands it back
 * to a waiting connect command, one turns a selection into a new symbol design with a group insert
 * in its place, one draws a closed catalog-group boundary with a label, and the rest are debug
 * tools. The commands follow their base class's step model. Start begins the first step,
 * StepCompleted reacts to a finished step, and Execute does the work and raises a Complete status.
 * Edits take an undo memento before changing anything and a redo memento after, then call
 * CreateUndoItem. The pick command switches designers through the project UI, and
 * DesignerDataChanged then resumes the command that was waiting.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.BaseDesigner.Information;
using IXRARIX.BaseDesigner.Project;
using IXRARIX.Common;
using IXRARIX.OpenGLDesigner.DesignerClasses;
using IXRARIX.Project;
using IXRARIX.ProductSelection;
using Img = System.Drawing.Image;

namespace IXRARIX.OpenGLDesigner.Commands
{
	// after picking the dataset, need to go back to the source designer
	// then pick the specific symbol group sub insert where we want to connect
	[DisplayName("Connect")]
	public class PickSymbolGroupSubInsert : baseOpenGLCommand
	{
		SelectionStep select;
		/// <summary>
		/// Designer data that is reactivated when the pick finishes in Execute or is cancelled
		/// before any switch.
		/// </summary>
		public BaseDesignerData previousDrawData;
		/// <summary>
		/// The command waiting in the other designer. DesignerDataChanged resumes it and gives it
		/// the picked insert. Cancel clears it only when no designer switch has happened yet.
		/// </summary>
		public baseOpenGLCommand connectCommand;

		/// <summary>
		/// The picked product insert, wrapped with this designer's ID. When it is null,
		/// DesignerDataChanged abandons a SmartConnect instead of resuming it.
		/// </summary>
		public DrawingEntity? selectedInsert;

		/// <summary>
		/// Set once Execute has triggered the switch back, so a later Cancel does not raise the
		/// activation again or clear the pick.
		/// </summary>
		bool alreadyChangedDesigner;

		public PickSymbolGroupSubInsert (OpenGLDesigner designer) : base (designer)
		{
			_id = 1;
			_name = "PickSymbolGroupSubInsert";
			_shortcutKey = "x2";
			StatusBarName = "CONNECT";
			showEndButton = false;
			DefineSteps ();
		}

		void DefineSteps ()
		{
			select = new SelectionStep( this, StatusTypes.Selection, string.Format ("{0} - Left-click to select a control or luminaire to connect", StatusBarName), "Select");

			steps = new List<OperationStep> () { select };
		}

		/// <summary>
		/// The command has a single selection step, so finishing that one click goes straight to
		/// Execute.
		/// </summary>
		protected override void StepCompleted ()
		{
			Execute ();
		}

		public override bool HandleMouseUp (MouseEventArgs e)
		{
			// A right-click cancels, but the event is still passed to the current step afterwards.
			if (e.Button == MouseButtons.Right)
			{
				Cancel ();
			}
	
			return currentStep.HandleMouseUp (e);
		}

		public override void Start ()
		{
			// Reset on each start so that a Cancel before Execute can still switch back to the
			// previous designer.
			alreadyChangedDesigner = false;

			stepID = 0;
			currentStep = select;
			currentStep.Begin ();
		}

		public override bool Execute ()
		{
			OGdesigner.SelectedClear ();

			if (selectedEntities != null && selectedEntities.Count > 0)
			{
				// Only the first selected entity counts, and only when it is a ProductInsert.
				if (selectedEntities.FirstOrDefault () is ProductInsert pi)
				{
					selectedInsert = new DrawingEntity (designer.DesignerID, pi);
				}
			}

			// The flag is set before the activation is raised, so any later Cancel leaves the
			// designer switch and the pick alone.
			alreadyChangedDesigner = true;
			Project.Project.Instance.UI.RaiseActivateDesignerFromData(previousDrawData);

			return true;
		}

		public override void Cancel ()
		{
			base.Cancel ();
			if (!alreadyChangedDesigner)
			{
				selectedInsert = null;
				Project.Project.Instance.UI.RaiseActivateDesignerFromData(previousDrawData);
				connectCommand = null;
			}
		}

		/// <summary>
		/// Runs once the designer has changed. The waiting command is resumed in the now-current
		/// designer and is handed the picked insert.
		/// </summary>
		public override void DesignerDataChanged(BaseDesignerData currentData, BaseDesigner.BaseDesigner currentDesigner)
		{
			// For SmartConnect, the first pick fills the current-end fields. A later pick fills
			// the next-end fields and replays a left click at the saved mouse position, so the
			// connection goes on as if the user had clicked there.
			if (connectCommand is SmartConnect sc)
			{
				if (selectedInsert != null)
				{
					var od = (OpenGLDesigner)currentDesigner;
					bool hideOriginal = false;
					// A null currentInsert marks the first end of the connection. The pending
					// group insert becomes the current one and is added to both selections.
					if (sc.currentInsert == null)
					{
						hideOriginal = true;
						sc.currentInsert = sc.selectedSymbolGroupInsert;
						sc.currentSymbolGroupSubInsert = selectedInsert;
						sc.selectedSymbolGroupInsert = null;

						sc.selectedEntities.Add (sc.currentInsert);
						od.SelectedAdd (sc.currentInsert);
					}
					// Whatever command is running in the returned designer is cancelled first, so
					// that sc can be resumed from the step where it paused.
					currentDesigner.CancelCurrentCommand ();
					currentDesigner.ResumeCommand (sc);

					designer.PropertyPanel.SetCommandProperties (sc);
					od.FocusGLControl ();

					// hideOriginal stays false when the current end already existed, so this pick
					// supplies the next end instead.
					if (!hideOriginal)
					{
						sc.nextInsert = sc.selectedSymbolGroupInsert;
						sc.nextSymbolGroupSubInsert = selectedInsert;
						sc.selectedSymbolGroupInsert = null;

						sc.selectedEntities.Add (sc.nextInsert);
						od.SelectedAdd (sc.nextInsert);

						// The flag is raised only around the synthetic click, which lets
						// SmartConnect tell this replayed click apart from a real one.
						sc.returningFromSelectingNextSubInsert = true;
						sc.HandleMouseUp (new MouseEventArgs (MouseButtons.Left, 1, sc.savedLastMouseX, sc.savedLastMouseY, 0));
						sc.returningFromSelectingNextSubInsert = false;
					}
				}
				else
				{
					// Nothing usable was picked. With the flag set, Cancel runs only the base
					// cancel, so the designer is not switched again and connectCommand is kept.
					alreadyChangedDesigner = true;
					Cancel ();
				}
			}
			else if (connectCommand is IPickSymGrpCommand symGrpCommand)
			{
				// Other pick-capable commands are resumed the same way and then told of the pick.
				// The pick may be null here.
				var od = (OpenGLDesigner)currentDesigner;
				currentDesigner.CancelCurrentCommand ();
				currentDesigner.ResumeCommand (connectCommand);

				designer.PropertyPanel.SetCommandProperties (connectCommand);
				od.FocusGLControl ();

				symGrpCommand.SubInsertSelected (selectedInsert);
			}
		}
	}

	public class SymbolGroup : baseOpenGLCommand
	{
		/// <summary>
		/// Static, so the default label carries across command instances. Execute updates it after
		/// each confirmed label prompt.
		/// </summary>
		public static string lastSymbolLabel = "GRP";

		SelectionStep pick;
		RepeatStep repeat;

		public SymbolGroup(OpenGLDesigner designer) : base(designer)
		{
			_id = 3;
			_name = "SymbolGroup";
			_shortcutKey = "g2";
			StatusBarName = "SYMBOL GROUP";
			showEndButton = true;
			CanBeRepeatedWithRightClick = false;
			DefineSteps ();
		}

		void DefineSteps ()
		{
			pick = new SelectionStep (this, StatusTypes.NoPrompt, string.Format("{0} - Left-click to select objects", StatusBarName), "Select");
			// This hint uses the count as it was at construction. StepCompleted rewrites both
			// hints after each pick.
			repeat = new RepeatStep(pick, this, StatusTypes.NoPrompt, string.Format ("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectionCount, StatusBarName), "GetBasepoint", 1);

			this.steps = new List<OperationStep>() { pick, repeat };
		}

		protected override void StepCompleted()
		{
			// Only the designer's highlight set is de-duplicated; selectedEntities itself is left
			// unchanged.
			var distinct = selectedEntities.Distinct();
			OGdesigner.SelectedClear ();
			OGdesigner.SelectedAdd (distinct.ToArray ());
			OGdesigner.Draw ();

			// After a completed step, window selection is turned off on the pick step for the
			// picks that follow.
			pick.windowSelection = false;
			pick.hint = repeat.hint = string.Format ("{1} - {0} object(s) selected, select more or right-click to complete - Press Control + left-click to deselect an object", selectedEntities.Count(), StatusBarName);
		}

		public override bool HandleMouseUp(MouseEventArgs e)
		{
			// A right-click finishes the group and returns false. Any other button goes to the
			// base handler.
			if (e.Button == MouseButtons.Right)
			{
				this.Execute();
			}
			else
				return base.HandleMouseUp(e);

			return false;
		}

		public override void Start()
		{
			// A selection that exists before the command starts is used at once, and the pick
			// steps are skipped.
			if( selectionCount > 0)
			{
				Execute();
				return;
			}

			RaiseCommandStatusChanged(StatusTypes.Selection, string.Format("{1} - {0} object(s) selected, Right-click to Erase", selectionCount, StatusBarName));

			// Reset the Selection and Start Pick
			OGdesigner.SelectedClear ();

			this.currentStep = pick;
			// StepCompleted is run once before any pick to refresh the highlight and the hint.
			StepCompleted ();

			this.currentStep.Begin();
			pick.hint = repeat.hint = string.Format ("{1} - {0} object(s) selected, Right-click to Erase", selectedEntities.Count (), StatusBarName);
		}

		public override void Cancel()
		{
			// Clear entity selections and deselect them from the entity manager
			selectedEntities.Clear ();
			OGdesigner.SelectedClear ();
			OGdesigner.Draw ();
			base.Cancel();
		}

		public override bool Execute()
		{
			if (selectedEntities != null)
			{
				// An empty selection completes the command without any change.
				if (selectedEntities.Count <= 0)
				{
					RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - {0}", selectionCount, StatusBarName));
					return true;
				}

				// Remove the entities that aren't allowed in symbol groups
				bool notifyUser = false;
				// Iterating over a copy lets entities be removed from selectedEntities inside the
				// loop.
				foreach (Entity e in selectedEntities.ToArray ())
				{
					if (!SymbolGroupManager.EntAllowedInSymbolGroup (designer.DesignerID, e))
					{
						selectedEntities.Remove (e);
						notifyUser = true;
					}
				}


					// Remove the endpoint connections of the entities not part of the selection
					foreach (Entity e in selectedEntities.ToArray ())
					{
						// A connectable entity with a node stays only if it is not Text, its
						// node's product is selected, and any parent node lies in this drawing
						// with its product also selected. Contains checks the list as it shrinks,
						// so an entity removed earlier can cause a later one to be dropped.
						if (e is IConnectable iConnectable)
						{
							var node = IXRARIX.Project.Project.Instance.Connections.FindNode(iConnectable.ConnectionID);
							if (node != null)
							{
								if (e is Text)
								{
									notifyUser = true;
									selectedEntities.Remove (e);
								}
								else if (!selectedEntities.Contains (node.Product))
								{
									notifyUser = true;
									selectedEntities.Remove (e);
								}
								else if (node.Parent != null)
								{
									if (node.Parent.DrawingID != designer.DesignerID)
									{
										notifyUser = true;
										selectedEntities.Remove (e);
									}
									else if (!selectedEntities.Contains (node.Parent.Product))
									{
										notifyUser = true;
										selectedEntities.Remove (e);
									}
								}
							}
							else
							{
							// A connectable entity without a node is dropped only when it is a
							// wire length label, and this does not set notifyUser.
							if( designer.EntManager.WireLengthLabels.AreWireLengthLabels(new Entity[] { e }).Length == 1)
								selectedEntities.Remove (e);
							}
						}
					}


				// The filtering above may have removed everything, so the count is checked again.
				if (selectedEntities.Count <= 0)
				{
					designer.UI.ShowNotificationBar ("None of the selected entities are allowed in a symbol group.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);
					RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - {0}", selectionCount, StatusBarName));
					return true;
				}

				string label = null;
				using (var prompt = new frmEnterProdGroupCat ())
				{
					prompt.Text = "Enter a label for the new group's symbol";
					// Cancelling the label prompt completes the command with nothing created.
					if (prompt.ShowForm (Project.Project.Instance.ProductSchedule.ControlLabelFromCatalog("", lastSymbolLabel, true, "")) == DialogResult.Cancel)
					{
						RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - {0}", selectionCount, StatusBarName));
						return true;
					}

					label = prompt.catalog;
					// The full entry becomes the label. The default for next time is derived from
					// it by LettersFromDirtyString.
					lastSymbolLabel = prompt.catalog.LettersFromDirtyString();
				}

					// The undo memento is created before any change. Its entities and nodes are
					// filled in later from the erase and copy results.
					Memento undo = undoRedo.CreateUndo (null);
					// The copy gets the negated base point as its offset, while the insert is
					// placed at the base point itself. For example, a base point of (10, 4) gives
					// (-10, -4, 0) for the copy and (10, 4) for the insert.
					var bounds = new BlockDefinition(-1, selectedEntities.ToArray ()).GetBounds (false);
					var basePoint = new Vector3(-bounds.Basepoint.X, -bounds.Basepoint.Y, 0);

					// A new symbol design is registered with fresh designer data of kind Symbol.
					// Its ID is the target of the copy below.
					var symbol = Project.Project.Instance.AddDesign(label, 0);
					var symbolData = new BaseDesignerData (-1, Guid.NewGuid (), label, true, BaseDesignerData.Kind.Symbol);
					Project.Project.Instance.RegisterNewDesignerData (symbol, symbolData, true);
					// sync it up first
					var layoutData = Project.Project.Instance.GetLayoutDesignerData ().FirstOrDefault ();
					// View properties come from the first layout designer, if there is one.
					if (layoutData != null)
						symbolData.EntMgr.SyncViewProperties (layoutData.EntMgr);

					var info = Copy.QuickCopy3 (selectedEntities.ToArray(), designer.DesignerID, symbolData.ID, basePoint, false, true);

					// A failed copy removes the new symbol design again, and Cancel clears the
					// selection.
					if (info == null)
					{
						Project.Project.Instance.RemoveDesign (symbol, BaseDesignerData.Kind.Symbol, true);
						Cancel ();
						return true;
					}

					// The symbol-group product carries the label, the group ties that product to
					// the symbol design, and an insert of it is created in this drawing at the
					// base point.
					var symbolProduct = Project.Project.Instance.ProductSchedule.AddNewSymbolGroupProduct (label);
					var group = new IXRARIX.BaseDesigner.Project.SymbolGroup (symbolProduct.ID, symbolData.ID);
					Project.Project.Instance.SymGroupManager.AddGroup (group);

					var insert = Project.Project.Instance.SymGroupManager.AddGroupInsert (symbolProduct.ID, designer.DesignerID, bounds.Basepoint);
					
					// we need to add this before erasing the contents so that the connections do not get deleted
					// add to object manager
					OGdesigner.SceneAdd (new Entity[] { insert }, true);

					// Erase writes no undo of its own. Its before and after data are folded into
					// this command's undo and redo.
					var eraseCommand = new Erase (OGdesigner) { WriteUndo = false };

					eraseCommand.OnCommandStatusChanged += designer.CurrentCommand_OnCommandStatusChanged;

					// Erase is made the current command only for the quick erase, and then this
					// command is restored.
					OGdesigner.SetCurrentCommand( eraseCommand );
					var info2 = eraseCommand.QuickErase2(selectedEntities, false);
					OGdesigner.SetCurrentCommand (this);
					if (info2.Before.Ents != null)
					{
						var copies = new ConcurrentHashSet<Entity> ();
						// The erased entities are deep-copied in parallel, which is why a
						// concurrent set collects them for the undo memento.
						Parallel.ForEach(info2.Before.Ents, ent =>
						{
							copies.Add(ent.DeepCopy());
						} );
						undo.Ents = copies.ToArray ();
					}
					undo.OtherDesignUndo = info2.Before.OtherDesignUndo;

					// Redo recreates the new insert. Both mementos then collect the connection
					// nodes from the erase and from the copy.
					Memento redo = undoRedo.CreateRedo (new Entity[] { insert });

					undo.AddNodes (info2.Before.Nodes);

					// add the nodes from the copy data
					undo.AddNodes (info.Before.Nodes);
					redo.AddNodes (info.After.Nodes);

					redo.AddNodes (info2.After.Nodes);
					CreateUndoItem (null);

					// The partial-removal warning is shown only after the group has been created.
					if (notifyUser)
						designer.UI.ShowNotificationBar ("Not all of the selected entities are allowed within a symbol group.", AppUIController.NotificationType.Error, AppUIController.StandardNotificationTime);

					RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - {0}", selectionCount, StatusBarName));
				}
			return true;
		}
	}


	[DisplayName("Catalog Group Polyline")]
	public class ProdGroupPoly : ClosedPolyline
	{
		public ProdGroupPoly(OpenGLDesigner designer) : base(designer)
		{
			_id = 13;
			_name = "ProdGroupPoly";
			_shortcutKey = "pl";
			StatusBarName = "CATALOG GROUP POLYLINE";
			LineColor = Color.Magenta;
			LineStyle = new LineStyle (2, LineStyle.openGLStyles.HIDDEN);
		}

		public override bool Execute()
		{
			// At least three points are needed. With fewer, the preview ends and the status
			// reports a cancel with no boundary.
			if (Points.Count > 2)
			{
				string catalog = null;
				using (var prompt = new frmEnterProdGroupCat ())
				{
					// The last catalog entered is the default. It is static on ProductGroupManager
					// and is updated after each confirmed prompt.
					if (prompt.ShowForm(ProductGroupManager.lastCreatedGroupCatalog ) == DialogResult.Cancel)
					{
						Cancel();
						return true;
					}
					catalog = prompt.catalog;
					ProductGroupManager.lastCreatedGroupCatalog = prompt.catalog;
				}
				OGdesigner.PreviewEnd ();
				// The group lookup is marked for refresh before the new boundary is added.
				Project.Project.Instance.ProdGroupManager.lookupNeedsRefresh = true;
				undoRedo.CreateUndo(null);
				// The ring is closed explicitly: a repeated last point is dropped and the first
				// point is appended. For example, both A,B,C,A and A,B,C become A,B,C,A.
				if (Points[0] == Points[Points.Count - 1])
					Points.RemoveAt(Points.Count - 1);
				Points.Add(Points[0]);

				var poly = designer.EntManager.CreateLine(Points.ToArray(), null, null );
				poly.Closed = true;
				poly.Color = LineColor;
				poly.Style = LineStyle;
				poly.Fill = aFillStyle;

				var bounds = poly.GetBounds ();
				// The label sits half the bounds' width to the left of the base point and half its
				// length plus 0.2 below it. For example, bounds 4 wide and 2 long put it at the
				// base point plus (-2, -1.2).
				var catText = designer.EntManager.CreateText(bounds.Basepoint + new Vector3(-bounds.Width / 2, -bounds.Length / 2 - 0.2, 0), catalog, LineColor);
				// The label keeps its font family and style, and its size is set to the entity
				// manager's product label height.
				catText.Font = new Font (catText.Font.FontFamily, designer.EntManager.ProductLabelHeight, catText.Font.Style);

				// store it in the project
				Project.Project.Instance.ProdGroupManager.AddNewBoundary (poly, catText, catalog, designer.DesignerID);

				OGdesigner.SceneAdd (new Entity[] { poly, catText }, true );
				// The polyline and its label become the selection, so the redo memento records
				// both.
				selectedEntities.Clear ();
				selectedEntities.Add( poly );
				selectedEntities.Add( catText );

				undoRedo.CreateRedo(selectedEntities);
				CreateUndoItem(null);
				RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{1} - Catalog Group Polygon created with {0} vertices", Points.Count(), StatusBarName));
			}
			else
			{
				OGdesigner.PreviewEnd ();
				RaiseCommandStatusChanged(StatusTypes.Complete, string.Format("{0} - Command Canceled", StatusBarName));
			}

			OGdesigner.Draw ();
			return true;
		}
	}

	[DisplayName("Debug GL Error")]
	public class DebugCreateError : baseOpenGLCommand
	{

		public DebugCreateError (OpenGLDesigner designer) : base(designer)
		{
			_id = 46;
			_name = "DebugCreateError";
			_shortcutKey = "xyz";
			_viewOnly = true;
			StatusBarName = "DEBUG CREATE ERROR";
			CanBeRepeatedWithRightClick = false;
		}

		protected override void StepCompleted()
		{
		}

		public override void Start ()
		{
			Execute ();
		}


		public override void Cancel ()
		{
			base.Cancel ();
		}


		public override bool Execute ()
		{
			var r = new Random ();
			// Next(0, 8) returns 0 to 7, so one of the eight cases is picked at random. The
			// default label shares case 7's path.
			int val = r.Next (0, 8);

			switch (val)
			{
				case 0:
					designer.UI.ShowNotificationBar ("Throwing error Open GL...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_OPENGL ();
					break;
				case 1:
					designer.UI.ShowNotificationBar ("Throwing error Bad data...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_BAD_DATA ();
					break;
				case 2:
					designer.UI.ShowNotificationBar ("Throwing error Runtime...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_RUNTIME ();
					break;
				case 3:
					designer.UI.ShowNotificationBar ("Throwing error Shader...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_SHADER ();
					break;
				case 4:
					designer.UI.ShowNotificationBar ("Throwing error Shutdown...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_SHUTDOWN ();
					break;
				case 5:
					designer.UI.ShowNotificationBar ("Throwing error Startup...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_STARTUP ();
					break;
				case 6:
					designer.UI.ShowNotificationBar ("Throwing error Warning...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error_WARNING ();
					break;
				case 7:
				default:
					designer.UI.ShowNotificationBar ("Throwing error Error...", AppUIController.NotificationType.Information, 3000);
					OGdesigner.RenderWindow.Debug_Tools.Generate_Error ();
					break;
			}
			RaiseCommandStatusChanged (StatusTypes.Complete, "");

			return true;
		}
	}

	[DisplayName("Debug View Clipping")]
	public class DebugViewClipping : baseOpenGLCommand
	{
		public DebugViewClipping (OpenGLDesigner designer) : base(designer)
		{
			_id = 46;
			_name = "DebugViewClipping";
			_shortcutKey = "xyz";
			_viewOnly = true;
			StatusBarName = "DEBUG VIEW CLIPPING";
			CanBeRepeatedWithRightClick = false;
		}

		public DebugViewClipping ()
		{
		}

		protected override void StepCompleted()
		{
		}

		public override void Start ()
		{
			Execute ();
		}


		public override void Cancel ()
		{
			base.Cancel ();
		}


		/// <summary>
		/// Static, so while it is set, a later run of this command opens no second form and only
		/// completes.
		/// </summary>
		public static frmViewClipping activeFrm = null;

		public override bool Execute ()
		{
			if (activeFrm == null)
			{
				activeFrm = new DesignerClasses.frmViewClipping ();
				activeFrm.Show (designer);
			}
			RaiseCommandStatusChanged (StatusTypes.Complete, "");

			return true;
		}
	}

	[DisplayName("Debug Pattern Lights")]
	public class DebugPatternLights : baseOpenGLCommand
	{
		public DebugPatternLights (OpenGLDesigner designer) : base(designer)
		{
			_id = 46;
			_name = "DebugPatternLights";
			_shortcutKey = "xyz";
			_viewOnly = true;
			StatusBarName = "DEBUG PATTERN LIGHTS";
			CanBeRepeatedWithRightClick = false;
		}

		public DebugPatternLights ()
		{
		}

		protected override void StepCompleted()
		{
		}

		public override void Start ()
		{
			Execute ();
		}


		public override void Cancel ()
		{
			base.Cancel ();
		}


		/// <summary>
		/// Static, so while it is set, a later run of this command opens no second form and only
		/// completes.
		/// </summary>
		public static frmPatternLights activeFrm = null;

		public override bool Execute ()
		{
			if (activeFrm == null)
			{
				activeFrm = new DesignerClasses.frmPatternLights ();
				activeFrm.Show (designer);
			}
			RaiseCommandStatusChanged (StatusTypes.Complete, "");

			return true;
		}
	}


	[DisplayName("Debug Light Settings")]
	public class DebugLightSettings : baseOpenGLCommand
	{
		public DebugLightSettings (OpenGLDesigner designer) : base(designer)
		{
			_id = 46;
			_name = "DebugLightSettings";
			_shortcutKey = "xyz";
			_viewOnly = true;
			StatusBarName = "DEBUG LIGHT SETTINGS";
			CanBeRepeatedWithRightClick = false;
		}

		public DebugLightSettings ()
		{
		}

		protected override void StepCompleted()
		{
		}

		public override void Start ()
		{
			Execute ();
		}


		public override void Cancel ()
		{
			base.Cancel ();
		}


		/// <summary>
		/// Static, so while it is set, a later run of this command opens no second form and only
		/// completes.
		/// </summary>
		public static frmLightSettings activeFrm = null;

		public override bool Execute ()
		{
			if (activeFrm == null)
			{
				activeFrm = new DesignerClasses.frmLightSettings ();
				activeFrm.Show (designer);
			}
			RaiseCommandStatusChanged (StatusTypes.Complete, "");

			return true;
		}
	}

	[DisplayName("Debug Print Smart Room Data")]
	public class DebugPrintSmartRoomData : baseOpenGLCommand
	{
		public DebugPrintSmartRoomData (OpenGLDesigner designer) : base(designer)
		{
			_id = 55;
			_name = "DebugPrintSmartRoomData";
			_shortcutKey = "abc";
			StatusBarName = "DEBUG PRINT SMART ROOM DATA";
			CanBeRepeatedWithRightClick = false;
		}

		public override void Start ()
		{
			Execute ();
		}

		/// <summary>
		/// Only raises the UI event. Unlike the other debug commands here, it raises no Complete
		/// status.
		/// </summary>
		public override bool Execute()
		{
			Project.Project.Instance.UI.RaiseDebugPrintSmartRoomData ();
			return true;
		}

	}
}
