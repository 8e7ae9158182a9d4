/*
 * Declares an abstract base with empty load and save hooks over a cSaveItems store, plus two
 * containers built on it. ProjectObjectToSerialize stores preferences, project info, the available
 * wall blocks, the no-fines settings, five grid strings and the sections not marked deleted. It
 * reads and writes GlobalVar, so saving and loading affect that shared state.
 * DataObjectToSerialize stores a vendor and block type, then either block, connection and shear
 * records or grid records, chosen by vendor type, with each group preceded by a short count.
 */
using AnalysisLibrary;
using System;
using System.Collections.Generic;

namespace AnalysisLibrary
{
    /// <summary>
    /// Both hooks are empty, so the base calls made by ProjectObjectToSerialize add nothing.
    /// DataObjectToSerialize does not call them.
    /// </summary>
    public abstract class P1_ObjectToSerialize
    {
        protected P1_ObjectToSerialize()
        {
        }

        public virtual void LoadObjectData(cSaveItems items)
        {

        }
        public virtual void SaveObjectData(cSaveItems items)
        {

        }
    }

    public class ProjectObjectToSerialize : P1_ObjectToSerialize
    {
        public Preferences Preferences { get; set; }

        public ProjectInfo Project { get; set; }

        /// <summary>
        /// LoadObjectData appends to this list and to WallBlocks without clearing either one, so
        /// loading twice into the same instance duplicates their entries.
        /// </summary>
        public List<Section> Sections = new List<Section>();

        public List<WallBlocks> WallBlocks = new List<WallBlocks>();

        public List<ConnectionRec> ConnectionRecord = new List<ConnectionRec>();

        public List<GridRec> _grid = new List<GridRec>();

        public List<ShearRec> _shearrec = new List<ShearRec>();

        public List<ConnectionRec> ConnRec { get; set; }

        public Vendor _vendor;

        public BlockType _blocktype;

        public string GridPrimary, GridSecondary, GridThird, GridForth, GridFifth;

        public ProjectObjectToSerialize()
        {
        }

        /// <summary>
        /// items must not be null, because GetObjectItems is called on it directly. Preferences and
        /// Project are replaced with new objects. Loaded blocks are appended to WallBlocks, not
        /// GlobalVar.BlocksAvailable, while the NoFines values go straight into GlobalVar. Sections
        /// are read last.
        /// </summary>
        public override void LoadObjectData(cSaveItems items)
        {
            base.LoadObjectData(items);
            Preferences = new Preferences(items.GetObjectItems("Preferences"));
            Project = new ProjectInfo(items.GetObjectItems("Project"));

            // Counts are stored as short, with 0 as the GetValue default argument. A zero or
            // negative count skips the loop.
            short numOfBlock = items.GetValue("NumOfBlocks", (short)0);
            for (int ind1 = 0; ind1 < numOfBlock; ind1++)
            {
                string strName = "block_" + ind1.ToString();
                var wallblocks = new WallBlocks(items.GetObjectItems(strName));
                WallBlocks.Add(wallblocks);
            }
            GlobalVar.NoFines = items.GetValue("NoFines", false);
            GlobalVar.NoFinesLength = items.GetValue("NoFinesLength", 0.0);
            GridPrimary = items.GetValue("GridPrimary", "");
            GridSecondary = items.GetValue("GridSecondary", "");
            GridThird = items.GetValue("GridThird", "");
            GridForth = items.GetValue("GridForth", "");
            GridFifth = items.GetValue("GridFifth", "");

            short numofsection = items.GetValue("NumOfSections", (short)0);
            for (int ind1 = 0; ind1 < numofsection; ind1++)
            {
                string strName = "Section_" + ind1.ToString();
                Section section = new Section(items.GetObjectItems(strName));
                Sections.Add(section);
            }
        }

        /// <summary>
        /// Preferences and Project must be non-null, since SaveObjectData is called on each
        /// directly. Blocks are taken from GlobalVar.BlocksAvailable, not from WallBlocks. When
        /// that global is null, neither NumOfBlocks nor any block key is written.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            base.SaveObjectData(items);

            Preferences.SaveObjectData(items.AddObject("Preferences"));
            Project.SaveObjectData(items.AddObject("Project"));

            int count = 0;
            if (GlobalVar.BlocksAvailable != null)
            {
                // Casting to short wraps past 32767 blocks, because C# arithmetic is unchecked by
                // default. A wrapped negative count makes the load loop run zero times.
                items.AddValue("NumOfBlocks", (short)GlobalVar.BlocksAvailable.Count);
                count = 0;
                foreach (WallBlocks blocks in GlobalVar.BlocksAvailable)
                {
                    string strName = "";
                    strName = "block_" + count.ToString();
                    blocks.SaveObjectData(items.AddObject(strName));
                    count++;
                }
            }
            items.AddValue("NoFines", GlobalVar.NoFines);
            items.AddValue("NoFinesLength", GlobalVar.NoFinesLength);
            items.AddValue("GridPrimary", GridPrimary);
            items.AddValue("GridSecondary", GridSecondary);
            items.AddValue("GridThird", GridThird);
            items.AddValue("GridForth", GridForth);
            items.AddValue("GridFifth", GridFifth);
            // Clears the global ConnectionNotSaved flag as a side effect, before the sections are
            // written.
            GlobalVar.ConnectionNotSaved = false;
            // Only sections not marked Deleted are counted, and count advances only for them, so
            // saved keys stay consecutive from Section_0. For example, sections [A, B deleted, C]
            // save NumOfSections as 2, with Section_0 = A and Section_1 = C. The load loop over 0
            // to count-1 reads them back.
            items.AddValue("NumOfSections", (short)Sections.FindAll(s => !s.Deleted).Count);
            count = 0;
            foreach (Section section in Sections)
            {
                string strName = "";
                if (!section.Deleted)
                {
                    strName = "Section_" + count.ToString();
                    section.SaveObjectData(items.AddObject(strName));
                    count++;
                }
            }

        }
    }

    public class DataObjectToSerialize : P1_ObjectToSerialize
    {
        public Vendor Vendor = new Vendor();

        public BlockType Blocktype = new BlockType();

        public List<BlockRec> Block = new List<BlockRec>();

        public List<GridRec> Grid = new List<GridRec>();

        public List<ConnectionRec> Connrec = new List<ConnectionRec>();

        public List<ShearRec> Shearrec = new List<ShearRec>();

        public DataObjectToSerialize()
        {

        }

        /// <summary>
        /// There is no null check on items and no call to the base hook. After both objects are
        /// rebuilt, the block type is attached to the vendor, so Vendor.BlockType and Blocktype
        /// refer to the same object.
        /// </summary>
        public override void LoadObjectData(cSaveItems items)
        {
            Vendor = new Vendor(items.GetObjectItems("Vendor_"));
            Blocktype = new BlockType(items.GetObjectItems("BlockType_"));
            Vendor.BlockType = Blocktype;
            // The shared count variable is reused for each record count.
            short count = items.GetValue("blockCount_", (short)0);
            // The branch depends on the vendor just loaded. Type 'B' reads blocks, connection
            // records and shear records, and any other type reads only grid records, matching the
            // branch SaveObjectData took for that vendor.
            if (Vendor.VendorType == 'B')
            {
                for (int ind1 = 0; ind1 < count; ind1++)
                {
                    string strName = "block_" + ind1.ToString();
                    var block = new BlockRec(items.GetObjectItems(strName));
                    Block.Add(block);
                }

                count = items.GetValue("connrecCount_", (short)0);
                for (int ind1 = 0; ind1 < count; ind1++)
                {
                    string strName = "connrec_" + ind1.ToString();
                    var connrec = new ConnectionRec(items.GetObjectItems(strName));
                    Connrec.Add(connrec);
                }

                count = items.GetValue("shearCount_", (short)0);
                for (int ind1 = 0; ind1 < count; ind1++)
                {
                    string strName = "shearrec_" + ind1.ToString();
                    var shearrec = new ShearRec(items.GetObjectItems(strName));
                    Shearrec.Add(shearrec);
                }
            }
            else
            {
                count = items.GetValue("gridCount_", (short)0);
                for (int ind1 = 0; ind1 < count; ind1++)
                {
                    string strName = "grid_" + ind1.ToString();
                    var grid = new GridRec(items.GetObjectItems(strName));
                    Grid.Add(grid);
                }
            }
        }
        /// <summary>
        /// Mirrors LoadObjectData key for key. The lists not chosen by the vendor type are not
        /// written, so grid records held under a 'B' vendor, or block, connection and shear records
        /// under any other vendor, are left out of the store.
        /// </summary>
        public override void SaveObjectData(cSaveItems items)
        {
            Vendor.SaveObjectData(items.AddObject("Vendor_"));
            Blocktype.SaveObjectData(items.AddObject("BlockType_"));
            if (Vendor.VendorType == 'B')
            {
                items.AddValue("blockCount_", (short)Block.Count);
                for (int ind1 = 0; ind1 < Block.Count; ind1++)
                {
                    string strName = "";
                    strName = "block_" + ind1.ToString();
                    Block[ind1].SaveObjectData(items.AddObject(strName));
                }

                items.AddValue("connrecCount_", (short)Connrec.Count);
                for (int ind1 = 0; ind1 < Connrec.Count; ind1++)
                {
                    string strName = "";
                    strName = "connrec_" + ind1.ToString();
                    Connrec[ind1].SaveObjectData(items.AddObject(strName));
                }

                items.AddValue("shearCount_", (short)Shearrec.Count);
                for (int ind1 = 0; ind1 < Shearrec.Count; ind1++)
                {
                    string strName = "";
                    strName = "shearrec_" + ind1.ToString();
                    Shearrec[ind1].SaveObjectData(items.AddObject(strName));
                }
            }
            else
            {
                items.AddValue("gridCount_", (short)Grid.Count);
                for (int ind1 = 0; ind1 < Grid.Count; ind1++)
                {
                    string strName = "";
                    strName = "grid_" + ind1.ToString();
                    Grid[ind1].SaveObjectData(items.AddObject(strName));
                }
            }
        }

    }
}
