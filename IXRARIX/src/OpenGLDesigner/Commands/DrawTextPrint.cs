/*
 * Text command for print pages that remembers its font from one run to the next. On Start it
 * creates a shared font the first time, applies it, clears any selection and begins the current
 * step. Execute copies the font in use back into the shared field before running the base Execute.
 */
using IBD = IXRARIX.BaseDesigner.Drawing;
using IOG = IXRARIX.OpenGLDesigner.OpenGLDesigner;
using IBD_C = IXRARIX.BaseDesigner.Commands;
using System.Linq;
using System.Windows.Forms;
using DR = System.Drawing;
using System.ComponentModel;
using IXRARIX.OpenGLDesigner.Commands;
using IXRARIX.PrintPageDesigner;

namespace IXRARIX.OpenGLDesigner.Commands
{
	/// <summary>
	/// Draws text on layout page
	/// </summary>
	[DisplayName("Text")]
	class DrawTextPrint : DrawText
	{
		/// <summary>
		/// Static, so every DrawTextPrint instance starts with the font from the last one that
		/// executed.
		/// </summary>
		private static DR.Font lastPrintFont;

		public DrawTextPrint(IOG designer)
			: base(designer)
		{
			_id = 175;
			_name = "DrawTextPrint";
			_shortcutKey = "tx";

			StatusBarName = "DRAW TEXT PRINT";
			DefineSteps();
		}

		public override void Start()
		{
			//last font used
			if (lastPrintFont == null)
			{
				// Only on the first run: Arial, sized from one foot converted through the project
				// units.
				lastPrintFont = new DR.Font("Arial", (float)IXRARIX.Project.Project.Instance.Units.ConvertFeetTo(1.0, true));
			}
			font = lastPrintFont;
			//clear selections when starting
			selectedEntities.Clear();
			designer.PropertyPanel.SetEntityProperties(selectedEntities.ToArray());

			RaiseCommandStatusChanged(IBD_C.BaseCommand.StatusTypes.Start, string.Format("{0} - Command Started", StatusBarName));
			currentStep = steps[this.stepID];
			currentStep.Begin();
		}
		public override bool Execute()
		{
			lastPrintFont = Font;
			return base.Execute();
		}

	}
}
