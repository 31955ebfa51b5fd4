using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

/// <summary>
/// Save and settings files are read back through this binder: they may name only the game's own
/// types, the engine's values (Vector2, enums), plain values and lists of those. Any other type
/// stops the load as a corrupt file would.
/// </summary>
public class SaveDataBinder : SerializationBinder
{
    public override Type BindToType(string assemblyName, string typeName)
    {
        Type type = Type.GetType(typeName + ", " + assemblyName);
        if (type == null || !IsSaveDataType(type))
        {
            throw new SerializationException("a save may not hold " + typeName);
        }
        return type;
    }

    private static bool IsSaveDataType(Type type)
    {
        if (type.IsGenericType)
        {
            return type.GetGenericTypeDefinition() == typeof(List<>) && IsSaveDataType(type.GetGenericArguments()[0]);
        }
        return type.Assembly == typeof(SaveData).Assembly || (type.IsValueType && type.Assembly == typeof(Vector2).Assembly)
            || type.IsPrimitive || type == typeof(string);
    }
}
