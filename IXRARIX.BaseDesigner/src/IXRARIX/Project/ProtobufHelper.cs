/*
 * Converts objects to and from protobuf bytes using a supplied protobuf-net RuntimeTypeModel,
 * writes and reads those bytes as files, and deep-copies objects by a serialize-then-deserialize
 * round trip. T needs a parameterless constructor because deserialization starts from a new T.
 */
using ProtoBuf.Meta;
using System;
using System.IO;


namespace IXRARIX.Project
{
    public static class ProtobufHelper<T> where T : new()
    {
        /// <summary>
        /// Any serialization error is passed on to the caller instead of returning partial bytes.
        /// </summary>
        public static byte[] ToByteArray(T thing, RuntimeTypeModel model)
        {
            using (MemoryStream result = new MemoryStream()){
                try
                {
                    model.Serialize(result, thing);
                }
                catch (System.Exception)
                {
                    throw;
                    
                }
                
                return result.ToArray();
            }
        }

        public static void SerializeToFile(string path, T thing, RuntimeTypeModel model)
        {
            File.WriteAllBytes(path, ToByteArray(thing, model));
        }

        public static T ByteToObject(byte[] arr, RuntimeTypeModel model)
        {
            using (MemoryStream stream = new MemoryStream(arr))
            {
                // The stream is merged into a freshly constructed T, so members absent from the
                // data keep their constructor defaults.
                return (T)model.Deserialize(stream, new T(), typeof(T));
            }
        }

        public static T FileToObject(string filePath, RuntimeTypeModel model)
        {
            if (File.Exists(filePath))
            {
                return ByteToObject(File.ReadAllBytes(filePath), model);
            }
            // A missing file yields default(T), which is null for reference types, rather than an
            // exception.
            return default(T);
        }

        public static T ProtoDeepCopy(T thing, RuntimeTypeModel model)
        {
            // Only members the model knows about survive the round trip into the copy.
            return ByteToObject(ToByteArray(thing, model), model);
        }
    }
}
