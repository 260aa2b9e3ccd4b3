/*
 * Describes a type that serializes itself with protobuf-net under a numbered schema version. It
 * can write itself to bytes or a file, and rebuild or deep-copy itself from bytes.
 */
namespace IXRARIX.Project
{
    interface IProtoBufferable<T>
    {
        int CurrentProtoVersion { get; }

        ProtoBuf.Meta.RuntimeTypeModel DefineMetaInfo(ProtoBuf.Meta.RuntimeTypeModel model, int version);

        byte[] ToByteArray();

        void SerializeToFile(string path);

        /// <summary>
        /// The existing model is optional and defaults to null when callers leave it out.
        /// </summary>
        T ByteToObject(byte[] arr, int version, ProtoBuf.Meta.RuntimeTypeModel existing= null);

        T ProtoDeepCopy();
    }
}
