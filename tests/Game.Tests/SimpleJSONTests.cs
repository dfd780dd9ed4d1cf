// SimpleJSON as the task animations use it: written JSON parses back to the same values.
using System;
using SimpleJSON;
using Xunit;

public class SimpleJSONTests
{
    [Fact]
    public void WrittenJsonParsesBackWithEscapesNumbersAndNesting()
    {
        var root = new JSONObject();
        root["class"] = "MessageTask";
        root["message"] = "Say \"hi\"\n\u00e9\\";
        root["time"] = new JSONNumber(0.25f);
        root["parents"] = new JSONArray();
        root["parents"].Add(new JSONNumber(3));
        // Indexing a missing key and assigning into it creates the nested object, which the parse
        // back shows.
        root["missing"]["created"] = "yes";

        JSONNode parsed = JSON.Parse(root.ToString());

        Assert.Equal("MessageTask", (string)parsed["class"]);
        Assert.Equal("Say \"hi\"\n\u00e9\\", parsed["message"].Value);
        Assert.Equal(0.25f, parsed["time"].AsFloat);
        Assert.Equal(3, parsed["parents"][0].AsInt);
        Assert.Equal("yes", parsed["missing"]["created"].Value);
        // An absent key reads as a null node, and its integer value is 0.
        Assert.True(parsed["absent"].IsNull);
        Assert.Equal(0, parsed["absent"].AsInt);
    }

    [Fact]
    public void MalformedJsonIsRejected()
    {
        // The array is closed with a brace instead of a bracket, so parsing must throw a
        // FormatException or a subclass.
        Assert.ThrowsAny<FormatException>(() => JSON.Parse("{\"a\": [1, 2}"));
    }
}
