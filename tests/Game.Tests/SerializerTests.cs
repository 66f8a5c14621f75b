/*
 * Checks that GenericSerializer turns a Hashtable into text and back with values and types kept,
 * and drops entries without three fields.
 */
using System.Collections;
using Xunit;

public class SerializerTests
{
    [Fact]
    public void PrefsTableSurvivesTextRoundTrip()
    {
        // Keys and values contain semicolons, colons and percent signs, so a round trip only keeps
        // them if these characters survive.
        var prefs = new Hashtable { { "name;odd:key%", "a;b:c%d" }, { "score", 42 }, { "volume", 0.25f }, { "rated", true } };
        var serializer = new GenericSerializer();

        Hashtable back = serializer.Deserialize(serializer.Serialize(prefs));

        Assert.Equal(4, back.Count);
        Assert.Equal("a;b:c%d", back["name;odd:key%"]);
        Assert.Equal(42, back["score"]);
        Assert.Equal(0.25f, back["volume"]);
        Assert.Equal(true, back["rated"]);
    }

    [Fact]
    public void EntriesWithoutThreeFieldsAreSkipped()
    {
        // Entries are name, value and type separated by colons and joined by semicolons; "broken"
        // has one field.
        Hashtable back = new GenericSerializer().Deserialize("a:1:System.Int32;broken;b:x:System.String");
        Assert.Equal(2, back.Count);
        Assert.Equal("x", back["b"]);
    }
}
