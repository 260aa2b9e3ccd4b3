/*
 * Shared base types for print-page commands. basePrintOperationStep keeps its owning command as a
 * basePrintCommand. basePrintCommand holds the PrintDesigner, the cached preview block and the
 * instance id that MovePrint reuses across mouse moves; ResetPreview clears that cache so the next
 * move rebuilds it.
 */
using IB = IXRARIX.BaseDesigner;
using IBC = IXRARIX.BaseDesigner.Commands;
using IBEM = IXRARIX.BaseDesigner.EntityManager;
using IBD = IXRARIX.BaseDesigner.Drawing;
using DR = Display.Entities;
using DisplayData = Display.Entities.Data;
using System.Windows.Forms;
using IOG = IXRARIX.OpenGLDesigner.OpenGLDesigner;
using IXRARIX.PrintPageDesigner;
using IXRARIX.PrintPageDesigner.PageItems;

namespace IXRARIX.OpenGLDesigner
{
	public class basePrintOperationStep : IBC.OperationStep
	{
		protected basePrintCommand OGcommand;

		public basePrintOperationStep(string name, string hint, basePrintCommand command) : base(name, hint, command)
		{
			OGcommand = command;
		}
	}

	public class basePrintCommand : baseOpenGLCommand
	{
		public PrintDesigner PrintDesigner;
		protected int blockInstanceId;
		protected DR.Block baseBlock;

		public basePrintCommand(PrintDesigner designer) : base(designer)
		{
			this.PrintDesigner = designer;
			// Right-click repeat is off, and the commands shown use right click to finish or
			// advance instead.
			CanBeRepeatedWithRightClick = false;
		}

		public override bool HandleMouseMove(MouseEventArgs e)
		{
			return base.HandleMouseMove(e);
		}

		public override void CreatePreviewEntities()
		{
			//Too many clumsy hoops to make these 100% perfect.
			base.CreatePreviewEntities_FastBlocks();
		}

		public override void ResetPreview()
		{
			baseBlock = null;
			// -1 marks that there is no preview instance; MovePrint only deletes ids above zero.
			blockInstanceId = -1;
			OGdesigner.PreviewEnd();
		}
	}
}
