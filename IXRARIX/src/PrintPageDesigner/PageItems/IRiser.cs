/*
 * Members a riser page item exposes: columns, label, detail number, position, drawing entities, a
 * block insert and a write-only controller link, plus update, label and bounding-box methods.
 */
using IXRARIX.BaseDesigner.Drawing;

namespace IXRARIX.PrintPageDesigner.PageItems
{
	public interface IRiser
	{
		int Columns
		{
			get;
			set;
		}

		string Label
		{
			get;
			set;
		}

		string DetailNumber
		{
			get;
			set;
		}

		Vector3 TopLeft
		{
			get;
			set;
		}

		Entity[] DrawData
		{
			get;
			set;
		}

		BlockInsert BlockInstance
		{
			get;
			set;
		}

		PageItemController Controller
		{
			set;
		}

		void Update();

		void RefreshLabel();

		void SetLabel();

		Rectangle BoundingBox();
	}
}
