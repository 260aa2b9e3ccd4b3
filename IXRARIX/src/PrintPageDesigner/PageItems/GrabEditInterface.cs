/*
 * Members a page item implements to handle corner drags, report its minimum width and refresh
 * quickly.
 */
using System.Windows.Forms;

using IXRARIX.OpenGLDesigner.Commands;

namespace IXRARIX.PrintPageDesigner.PageItems
{
	public interface GrabEditInterface
	{
		bool CornerDragged(PageItemEdit command, MouseEventArgs e, IXRARIX.OpenGLDesigner.OpenGLDesigner OGdesigner);

		double MinWidth();

		void QuickUpdate();
	}
}
