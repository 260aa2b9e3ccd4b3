/*
 * Captures the print designer's page-item controller, the project's correction manager and the
 * designer's layer manager as protobuf byte arrays. They are serialized with one type model built
 * from the entity, print-item and correction-manager metadata. DefineMetaInfo makes the memento
 * itself serializable as a Memento subtype. TrimUnchangedInfo compares a before/after pair and
 * drops every field whose bytes are equal in both.
 */
using IXRARIX.BaseDesigner;
using IXRARIX.BaseDesigner.Drawing;
using IXRARIX.Project;
using IXRARIX.PrintPageDesigner.PageItems;
using ProtoBuf.Meta;
using System.Collections.Generic;

namespace IXRARIX.PrintPageDesigner.Commands
{
	public class PrintMemento : Memento
	{
		public byte[] Controller;
		public byte[] CorrectionsMgr;
		public byte[] LayerMgr;

		public PrintMemento(ICollection<Entity> ents, PrintDesigner designer) : base(ents, designer, false)
		{
			var model = TypeModel.Create();
			model = BaseDesigner.EntityManager.EntityManager.DefineEntityMetaInfo(model);
			model = PageItemController.DefinePrintItemMetaInfo(model);
			CorrectionsManager.DefineCorrectionMgrMetaInfo(model, CorrectionsManager.CurrentVersion);

			Controller = ProtobufHelper<PageItemController>.ToByteArray(designer.PageItems, model);
			CorrectionsMgr = ProtobufHelper<CorrectionsManager>.ToByteArray(Project.Project.Instance.CorrectionManager, model);
			LayerMgr = ProtobufHelper<BaseDesigner.EntityManager.LayerManager>.ToByteArray(designer.EntManager.Layers, model);
		}

		private PrintMemento()
		{

		}

		public override RuntimeTypeModel DefineMetaInfo(RuntimeTypeModel rtmodel)
		{
			var model = base.DefineMetaInfo(rtmodel);
			PageItemController.DefinePrintItemMetaInfo(model);

			// The guard registers the subtype and fields only once per model. Subtype tag 102 and
			// field tags 1 to 3 must stay unchanged or stored data will not read back.
			if (!model.IsDefined(typeof(PrintMemento)))
			{
				model[typeof(Memento)].AddSubType(102, typeof(PrintMemento));

				var pmem = model.Add(typeof(PrintMemento), false);
				pmem.Add(1, "Controller");
				pmem.Add(2, "CorrectionsMgr");
				pmem.Add(3, "LayerMgr");
			}

			return model;
		}

		/// <summary>
		/// Each equal field is set to null in both mementos. Fields that differ, and pairs that are
		/// not both PrintMementos, are left untouched.
		/// </summary>
		public override void TrimUnchangedInfo(ref Memento before, ref Memento after)
		{
			PrintMemento pbefore = before as PrintMemento;
			PrintMemento pafter = after as PrintMemento;
			if (pbefore != null && pafter != null)
			{
				if (ByteArrayCompare(pbefore.Controller, pafter.Controller))
				{
					pbefore.Controller = pafter.Controller = null;
				}
					if (ByteArrayCompare(pbefore.CorrectionsMgr, pafter.CorrectionsMgr))
				{
					pbefore.CorrectionsMgr = pafter.CorrectionsMgr = null;
				}

				if (ByteArrayCompare(pbefore.LayerMgr, pafter.LayerMgr))
				{
					pbefore.LayerMgr = pafter.LayerMgr = null;
				}
			}
		}
	}
}
