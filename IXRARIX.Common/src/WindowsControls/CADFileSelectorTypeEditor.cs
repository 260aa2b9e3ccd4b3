/*
 * Edits a string path property through a modal file dialog limited to .dwg files, starting from
 * the current path when that file exists and returning the chosen path.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace IXRARIX.Common.WindowsControls
{
	public class CADFileSelectorTypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			if (context == null || context.Instance == null)
				return base.GetEditStyle(context);
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			if (context == null || context.Instance == null || provider == null)
				return value;

			try
			{
				IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
				OpenFileDialog ofd = new OpenFileDialog();
				ofd.Filter = "CAD Files (*.dwg)|*.dwg";
				ofd.CheckFileExists = true;
				// set the initial file to what we already have (if it exists)
				string fname = (string)value;
				// A null or missing path opens the dialog blank, so a cancel then returns null
				// instead of the old path.
				if (!System.IO.File.Exists(fname))
					fname = null;
				ofd.FileName = fname;

				using (ofd)
				{
					if (ofd.ShowDialog() == DialogResult.OK)
					{
						// The lowercased extension must appear in the filter text, e.g. PLAN.DWG
						// gives .dwg and is kept.
						if (ofd.Filter.Contains(System.IO.Path.GetExtension(ofd.FileName).ToLower()))
						{
							fname = ofd.FileName;
						}
					}
				}

				return fname;
			}
			catch (Exception e)
			{
				throw new Exception("Cannot set CAD file from selector. " + e.Message);
			}
		}
	}
}
