/*
 * Collects product inserts into a named typical. Start runs Execute at once when products are
 * already selected; otherwise it starts the pick step. After each completed step, the designer's
 * selection and the hint, which shows the product count, are refreshed. A right-click calls
 * Execute, which asks for a name, adds and saves the typical through the project's
 * TypicalsManager, then clears the selection and reports the command finished.
 */
using IXRARIX.BaseDesigner.Commands;
using IXRARIX.BaseDesigner.DesignerClasses;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.BaseDesigner.EntityManager;
using IXRARIX.Project;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace IXRARIX.OpenGLDesigner.Commands
{
	[DisplayName("Create Typical")]
	public class CreateTypical : baseOpenGLCommand
	{
		#region Constructors

		public CreateTypical(OpenGLDesigner designer)
			: base(designer)
		{
			_id = 1;
			_name = "CreateTypical";
			_shortcutKey = "kk";
			StatusBarName = "CREATE TYPICAL";
			showEndButton = true;

			DefineSteps();
		}

		#endregion Constructors

		#region Properties

		protected SelectionStep pick;
		protected RepeatStep repeat;

		/// <summary>
		/// Builds the list from selectedEntities, ignoring anything that is not a ProductInsert;
		/// keying by entity ID means an entity selected twice counts once.
		/// </summary>
		protected List<ProductInsert> SelectedProducts
		{
			get
			{
				Dictionary<int, ProductInsert> products = new Dictionary<int, ProductInsert>();

				foreach (var entity in selectedEntities)
				{
					if (entity is ProductInsert product)
					{
						products[entity.ID] = product;
					}
				}

				return products.Values.ToList();
			}
		}

		#endregion Properties

		#region Methods

		protected virtual void DefineSteps()
		{
			pick = new SelectionStep(this, IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.Hint, $"{StatusBarName} - Left-click to select Control/Luminaires for typical", "Select");
			pick.allowWindowSelect = false;
			pick.CmdFilter = new EntityManager.SelectionFilter[1];

			repeat = new RepeatStep(pick, this, IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes.Hint, $"{StatusBarName} - Select additional Controls/Luminaires", "GetBasepoint", 1);

			steps = new List<OperationStep>() { pick, repeat };
		}

		protected override void StepCompleted()
		{
			OGdesigner.SelectedClear();
			OGdesigner.SelectedAdd(selectedEntities);
			OGdesigner.PreviewEnd();
			// Both steps get the same hint, so the count shows whichever step is active, for
			// example "3 product(s) selected".
			pick.hint = repeat.hint = $"{StatusBarName} - {SelectedProducts.Count()} product(s) selected. Select more or right-click to complete - Press Control + left-click to deselect an object";
			OGdesigner.Draw();
		}

		public override bool HandleMouseUp(MouseEventArgs e)
		{
			// right click will end the command
			if (e.Button == MouseButtons.Right)
			{
				return Execute();
			}

			return base.HandleMouseUp(e);
		}

		public override void Start()
		{
			// Products already in selectedEntities skip picking entirely and go straight to
			// naming.
			if (SelectedProducts.Count > 0)
			{
				Execute();
			}
			else
			{
				currentStep = pick;
				// Calling StepCompleted before Begin pushes the current selection and the count
				// hint to the designer before the first click.
				StepCompleted();

				currentStep.Begin();

				RaiseCommandStatusChanged(StatusTypes.Starting, $"{StatusBarName} - Left-click to select Controls/Luminaires to add to typical");
			}
		}

		public override bool Execute()
		{
			if (SelectedProducts.Count > 0)
			{
				using (UserStringInput si = new UserStringInput())
				{
					si.Value = "";
					si.Label = "Enter Typical Name";
					si.StartPosition = FormStartPosition.CenterParent;

					// A cancelled dialog or a blank name saves nothing, but the selection is still
					// cleared and the command still finishes.
					if (si.ShowDialog(designer) == DialogResult.OK && !string.IsNullOrWhiteSpace(si.Value))
					{
						Project.Project.Instance.TypicalsManager.AddTypical(si.Value, SelectedProducts, designer.DesignerID, true);
						Project.Project.Instance.TypicalsManager.Save();
					}
				}
			}

			OGdesigner.SelectedClear();
			OGdesigner.Draw();

			RaiseCommandStatusChanged(StatusTypes.Finished, $"{StatusBarName} - Command Finished");

			// Execute returns false on every path, including after a right-click.
			return false;
		}
		#endregion Methods
	}
}
