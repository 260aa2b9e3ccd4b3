/*
 * Registers protobuf field numbers for TypicalData and TypicalManager on a runtime model so the
 * typicals file can be written and read.
 */
using ProtoBuf.Meta;

namespace IXRARIX.BaseDesigner.Typicals
{
    public static class TypicalProto
    {
        public static int CurrentVersion = 1;

        /// <summary>
        /// The version argument is ignored and version 1 is always applied; a null model falls back
        /// to RuntimeTypeModel.Default.
        /// </summary>
        public static RuntimeTypeModel DefineEntityMetaInfo(RuntimeTypeModel model, int version)
        {
            if (model == null)
                model = RuntimeTypeModel.Default;

            model = MetaInfoVersion1(model);

            return model;
        }


        public static RuntimeTypeModel MetaInfoVersion1(RuntimeTypeModel model)
        {
            // The check lets the model be set up more than once; field numbers must not change, or
            // existing typicals files will not read back.
            if (model.IsDefined(typeof(TypicalData)) == false)
            {
                MetaType mt = model.Add(typeof(TypicalData), false);

                mt.Add(1, "Wired");
                mt.Add(2, "NotWired");
                mt.Add(3, "ReferencedProductTypes");

                model.Add(typeof(TypicalManager), false).Add(1, "savedTypicals");
            }

            return model;
        }
    }
}
