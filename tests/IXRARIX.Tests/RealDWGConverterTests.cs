/*
 * Writes a small DXF drawing into a per-test temporary folder, starts RealDWGConverter.exe from
 * the test output folder as the CAD import does, and checks what it writes. The first test passes
 * the source and target paths and reads the binary geometry file field by field. The second types
 * the drawing's path at the converter's prompt and checks that a geometry file appears beside the
 * drawing. xUnit makes a new instance for each test, so each test gets its own folder, which
 * Dispose deletes with everything in it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

namespace IXRARIX.Tests
{
    // The converter program (RealDWGConverter) run as the CAD import runs it, on a small DXF.
    public class RealDWGConverterTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps tests from sharing or overwriting each other's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "ixrarix-dwg-" + Guid.NewGuid().ToString("N"));

        public RealDWGConverterTests() => Directory.CreateDirectory(dir);
        public void Dispose() => Directory.Delete(dir, true);

        /// <summary>
        /// Puts each DXF group code and value on its own line and ends with a newline; for example
        /// Dxf("0", "EOF") gives "0\nEOF\n".
        /// </summary>
        static string Dxf(params string[] pairs) => string.Join("\n", pairs) + "\n";

        /// <summary>Runs the converter with these arguments, typing the given line at its prompt, and waits for it to end.</summary>
        static void RunConverter(string arguments, string typed = null)
        {
            var start = new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RealDWGConverter.exe"), arguments)
                { UseShellExecute = false, RedirectStandardInput = typed != null };
            using (var converter = Process.Start(start))
            {
                if (typed != null) converter.StandardInput.WriteLine(typed);
                // A failing run waits on its message box; end it rather than leave it behind.
                bool done = converter.WaitForExit(60000);
                // The process is killed before the assert because Assert.True throws, and the
                // converter would otherwise outlive the test.
                if (!done) converter.Kill();
                Assert.True(done);
            }
        }

        [Fact]
        public void Import_WritesTheGeometryFileWithLayersAndLines()
        {
            string dxf = Path.Combine(dir, "plan.dxf"), geom = Path.Combine(dir, "RealDWG_x.GEOM");
            File.WriteAllText(dxf, Dxf(
                "0", "SECTION", "2", "HEADER", "9", "$INSUNITS", "70", "2", "0", "ENDSEC",
                "0", "SECTION", "2", "TABLES", "0", "TABLE", "2", "LAYER",
                "0", "LAYER", "2", "Walls", "70", "4", "62", "1", "0", "ENDTAB", "0", "ENDSEC",
                "0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "Walls", "10", "0", "20", "0", "30", "0", "11", "10", "21", "0", "31", "0",
                "0", "ENDSEC", "0", "EOF"));

            // The drawing declares $INSUNITS 2, a Walls layer with colour 62 set to 1, and one
            // line on Walls from (0,0,0) to (10,0,0).
            RunConverter("-import \"" + dxf + "\" \"" + geom + "\" -explode");

            using (var br = new BinaryReader(File.OpenRead(geom)))
            {
                // Each string in the geometry file is an Int32 byte count followed by that many
                // UTF-8 bytes; the fields that are not checked are still read so the reader stays
                // aligned.
                string Str() => Encoding.UTF8.GetString(br.ReadBytes(br.ReadInt32()));
                Assert.Equal(dxf, Str());
                br.ReadInt32();
                Assert.Equal(2, br.ReadInt32()); // feet
                Assert.Equal(3, br.ReadInt32()); // two layers and the line
                Assert.Equal(2, br.ReadInt32());
                Assert.Equal("0", Str());
                // Skips the rest of layer 0's record so that the next string read is the Walls
                // name.
                br.ReadBytes(4 + 8 + 8);
                Assert.Equal("Walls", Str());
                br.ReadInt32();
                Assert.Equal((3, 1), (br.ReadInt32(), br.ReadInt32())); // colour index 1
                Assert.Equal((0, 1), (br.ReadInt32(), br.ReadInt32())); // locked, visible
                Assert.Equal((0, 0, 0), (br.ReadInt32(), br.ReadInt32(), br.ReadInt32())); // arcs, circles, faces
                Assert.Equal(1, br.ReadInt32());
                br.ReadBytes(8);
                Str(); Assert.Equal("Walls", Str());
                br.ReadInt32(); Str(); br.ReadBytes(8);
                Assert.Equal(0, br.ReadInt32()); // open
                br.ReadBytes(24 + 4 + 8);
                Assert.Equal(2, br.ReadInt32());
                // The line's two points as six doubles, start (0,0,0) and end (10,0,0), as written
                // in the DXF.
                Assert.Equal(new[] { 0.0, 0, 0, 10, 0, 0 }, new[] { br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble(), br.ReadDouble() });
                Assert.Equal((0, 0), (br.ReadInt32(), br.ReadInt32())); // texts, mtexts
            }
        }

        [Fact]
        public void ImportOfAPathEnteredAtThePrompt_KeepsTheDrawingAndWritesItsGeometryBesideIt()
        {
            string dxf = Path.Combine(dir, "plan.dxf");
            File.WriteAllText(dxf, Dxf("0", "SECTION", "2", "ENTITIES",
                "0", "LINE", "8", "0", "10", "0", "20", "0", "30", "0", "11", "10", "21", "0", "31", "0", "0", "ENDSEC", "0", "EOF"));

            // No arguments are passed; the path is typed at the prompt, and the output is expected
            // as plan.geom in the same folder.
            RunConverter("", dxf);

            Assert.True(File.Exists(dxf));
            Assert.True(new FileInfo(Path.Combine(dir, "plan.geom")).Length > 0);
        }
    }
}
