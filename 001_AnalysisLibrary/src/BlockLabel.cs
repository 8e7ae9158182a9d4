/*
 * Defines three small data holders for block labels and block lists. BlockLabel and LabelOption
 * are built from a cSaveItems set and written back to one by LoadObjectData and SaveObjectData.
 * Both methods use the same key names, so a saved object reloads with the same values.
 * BlockListItem has no persistence and only starts each field at an empty string or false.
 * LabelOption stores its LabelType by name, so the enum is parsed again on load.
 */
using System;

namespace AnalysisLibrary
{
    public class BlockLabel
    {
        public int BlockLabelID { get; set; }
        /// <summary>
        /// MyProperty is neither loaded nor saved, so its value is lost on a save and reload.
        /// </summary>
        public int MyProperty { get; set; }
        public string BlockVendor { get; set; }
        public string BlockType { get; set; }
        public string Block_Label { get; set; }
        public string Description { get; set; }


        public BlockLabel()
        {

        }

        /// <summary>
        /// BlockLabelID is left at 0 by this constructor.
        /// </summary>
        public BlockLabel(string blockvendor, string blktype, string blocklabel, string description)
        {
            BlockVendor = blockvendor;
            BlockType = blktype;
            Block_Label = blocklabel;
            Description = description;
        }

        /// <summary>
        /// A null items argument leaves every property at its default, with the strings null rather
        /// than empty.
        /// </summary>
        public BlockLabel(cSaveItems items)
        {
            LoadObjectData(items);
        }

        /// <summary>
        /// This reads the keys "BlockVendor", "BlockType", "Block_Label" and "Description", which
        /// are the keys that SaveObjectData writes. Null values become empty strings.
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                BlockLabelID = items.GetValue("BlockLabelID", 0);
                BlockVendor = items.GetValue("BlockVendor", "") ?? "";
                BlockType = items.GetValue("BlockType", "") ?? "";
                Block_Label = items.GetValue("Block_Label", "") ?? "";
                Description = items.GetValue("Description", "") ?? "";
            }
        }

        /// <summary>
        /// Writes BlockLabelID as well as the four text keys; a null items argument writes nothing.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
            {
                return;
            }
            items.AddValue("BlockLabelID", BlockLabelID);
            items.AddValue("BlockVendor", BlockVendor);
            items.AddValue("BlockType", BlockType);
            items.AddValue("Block_Label", Block_Label);
            items.AddValue("Description", Description);

        }


    }

    public class BlockListItem
    {
        public string BlkType { get; set; }
        public string BlockName { get; set; }
        public string LongName { get; set; }
        public string DrawingName { get; set; }
        public string LayerName { get; set; }
        public bool LabelOption { get; set; }

        /// <summary>
        /// Every text field starts as an empty string, so readers of a fresh item never see null.
        /// </summary>
        public BlockListItem()
        {
            BlkType = "";
            BlockName = "";
            LongName = "";
            DrawingName = "";
            LayerName = "";
            LabelOption = false;

        }

    }

    public class LabelOption
    {
        public BlockLabelType LabelType { get; set; }
        public string LabelText { get; set; }
        public string DrawingName { get; set; }
        public string LayerName { get; set; }
        public string Description { get; set; }
        public string SortOrder { get; set; }
        public bool SplitNames { get; set; }
        public bool Linked { get; set; }

        /// <summary>
        /// Linked always starts false here; only the copy constructor and LoadObjectData can set
        /// it.
        /// </summary>
        public LabelOption(BlockLabelType labeltype, string labeltext, string drawingname,
            string layername, string description, string sortorder, bool splitnames)
        {
            LabelType = labeltype;
            LabelText = labeltext;
            DrawingName = drawingname;
            LayerName = layername;
            Description = description;
            SortOrder = sortorder;
            SplitNames = splitnames;
            Linked = false;
        }

        /// <summary>
        /// Copies all eight values, including Linked, and lo must not be null. The fields are
        /// strings, an enum and bools, so the new option shares nothing that can change.
        /// </summary>
        public LabelOption(LabelOption lo)
        {
            LabelType = lo.LabelType;
            LabelText = lo.LabelText;
            DrawingName = lo.DrawingName;
            LayerName = lo.LayerName;
            Description = lo.Description;
            SortOrder = lo.SortOrder;
            SplitNames = lo.SplitNames;
            Linked = lo.Linked;
        }

        /// <summary>
        /// A null items argument leaves every property at its default, with the strings null.
        /// </summary>
        public LabelOption(cSaveItems items)
        {
            LoadObjectData(items);
        }


        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                // LabelType is read back by name, with Normal passed as the fallback. Enum.Parse
                // is case-sensitive and throws ArgumentException if the name is not a member of
                // BlockLabelType.
                string labelTypeName = items.GetEnumValue("LabelType", "Normal");
                LabelType = (BlockLabelType)Enum.Parse(typeof(BlockLabelType), labelTypeName);
                LabelText = items.GetValue("LabelText", "") ?? "";
                DrawingName = items.GetValue("DrawingName", "") ?? "";
                LayerName = items.GetValue("LayerName", "") ?? "";
                Description = items.GetValue("Description", "") ?? "";
                SortOrder = items.GetValue("SortOrder", "") ?? "";
                SplitNames = items.GetValue("SplitNames", false);
                Linked = items.GetValue("Linked", false);
            }
        }

        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
            {
                return;
            }

            // The enum goes out as its member name, so renaming a BlockLabelType member stops
            // older saved data from parsing on load.
            items.AddEnumValue("LabelType", LabelType.ToString());
            items.AddValue("LabelText", LabelText);
            items.AddValue("DrawingName", DrawingName);
            items.AddValue("LayerName", LayerName);
            items.AddValue("Description", Description);
            items.AddValue("SortOrder", SortOrder);
            items.AddValue("SplitNames", SplitNames);
            items.AddValue("Linked", Linked);
        }

    }
}
