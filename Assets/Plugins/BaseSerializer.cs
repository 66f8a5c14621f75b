using System;
using System.Collections;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// A template for IPlayerPrefsSerializer: each Hashtable entry becomes a list of parameters joined by
/// ParameterSeparator, entries are joined by KeyValueSeparator, and the whole is wrapped in
/// SerializedPreamble and SerializedPostscript. Separator characters inside keys and values are
/// escaped, so that any text survives the round trip.
/// </summary>
public abstract class BaseSerializer : IPlayerPrefsSerializer
{
    private const char EscapeCharacter = '%';

    protected abstract string KeyValueSeparator { get; }
    protected abstract string ParameterSeparator { get; }
    protected abstract string SerializedPreamble { get; }
    protected abstract string SerializedPostscript { get; }

    protected abstract string[] GetSerializableParameters(DictionaryEntry entry);
    protected abstract DictionaryEntry GetEntryForParameters(string[] parameters);

    public string Serialize(Hashtable prefsHash)
    {
        StringBuilder builder = new StringBuilder(SerializedPreamble);
        bool bFirst = true;
        foreach (DictionaryEntry entry in prefsHash)
        {
            if (!bFirst)
                builder.Append(KeyValueSeparator);
            builder.Append(string.Join(ParameterSeparator, GetSerializableParameters(entry)));
            bFirst = false;
        }
        builder.Append(SerializedPostscript);
        return builder.ToString();
    }

    public Hashtable Deserialize(string prefsString)
    {
        Hashtable prefsHash = new Hashtable();
        string body = prefsString;
        if (SerializedPreamble.Length > 0 && body.StartsWith(SerializedPreamble))
            body = body.Substring(SerializedPreamble.Length);
        if (SerializedPostscript.Length > 0 && body.EndsWith(SerializedPostscript))
            body = body.Substring(0, body.Length - SerializedPostscript.Length);

        foreach (string serializedEntry in body.Split(new[] { KeyValueSeparator }, StringSplitOptions.RemoveEmptyEntries))
        {
            DictionaryEntry entry = GetEntryForParameters(serializedEntry.Split(new[] { ParameterSeparator }, StringSplitOptions.None));
            if (entry.Key != null)
                prefsHash[entry.Key] = entry.Value;
        }
        return prefsHash;
    }

    /// <summary>
    /// Writes each separator character, and the escape character itself, as the escape character
    /// followed by its code in four hex digits.
    /// </summary>
    protected string EscapeNonSeparators(string text)
    {
        StringBuilder builder = new StringBuilder();
        foreach (char c in text)
        {
            if (c == EscapeCharacter || KeyValueSeparator.IndexOf(c) >= 0 || ParameterSeparator.IndexOf(c) >= 0)
                builder.Append(EscapeCharacter).Append(((int)c).ToString("X4"));
            else
                builder.Append(c);
        }
        return builder.ToString();
    }

    protected string DeEscapeNonSeparators(string text)
    {
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == EscapeCharacter && i + 4 < text.Length)
            {
                builder.Append((char)int.Parse(text.Substring(i + 1, 4), NumberStyles.HexNumber));
                i += 4;
            }
            else
                builder.Append(text[i]);
        }
        return builder.ToString();
    }
}
