/*
 * Operation step that stores the given status type, defaulting its name to "Input" and its hint to
 * "Enter data".
 */
using IXRARIX.BaseDesigner.Commands;

namespace IXRARIX.OpenGLDesigner.Commands
{
	public class InputStep : baseOpenGLOperationStep
	{
		#region Constructors

		public InputStep(baseOpenGLCommand command, IXRARIX.BaseDesigner.Commands.BaseCommand.StatusTypes status, string hint = "Enter data", string name = "Input")
			: base(name, hint, command)
		{
			this.status = status;
		}
		#endregion Constructors
	}
}
