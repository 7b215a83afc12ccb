/*
 * Patches a map file in place: Run loads its lines, splices in lines from three text files beside
 * the program, and writes the result back to the same path. File-asset lines go after the first
 * <Files> line. Ids are then read from the whole list, inserted lines included, and put into
 * placeholders of the material and foliage lines. Those lines then go after the first <Materials>
 * line and before the first <DetailLayer line.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace SoilModInstaller
{
    public class Map
    {
        /// <summary>
        /// Set by GetIds; each stays null if no line matches, and the last matching line wins.
        /// </summary>
        private string id_fruitgrowth, id_windrow, id_windrow_blockshap, id_haulm_blockshap;
        private List<string> lfileassets, lmaterialassets, lfoliagelayers;
        private StreamReader reader;
        private StreamWriter writer;
        private string pfad;
        /// <summary>
        /// Every line of the map, edited in place by the insert steps and written back by WriteMap.
        /// </summary>
        private List<string> lzeile;

        public string Pfad
        {
            get { return pfad; }
            set { pfad = value; }
        }
        public List<string> Lzeile
        {
            get { return lzeile; }
            set { lzeile = value; }
        }

        /// <summary>
        /// Does no work; Pfad must be set before Run is called.
        /// </summary>
        public Map()
        {

        }
        public Map(string pfad)
        {
            Pfad = pfad;
            Run();
        }

        /// <summary>
        /// Each call clears all lists, so the file at Pfad is read afresh, including anything an
        /// earlier run wrote.
        /// </summary>
        public void Run()
        {
            lzeile = new List<string>();
            lmaterialassets = new List<string>();
            lfileassets = new List<string>();
            lfoliagelayers = new List<string>();
            ReadMap();
            ReadAdditionalData();
            InsertFileAssets();
            // Ids are read after the file assets are inserted, so shader filename lines that come
            // from FileAssets.txt are found too.
            GetIds();
            // Placeholders are replaced in the material and foliage lists before those lists are
            // spliced in; replacing them afterwards would leave the map unchanged.
            ReplaceIds();
            InsertMaterialAssets();
            InsertFoliageAssets();
            WriteMap();
        }

        private void ReadMap()
        {
            reader = new StreamReader(Pfad);
            string zeile = reader.ReadLine();
            while (zeile != null)
            {
                lzeile.Add(zeile);
                zeile = reader.ReadLine();
            }
            reader.Close();
        }
        /// <summary>
        /// A missing file throws before anything is written, and MainWindow shows the message.
        /// </summary>
        private void ReadAdditionalData()
        {
            reader = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FileAssets.txt"));
            string zeile = reader.ReadLine();
            while (zeile != null)
            {
                lfileassets.Add(zeile);
                zeile = reader.ReadLine();
            }
            reader.Close();

            reader = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MaterialAssets.txt"));
            zeile = reader.ReadLine();
            while (zeile != null)
            {
                lmaterialassets.Add(zeile);
                zeile = reader.ReadLine();
            }
            reader.Close();

            reader = new StreamReader(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "FoliageLayers.txt"));
            zeile = reader.ReadLine();
            while (zeile != null)
            {
                lfoliagelayers.Add(zeile);
                zeile = reader.ReadLine();
            }
            reader.Close();
        }
        /// <summary>
        /// Lines go right after the first line containing &lt;Files&gt;, in file order; gefunden
        /// keeps later lines, inserted ones included, from triggering again. With no such line
        /// nothing is inserted.
        /// </summary>
        private void InsertFileAssets()
        {
            bool gefunden = false;
            for (int i = 0; i < lzeile.Count; i++)
            {

                if (lzeile[i].Contains("<Files>") && !gefunden)
                {
                    int nextL = i + 1;
                    foreach (string zeile in lfileassets)
                    {
                        lzeile.Insert(nextL, zeile);
                        nextL += 1;
                    }
                    gefunden = true;
                }
            }
        }
        private void InsertMaterialAssets()
        {
            bool gefunden = false;
            for (int i = 0; i < lzeile.Count; i++)
            {

                if (lzeile[i].Contains("<Materials>") && !gefunden)
                {
                    int nextL = i + 1;
                    foreach (string zeile in lmaterialassets)
                    {
                        lzeile.Insert(nextL, zeile);
                        nextL += 1;
                    }
                    gefunden = true;
                }
            }
        }
        /// <summary>
        /// Inserts before, not after, the first &lt;DetailLayer line, which shifts down by the
        /// number inserted, e.g. from index 10 to 12 for two lines; gefunden stops it being matched
        /// again.
        /// </summary>
        private void InsertFoliageAssets()
        {
            bool gefunden = false;
            for (int i = 0; i < lzeile.Count; i++)
            {

                if (lzeile[i].Contains("<DetailLayer") && !gefunden)
                {
                    int nextL = i;
                    foreach (string zeile in lfoliagelayers)
                    {
                        lzeile.Insert(nextL, zeile);
                        nextL += 1;
                    }
                    gefunden = true;
                }
            }
        }

        private void GetIds()
        {
            // The checks exclude each other per line and are tried in this order.
            foreach (string zeile in lzeile)
            {
                if (zeile.Contains(@"filename=""shaders/fruitGrowthFoliageShader.xml"""))
                {
                    id_fruitgrowth = GetId(zeile, "fileId");
                }
                else if (zeile.Contains(@"filename=""shaders/windrowFoliageShader.xml"""))
                {
                    id_windrow = GetId(zeile, "fileId");
                }
                else if (zeile.Contains(@"FoliageSubLayer") && zeile.Contains(@"wheat_windrow"))
                {
                    id_windrow_blockshap = GetId(zeile, "blockShapeId");
                }
                else if (zeile.Contains(@"FoliageSubLayer") && zeile.Contains(@"potato_haulm"))
                {
                    id_haulm_blockshap = GetId(zeile, "blockShapeId");
                }
            }
        }
        /// <summary>
        /// Splits on spaces and keeps only the digits of each token containing name; the last such
        /// token wins, and no match gives an empty string. For example blockShapeId="7" gives 7.
        /// </summary>
        private string GetId(string zeile, string name)
        {
            string id = string.Empty;
            string[] parts = zeile.Split(' ');
            foreach (string part in parts)
            {
                if(part.Contains(name))
                {
                    id = Regex.Replace(part, @"\D", string.Empty);
                }
            }

            return id;
        }
        /// <summary>
        /// Only the first matching placeholder kind is replaced on a line. A null id makes Replace
        /// remove the placeholder.
        /// </summary>
        private void ReplaceIds()
        {
            for (int i = 0; i < lmaterialassets.Count; i++)
            {
                if(lmaterialassets[i].Contains("!!FRUITGROWTHFOLIAGESHADER_FILEID!!"))
                {
                    lmaterialassets[i] = lmaterialassets[i].Replace("!!FRUITGROWTHFOLIAGESHADER_FILEID!!", id_fruitgrowth);
                }
                else if (lmaterialassets[i].Contains("!!WINDROWFOLIAGESHADER_FILEID!!"))
                {
                    lmaterialassets[i] = lmaterialassets[i].Replace("!!WINDROWFOLIAGESHADER_FILEID!!", id_windrow);
                }
            }

            for (int i = 0; i < lfoliagelayers.Count; i++)
            {
                if (lfoliagelayers[i].Contains("!!WINDROW_BLOCKSHAPEID!!"))
                {
                    lfoliagelayers[i] = lfoliagelayers[i].Replace("!!WINDROW_BLOCKSHAPEID!!", id_windrow_blockshap);
                }
                else if (lfoliagelayers[i].Contains("!!HAULM_BLOCKSHAPEID!!"))
                {
                    lfoliagelayers[i] = lfoliagelayers[i].Replace("!!HAULM_BLOCKSHAPEID!!", id_haulm_blockshap);
                }
            }
        }
        /// <summary>
        /// Overwrites the file with every line, each ended by the platform line ending, in
        /// StreamWriter's default UTF-8 encoding.
        /// </summary>
        private void WriteMap()
        {
            writer = new StreamWriter(pfad);
            foreach (string line in lzeile)
            {
                writer.WriteLine(line);
            }
            writer.Close();
        }
    }
}
