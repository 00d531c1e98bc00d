/*
 * Converts a value to a primitive type chosen by the type's full name. For a generic name it uses
 * the bracketed argument, and for unlisted types it returns the value unchanged.
 */
using System;

namespace ObvaTec.Core.Utils
{
    /// <summary>
    ///     处理类型转换
    /// </summary>
    public static class ConvertUtils
    {

        /// <summary>
        ///     用指定的类型转换指定的对象
        /// </summary>
        /// <param name="obj">要转换的对象</param>
        /// <param name="type">要转换的类型</param>
        public static object ChangeType(object obj, Type type)
        {
            // Null, or any value whose ToString is empty, gives null for every target type.
            if (obj != null && obj.ToString() != string.Empty)
            {
                if (type.ToString() != obj.GetType().ToString())
                {
                    string objType = type.ToString();
                    string typeName = string.Empty;
                    if (objType.Contains("[") || objType.Contains("]"))
                    {
                        // For System.Nullable`1[System.Int32] the text between the first [ and the
                        // first ] is System.Int32, so a nullable target converts to its underlying
                        // type.
                        typeName = objType.Substring(objType.IndexOf('[') + 1, (objType.IndexOf(']') - objType.IndexOf('[') - 1));
                    }
                    else
                    {
                        typeName = objType;
                    }
                    switch (typeName)
                    {
                        case "System.Int16":
                            return Convert.ToInt16(obj);
                        case "System.Int32":
                            return Convert.ToInt32(obj);
                        case "System.Int64":
                            return Convert.ToInt64(obj);
                        case "System.Double":
                            return Convert.ToDouble(obj);
                        case "System.Decimal":
                            return Convert.ToDecimal(obj);
                        case "System.DateTime":
                            return Convert.ToDateTime(obj);
                        case "System.Single":
                            return Convert.ToSingle(obj);
                        case "System.Boolean":
                            return Convert.ToBoolean(obj);
                        // Unlisted targets such as string return the original object; an input
                        // that Convert cannot parse throws.
                        default:
                            return obj;
                    }
                }
                else
                {
                    return obj;
                }
            }
            else
            {
                return null;
            }

        }
    }
}
