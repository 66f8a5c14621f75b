/*
 * Converts dictionary entries to three text fields and back: the key, the value and the value's
 * runtime type name. It supplies ';' and ':' as the separators and an empty preamble and
 * postscript to the BaseSerializer overrides.
 */
using System;
using System.Collections;
using UnityEngine;

public class GenericSerializer : BaseSerializer
{
    protected override string KeyValueSeparator
    {
        get
        {
            return ";";
        }
    }

    protected override string ParameterSeparator
    {
        get
        {
            return ":";
        }
    }

    protected override string SerializedPreamble
    {
        get
        {
            return string.Empty;
        }
    }

    protected override string SerializedPostscript
    {
        get
        {
            return string.Empty;
        }
    }

    protected override string[] GetSerializableParameters(DictionaryEntry entry)
    {
        // For example, the key "score" with the int value 5 gives the escaped "score", the escaped
        // "5" and "System.Int32". The type-name field is not escaped.
        string[] parameters = new string[3];
        parameters[0] = EscapeNonSeparators(entry.Key.ToString());
        parameters[1] = EscapeNonSeparators(entry.Value.ToString());
        parameters[2] = entry.Value.GetType().ToString();
        return parameters;
    }

    protected override DictionaryEntry GetEntryForParameters(string[] parameters)
    {
        object key = null;
        object value = null;
        // Any other field count gives an entry whose key and value are both null.
        if (parameters.Length == 3)
        {
            key = DeEscapeNonSeparators(parameters[0]);
            value = GetTypeValue(parameters[2], DeEscapeNonSeparators(parameters[1]));
        }

        return new DictionaryEntry(key, value);
    }

    public static object GetTypeValue(string typeName, string value)
    {
        // Names are matched against Type.ToString output, such as "System.Single" for float. Only
        // string, int, bool and float are rebuilt, and a value that does not parse makes its
        // Convert call throw. Any other type name logs an error and gives null.
        if (typeName == typeof(string).ToString())
        {
            return value.ToString();
        }

        if (typeName == typeof(int).ToString())
        {
            return Convert.ToInt32(value);
        }

        if (typeName == typeof(bool).ToString())
        {
            return Convert.ToBoolean(value);
        }

        if (typeName == typeof(float).ToString())
        {
            return Convert.ToSingle(value);
        }

        Debug.LogError("Unsupported type: " + typeName);
        return null;
    }

}
