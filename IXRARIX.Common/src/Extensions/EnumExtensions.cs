/*
 * Reads attributes on enum members by reflection, finding the field whose name matches the value's
 * ToString. ToName uses this to show a DescriptionAttribute's text when present, and the plain
 * name otherwise.
 */
using System;
using System.ComponentModel;

namespace IXRARIX.Common.Extensions
{
  public static class EnumExtensions
  {
    public static T GetAttribute<T>(this Enum value) where T : Attribute
    {
      var members = value.GetType()
                         .GetMember(value.ToString());

      // A combined flags value or an undefined number has no member with that name, so it gets
      // default.
      if (members.Length == 0) { return default(T); }

      var attributes = members[0]
                         .GetCustomAttributes(typeof(T), false);

      if (attributes.Length == 0) { return default(T); }

      return (T)attributes[0];
    }

    public static string ToName(this Enum value)
    {
      var attr = GetAttribute<DescriptionAttribute>(value);
      return attr != null ? attr.Description : value.ToString();
    }
  }
}
