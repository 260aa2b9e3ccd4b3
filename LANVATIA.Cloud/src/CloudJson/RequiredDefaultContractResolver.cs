/*
 * Json.NET contract resolver that marks every property as not required, overriding any Required
 * setting from attributes, and exposes one shared instance.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace LANVATIA.Cloud.CloudJson
{
    public class RequiredDefaultContractResolver : DefaultContractResolver
    {

        public static RequiredDefaultContractResolver Instance { get; } = new RequiredDefaultContractResolver();

        protected override JsonProperty CreateProperty(System.Reflection.MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);

            // With Required.Default, a missing member does not fail deserialization.
            prop.Required = Required.Default;

            return prop;
        }
    }
}
