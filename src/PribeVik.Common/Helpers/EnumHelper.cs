using System.ComponentModel;

namespace PribeVik.Common.Helpers;

public static class EnumHelper
{
    /// <summary>
    /// The value's [Description], or its name when it has none.
    /// </summary>
    public static string DescriptionAttr<T>(this T source) where T : Enum
    {
        var field = source.GetType().GetField(source.ToString());
        var attribute = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute;
        return attribute?.Description ?? source.ToString();
    }
}
