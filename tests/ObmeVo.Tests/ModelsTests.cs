/*
 * Deserializes a JSON array as a list of PieceBase and checks that each element becomes the class
 * its schemaType names. The Piece entry maps "Piece Name" to BaseName and keeps its three-entry
 * hierarchy. The PieceTemplate entry reports IsPieceTemplate and takes BaseName from "Name".
 */
using System.Collections.Generic;
using LanroVel.Inspector;
using Newtonsoft.Json;
using Xunit;

namespace ObmeVo.Tests
{
    public class ModelsTests
    {
        [Fact]
        public void ResourcesAreReadAsTheClassTheirSchemaTypeNames()
        {
            const string json = @"[
                { ""Id"": ""p1"", ""schemaType"": ""Piece"", ""Piece Name"": ""Part 1"", ""SchemaTypeHierarchy"": [""Piece"", ""PieceBase"", ""Resource""] },
                { ""Id"": ""t1"", ""schemaType"": ""PieceTemplate"", ""Name"": ""Template"" }
            ]";

            var pieces = JsonConvert.DeserializeObject<List<PieceBase>>(json);

            var piece = Assert.IsType<Piece>(pieces[0]);
            Assert.Equal("Part 1", piece.BaseName);
            Assert.Equal(3, piece.SchemaTypeHierarchy.Count);
            Assert.True(pieces[1].IsPieceTemplate);
            Assert.Equal("Template", pieces[1].BaseName);
        }
    }
}
