/*
 * Round-trips an object through a password-protected zip entry, once with the XML helper and once
 * with the JSON helper. The XML lookup matches entry names ignoring case, while the JSON lookup
 * needs the exact name. Both return null when the named entry is not found.
 */
using System;
using System.Collections.Generic;
using AlbeLix.Helper;
using Xunit;

namespace WinPrivacyFix.Tests.AlbeLix;

public class ZippedSerializationHelperTests
{
    /// <summary>
    /// The type is public with settable properties because XML serialization writes public types
    /// only.
    /// </summary>
    public class Sample
    {
        public string Name { get; set; }
        public List<int> Numbers { get; set; }
    }

    [Fact]
    public void Xml_round_trip_with_password_matches_the_entry_name_ignoring_case()
    {
        var zip = TestEnvironment.NewTempPath(".zip");

        // The entry is written as Data.xml and read back as data.XML, which shows the
        // case-insensitive match.
        ZippedXmlSerializationHelper.SerializeToFileInZip(new Sample { Name = "xml", Numbers = new List<int> { 1, 2 } }, "Data.xml", zip, "secret");
        var read = (Sample)ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Sample), "data.XML", zip, "secret");

        Assert.Equal("xml", read.Name);
        Assert.Equal(new[] { 1, 2 }, read.Numbers);
        Assert.Null(ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Sample), "other.xml", zip, "secret"));

        // An object that XML cannot serialize leaves the existing archive as it was.
        Assert.ThrowsAny<Exception>(() => ZippedXmlSerializationHelper.SerializeToFileInZip(new Dictionary<string, int>(), "Data.xml", zip, "secret"));
        Assert.Equal("xml", ((Sample)ZippedXmlSerializationHelper.DeserializeFromFileInZip(typeof(Sample), "Data.xml", zip, "secret")).Name);
    }

    [Fact]
    public void Json_round_trip_with_password_needs_the_exact_entry_name()
    {
        var zip = TestEnvironment.NewTempPath(".zip");

        ZippedJsonSerializationHelper.SerializeToFileInZip(new Sample { Name = "json", Numbers = new List<int> { 3 } }, "data.json", zip, "secret");
        var read = ZippedJsonSerializationHelper.DeserializeFromFileInZip<Sample>("data.json", zip, "secret");

        Assert.Equal("json", read.Name);
        Assert.Equal(new[] { 3 }, read.Numbers);
        Assert.Null(ZippedJsonSerializationHelper.DeserializeFromFileInZip<Sample>("Data.json", zip, "secret"));
    }
}
