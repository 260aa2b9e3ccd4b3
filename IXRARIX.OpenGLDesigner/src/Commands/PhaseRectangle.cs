/*
 * Two-point rectangle command that draws a closed outline with a text label on a phase layer. It
 * registers both with the project's phase manager, either as a new phase or as another outline of
 * an existing phase. Start resets the phase state and can reuse the phase from the previous run
 * through the static lastPhaseName and triggeredFromRightClick, which all instances share. The
 * PhaseID setter copies name, colour, style and Existing from the chosen phase. Execute then takes
 * pt1 and pt2, picks or creates the layer, records undo/redo and adds both entities to the scene.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Drawing;

using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.Products;
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.PropertyPanel;
using IXRARIX.Project;
using Rectangle = IXRARIX.BaseDesigner.Drawing.Rectangle;

namespace IXRARIX.OpenGLDesigner.Commands
{
	[DisplayName("Phase")]
	public class PhaseRectangle : Rectangle2pt
	{
		private string _phaseName; //this is the localized variable for when the Phase property is not set
		/// <summary>
		/// Set to true by DetermineLayer only when it had to create the phase layer; Execute then
		/// refreshes the layers panel before adding entities.
		/// </summary>
		private bool AddedLayer;

		/// <summary>
		/// Written by Execute after each created rectangle and read by Start to find the phase to
		/// reuse.
		/// </summary>
		public static string lastPhaseName;
		/// <summary>
		/// Start reads this and then clears it, so it affects only the next start.
		/// </summary>
		public static bool triggeredFromRightClick;

		public PhaseRectangle(OpenGLDesigner designer) : base(designer)
		{
			_id = 7;
			_name = "PhaseRectangle";
			_shortcutKey = "h2";
			StatusBarName = "PHASE RECTANGLE";
			DefineSteps();
			aLineStyle = new LineStyle(2, LineStyle.openGLStyles.SOLID);
			aColor = Color.Green;
		}

		[Browsable(true), Category("Phase"), DisplayName("Phase"), Editor("combo", "Phases")]
		public int PhaseID
		{
			get
			{
				// With no referenced phase the property reports 0.
				if (referencedPhase != null)
				{
					return referencedPhase.ID;
				}
				return 0;
			}
			set
			{
				// When the lookup finds no phase, the else branch only stores the next suggested
				// name locally, because PhaseName's setter has no phase to rename.
				referencedPhase = Project.Project.Instance.PhaseManager.GetPhase(value);
				if (referencedPhase != null)
				{
					_phaseName = referencedPhase.Name;
					this.Existing = referencedPhase.Existing;
					aColor = referencedPhase.Color;
					aLineStyle = referencedPhase.Style;
					_phaseName = referencedPhase.Name;
				}
				else
				{
					PhaseName = Project.Project.Instance.PhaseManager.NextPhaseName();
				}
				// Runs on every set, including the ones made from Start.
				OGdesigner.PropertyPanel.UpdateProperties(BaseProperty.PropertyTypes.Object);
			}
		}

		private Phase referencedPhase
		{
			get;
			set;
		}

		[Category("Phase"), DisplayName("Name"), Browsable(true)]
		public string PhaseName
		{
			get
			{
				if (referencedPhase != null)
				{
					return referencedPhase.Name;
				}
				return _phaseName;
			}
			set
			{
				if (!string.IsNullOrEmpty(value))
				{
					// Setting the name renames the referenced project phase itself, not just this
					// command's copy.
					if (referencedPhase != null) referencedPhase.Name = value;
					_phaseName = value;
				}
			}
		}

		public bool Existing
		{
			get; set;
		}

		[Browsable(false)]
		public FillStyle aFillStyle
		{
			get; set;
		}


		public override void Start()
		{
			// Running the setter with -1 looks up that ID and, when nothing is found, gives
			// _phaseName a fresh suggested name; the reference is then cleared regardless.
			PhaseID = -1;
			referencedPhase = null;
			this.Existing = false;

			// A phase is reused only for a right-click launch with a remembered name; it is
			// matched by name and the first match wins.
			if (triggeredFromRightClick && !string.IsNullOrEmpty(lastPhaseName))
			{
				referencedPhase = Project.Project.Instance.PhaseManager.GetAllPhases().FirstOrDefault(x => x.Name == lastPhaseName);
			}

			triggeredFromRightClick = false;

			if (referencedPhase == null)
			{
				PhaseName = Project.Project.Instance.PhaseManager.NextPhaseName();
			}
			else
			{
				// Applies the reused phase's settings; setting PhaseID runs the lookup again by
				// that ID and refreshes the property panel.
				PhaseName = referencedPhase.Name;
				aColor = referencedPhase.Color;
				aLineStyle = referencedPhase.Style;
				this.PhaseID = referencedPhase.ID;
				this.Existing = referencedPhase.Existing;
			}

			// The base start runs only after the phase state is settled.
			base.Start();
		}

		private Layer DetermineLayer()
		{
			// Uses the first system layer whose name contains "Phase"; if none exists, a phase
			// layer is added and AddedLayer is flagged.
			var result = designer.EntManager.Layers.GetAllLayers().Where(x => x.IsSystemLayer && x.Name.Contains("Phase")).FirstOrDefault();
			if (result != null) return result;
			AddedLayer = true;
			return designer.EntManager.Layers.AddPhaseLayer(true);
		}

		public override bool Execute()
		{
			// The rubber-band preview is removed before any check, so it disappears on every
			// outcome.
			OGdesigner.PreviewEnd();
			if (pt1.Complete && pt2.Complete)
			{
				// Example: pt1 (0,0) and pt2 (4,2) give width 4, height 2 and centre (2,1).
				double width = Math.Abs(pt1.Location.X - pt2.Location.X);
				double height = Math.Abs(pt1.Location.Y - pt2.Location.Y);
				// A zero-length side, such as pt1 (2,5) and pt2 (8,5), creates nothing and only
				// reports a status.
				if (width > 0 && height > 0)
				{
					//find center point and set the rectangle dimensions to it so we have proper offsets for rotation
					Vector3 center = new Vector3((pt1.Location.X + pt2.Location.X) / 2, (pt1.Location.Y + pt2.Location.Y) / 2, 0);

					//create and track undo if required
					undoRedo.CreateUndo(null);

					var phaseLayer = DetermineLayer();

					//create the text and rectangle
					var rect = new BaseDesigner.Drawing.Rectangle(-1, center, width, height);
					var rectPoly = designer.EntManager.CreateLine(rect.GetVertices());
					rectPoly.Closed = true;
					rectPoly.Color = aColor;
					rectPoly.Style = aLineStyle;
					rectPoly.Layer = phaseLayer.ID;
					rectPoly.Fill = aFillStyle;

					// The label sits 0.5 right and 0.5 up from the corner returned by FindCorner,
					// aligned left and bottom.
					var txt = designer.EntManager.CreateText(rectPoly.FindCorner(false, true) + new Vector3(0.5, 0.5, 0), PhaseName, aColor, designer.EntManager.ProductLabelHeight, Text.HAlign.Left, Text.VAlign.Bottom);
					// The text goes on the phase layer's first child layer when one exists,
					// otherwise on the phase layer itself.
					if (phaseLayer.HasChildren)
					{
						txt.Layer = phaseLayer.GetChildren.First().ID;
					}
					else
					{
						txt.Layer = phaseLayer.ID;
					}
					
					// No referenced phase means a new phase is created; otherwise the rectangle is
					// added as one more outline of that phase.
					if (referencedPhase == null)
					{
						var phase = Project.Project.Instance.PhaseManager.AddPhase(PhaseName, designer.DesignerID, txt, rectPoly);

						phase.Color = aColor;
						phase.Style = aLineStyle;
						phase.Existing = this.Existing;

						// Remembered so a later right-click start can reuse this phase.
						lastPhaseName = phase.Name;
					}
					else
					{
						Project.Project.Instance.PhaseManager.AddOutline(referencedPhase.ID, designer.DesignerID, txt, rectPoly);
						lastPhaseName = referencedPhase.Name;
					}
					// The selection list doubles as the set of entities passed to the scene and to
					// the redo record.
					selectedEntities.Clear();
					selectedEntities.Add(rectPoly);
					selectedEntities.Add(txt);
					if (AddedLayer)
					{
						OGdesigner.LayersPanel.UpdateLayers(designer.EntManager.Layers);
						OGdesigner.SceneAdd(selectedEntities);
					}
					else
					{
						OGdesigner.SceneAdd(selectedEntities);
					}
					
					// Redo is captured after the entities exist; CreateUndo was given null earlier
					// because nothing existed before.
					undoRedo.CreateRedo(selectedEntities);

					//create undo item
					CreateUndoItem();
					// The placeholders are {0} width, {1} length and {2} the status bar name.
					RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{2} - Created Rectangle {0} by {1}", rect.Width, rect.Length, StatusBarName));

					//update the index of things in the drawing space
					designer.UI.RaiseDesignerPropsChanged(designer);
				}
				else
				{
					RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Rectangle not created, 0 length side", StatusBarName));
				}
			}
			else
			{
				RaiseCommandStatusChanged(StatusTypes.Success, string.Format("{0} - Command Canceled", StatusBarName));
			}
			OGdesigner.Draw();
			// Returns true on every path.
			return true;
		}
	}
}
