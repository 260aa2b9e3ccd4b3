/*
 * Describes one step of a command that needs user input. A step holds a name, a hint, a cursor and
 * its owning BaseCommand, and has virtual mouse and key handlers that subclasses override; the
 * base versions all return false. Begin clears Complete, applies the step's cursor to the
 * command's designer, reports the status and hint through the command, and then moves
 * waitingForUserInput to inProcess. Setting Complete to true raises StepCompleted.
 */
using System.Windows.Forms;

namespace IXRARIX.BaseDesigner.Commands
{
	public class OperationStep
	{
		public OperationStep(string name, string hint, BaseCommand command)
		{
			this.name = name;
			this.hint = hint;
			this.command = command;

			CursorIcon = Cursors.Arrow;
		}

		public event System.EventHandler StepCompleted;

		public Cursor CursorIcon { get; set; }

		protected BaseCommand.StatusTypes status;
		protected BaseCommand command;

		private string name;

		public string hint = "";

		private bool complete = false;
		/// <summary>
		/// Each assignment of true raises StepCompleted, even when the step is already complete.
		/// Assigning false raises nothing.
		/// </summary>
		public bool Complete
		{
			get { return complete; }
			set
			{
				complete = value;
				if (complete== true)
				{
					OnStepCompleteChanged();
				}
			}
		}

		#region command processing events
		public virtual bool HandleMouseMove(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleMouseUp(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleMouseDown(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleMouseClick(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleMouseDblClick(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleMouseWheel(MouseEventArgs e)
		{
			return false;
		}

		public virtual bool HandleKeyDown(KeyEventArgs e)
		{
			return false;
		}

		public virtual bool HandleKeyUp(KeyEventArgs e)
		{
			return false;
		}

		public virtual bool HandleKeyPress(KeyPressEventArgs e)
		{
			return false;
		}
		#endregion

		public virtual void Begin()
		{
			Complete = false;
			SetCursor();
			// The status reported here is the value held before the switch below, so listeners see
			// waitingForUserInput rather than inProcess.
			command.RaiseCommandStatusChanged(status, hint);
			if (status == BaseCommand.StatusTypes.waitingForUserInput)
				status = BaseCommand.StatusTypes.inProcess;
		}

		/// <summary>
		/// Does nothing when the command has no designer.
		/// </summary>
		public virtual void SetCursor()
		{
			if (command.designer != null)
				command.designer.Cursor = CursorIcon;
		}

		protected virtual void OnStepCompleteChanged()
		{
			StepCompleted?.Invoke(this, System.EventArgs.Empty);
		}
	}
}
