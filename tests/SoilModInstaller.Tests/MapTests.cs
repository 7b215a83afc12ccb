/*
 * Tests map patching against a small i3D map written to a fresh temp folder. The first test
 * constructs Map on that file and expects the shipped data files' lines inside it, with
 * placeholders filled from the map's own fileId and blockShapeId values. The second test expects a
 * missing data file to throw and the map to stay unchanged. xUnit creates a new instance for each
 * test and calls Dispose afterwards, so each test gets its own folder, which is then removed.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace SoilModInstaller.Tests
{
    /// <summary>
    /// Runs Map as MainWindow does: the data files are read from the program's folder.
    /// </summary>
    public class MapTests : IDisposable
    {
        /// <summary>
        /// The shader fileIds (11, 12) and sublayer blockShapeIds (21, 22) are the values the first
        /// test puts into the placeholders. Its lines also serve as anchors for finding the
        /// inserted blocks.
        /// </summary>
        private static readonly string[] map01 =
        {
            "<i3D name=\"map01\">",
            "  <Files>",
            "    <File fileId=\"11\" filename=\"shaders/fruitGrowthFoliageShader.xml\" relativePath=\"true\"/>",
            "    <File fileId=\"12\" filename=\"shaders/windrowFoliageShader.xml\" relativePath=\"true\"/>",
            "  </Files>",
            "  <Materials>",
            "  </Materials>",
            "        <FoliageMultiLayer densityMapId=\"13\">",
            "          <FoliageSubLayer name=\"wheat_windrow\" blockShapeId=\"21\"/>",
            "          <FoliageSubLayer name=\"potato_haulm\" blockShapeId=\"22\"/>",
            "        </FoliageMultiLayer>",
            "        <DetailLayer name=\"terrainDetail\"/>",
            "        <DetailLayer name=\"terrainDetailHeight\"/>",
            "</i3D>"
        };
        /// <summary>
        /// The second test moves a data file out of this folder and back, so the folder must be
        /// writable.
        /// </summary>
        private readonly string programmOrdner = AppDomain.CurrentDomain.BaseDirectory;
        /// <summary>
        /// A random name per instance keeps tests from sharing or overwriting each other's map.
        /// </summary>
        private readonly string ordner = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string pfad;

        public MapTests()
        {
            Directory.CreateDirectory(ordner);
            pfad = Path.Combine(ordner, "map01.i3d");
            File.WriteAllLines(pfad, map01);
        }

        public void Dispose()
        {
            Directory.Delete(ordner, true);
        }

        private string[] Daten(string name)
        {
            return File.ReadAllLines(Path.Combine(programmOrdner, name));
        }

        [Fact]
        public void PatchesMapWithShippedDataAndIdsOfMap()
        {
            // Construction alone is expected to patch the file; the object is not kept.
            new Map(pfad);

            string[] zeilen = File.ReadAllLines(pfad);
            string[] files = Daten("FileAssets.txt");
            // The expected lines are built by filling placeholders with the ids from map01.
            string[] materials = Daten("MaterialAssets.txt")
                .Select(z => z.Replace("!!FRUITGROWTHFOLIAGESHADER_FILEID!!", "11").Replace("!!WINDROWFOLIAGESHADER_FILEID!!", "12"))
                .ToArray();
            string[] foliage = Daten("FoliageLayers.txt")
                .Select(z => z.Replace("!!WINDROW_BLOCKSHAPEID!!", "21").Replace("!!HAULM_BLOCKSHAPEID!!", "22"))
                .ToArray();
            // These checks confirm the placeholders really existed in the data files, so the
            // substitution is actually exercised.
            Assert.Contains(materials, z => z.Contains("customShaderId=\"11\""));
            Assert.Contains(materials, z => z.Contains("customShaderId=\"12\""));
            Assert.Contains(foliage, z => z.Contains("blockShapeId=\"21\""));
            Assert.Contains(foliage, z => z.Contains("blockShapeId=\"22\""));

            // The Files block must begin on the line right after the original <Files> line. The
            // same holds for the Materials block after map01[5].
            int files_i = Array.IndexOf(zeilen, map01[1]) + 1;
            Assert.Equal(files, zeilen.Skip(files_i).Take(files.Length));
            int materials_i = Array.IndexOf(zeilen, map01[5]) + 1;
            Assert.Equal(materials, zeilen.Skip(materials_i).Take(materials.Length));
            // The foliage block must end directly above the first DetailLayer line, map01[11].
            int detail_i = Array.IndexOf(zeilen, map01[11]);
            Assert.Equal(foliage, zeilen.Skip(detail_i - foliage.Length).Take(foliage.Length));
            // Only the first <DetailLayer line gets the foliage lines.
            Assert.Equal(map01.Length + files.Length + materials.Length + foliage.Length, zeilen.Length);
        }

        [Fact]
        public void MissingDataFileThrowsAndLeavesMapUnwritten()
        {
            string foliage = Path.Combine(programmOrdner, "FoliageLayers.txt");
            // The file is moved rather than deleted, so finally can restore it even when an
            // assertion fails.
            File.Move(foliage, Path.Combine(ordner, "FoliageLayers.txt"));
            try
            {
                // Using the parameterless constructor plus Run means the exception is expected
                // from Run, not from construction.
                Map map = new Map();
                map.Pfad = pfad;
                Assert.Throws<FileNotFoundException>(() => map.Run());
                Assert.Equal(map01, File.ReadAllLines(pfad));
            }
            finally
            {
                File.Move(Path.Combine(ordner, "FoliageLayers.txt"), foliage);
            }
        }
    }
}
