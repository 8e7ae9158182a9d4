/*
 * Keeps groups of block check boxes in step. CheckBoxControls pairs names and keys with a select
 * box and an optional follower box; a click may warn about block depth, clears the select boxes
 * that clash with the clicked one, and refreshes followers, which stay checked while any matching
 * box in the static CheckBoxes group is checked. Each check box's Tag holds an int index into
 * GlobalVar.AllBlocksAvailable; keys longer than three characters match a block's BlockKey and
 * shorter ones its block type. Two small helpers read a digit suffix from three-character codes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using AnalysisLibrary;

namespace SystemsLibrary
{
    /// <summary>
    /// One named entry: the key it matches, a select box that click handling may clear, and a
    /// follower box that is enabled only if Enable is also true.
    /// </summary>
    public class CheckBoxControl
    {
        public string KeyType { get; set; }
        public string Name { get; set; }
        public bool Enable { get; set; }
        public CheckBox SelectCheckBox { get; set; }
        public CheckBox FollowCheckBox { get; set; }
        public CheckBoxControl(string keytype, string name, bool enable, CheckBox selectcheckbox, CheckBox followcheckbox)
        {
            KeyType = keytype;
            Name = name;
            Enable = enable;
            SelectCheckBox = selectcheckbox;
            FollowCheckBox = followcheckbox;
        }
    }

    public static class StackedSystemRoutines
    {
        public static List<CheckBoxControl> CheckBoxControls = new List<CheckBoxControl>();
        /// <summary>
        /// UpdateFollowers scans this group's check boxes and throws if it is still null.
        /// </summary>
        public static GroupBox CheckBoxes = null;
        public static StackedTopOptionType TopOption = StackedTopOptionType.NoneCap;
        /// <summary>
        /// Returns -1 unless the code has exactly three characters, else the last two as a short,
        /// or 0 if they do not parse: "E05" gives 5, "E5x" 0, "AB" -1, and "E-5" -5 since a sign is
        /// accepted.
        /// </summary>
        public static short GetBlockIndex(string blktype)
        {
            short blockIndex = -1;
            if ((blktype.Length == 3) && (!short.TryParse(blktype.Substring(1, 2), out blockIndex)))
                blockIndex = 0;
            return blockIndex;
        }
        /// <summary>
        /// True only for three characters: the prefix then two characters that char.IsDigit
        /// accepts.
        /// </summary>
        public static bool CheckForExtender(string code, char prefix)
        {
            if (code.Length != 3)
                return false;
            if (code[0] != prefix)
                return false;
            if (!char.IsDigit(code[1]))
                return false;
            if (!char.IsDigit(code[2]))
                return false;
            return true;
        }
        /// <summary>
        /// Uses int.TryParse instead, which also accepts a sign or whitespace, so "E-5" passes with
        /// index -5; index is 0 whenever the result is false.
        /// </summary>
        public static bool CheckForExtender(string code, char prefix, out int index)
        {
            index = 0;
            if (code.Length != 3)
                return false;
            if (code[0] != prefix)
                return false;
            if (!int.TryParse(code.Substring(1, 2), out index))
                return false;
            return true;
        }
        /// <summary>
        /// The follower stays checked if the clicked box is, or if any other box in CheckBoxes
        /// whose block matches the key of a same-named entry is checked; it is enabled only when
        /// Enable and that state both hold. cbc.FollowCheckBox must not be null.
        /// </summary>
        public static void UpdateFollowers(CheckBox check, CheckBoxControl cbc)
        {
            bool check_state = check.Checked;
            foreach (CheckBoxControl conc in CheckBoxControls)
            {
                if (conc.Name == cbc.Name)
                {
                    if (conc.FollowCheckBox != null)
                    {
                        try
                        {
                            if (CheckBoxes == null)
                                throw new Exception("CheckBoxes GroupBox is null");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        foreach (Control control in CheckBoxes.Controls)
                        {
                            if (control is CheckBox)
                            {
                                CheckBox chk = control as CheckBox;
                                if (check != chk)
                                {
                                    // Every check box in the group needs an int Tag for this
                                    // unboxing; out-of-range indexes are skipped.
                                    int ixb = (int)(chk).Tag;
                                    if (ixb >= 0 && ixb < GlobalVar.AllBlocksAvailable.Count)
                                    {
                                        BlockRec rec = (BlockRec)GlobalVar.AllBlocksAvailable[ixb];
                                        string BlockKey = rec.BlockKey;
                                        string BlkType = rec.Blktype;
                                        if (conc.KeyType.Length > 3)
                                        {
                                            if ((conc.KeyType == BlockKey) && (chk.Checked))
                                                check_state = true;
                                        }
                                        else
                                        {
                                            if ((conc.KeyType == BlkType) && (chk.Checked))
                                                check_state = true;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            cbc.FollowCheckBox.Checked = check_state;
            cbc.FollowCheckBox.Enabled = (cbc.Enable && check_state);
        }
        /// <summary>
        /// Refreshes every entry that has a follower and a key matching the block behind this box's
        /// int Tag; a null box or out-of-range index does nothing.
        /// </summary>
        public static void UpdateFollowers(CheckBox check)
        {
            if (check == null)
                return;
            int ix = (int)(check).Tag;
            if (ix >= 0 && ix < GlobalVar.AllBlocksAvailable.Count)
            {
                BlockRec rec = (BlockRec)GlobalVar.AllBlocksAvailable[ix];
                string BlockKey = rec.BlockKey;
                string BlkType = rec.Blktype;
                foreach (CheckBoxControl cbc in CheckBoxControls)
                {
                    if (cbc.FollowCheckBox != null)
                    {
                        string key = cbc.KeyType;
                        if (!string.IsNullOrEmpty(key))
                        {
                            if (key.Length > 3)
                            {
                                if (key == BlockKey)
                                {
                                    UpdateFollowers(check, cbc);
                                }

                            }
                            else
                            {
                                if (key == BlkType)
                                {
                                    UpdateFollowers(check, cbc);
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// When the box turns checked and no-fines is on with a positive length, it warns if that
        /// length is less than the block's Depth_M after Util.ConvertUnits_ft_in. It then clears
        /// other entries' select boxes, all of them for the PRIROLIO_Stacked vendor or only those
        /// sharing the key otherwise, and refreshes their followers. The clicked box's followers
        /// are refreshed either way.
        /// </summary>
        public static void BlockCheck_Click(object sender, EventArgs e)
        {
            if (sender is CheckBox)
            {
                CheckBox check = sender as CheckBox;
                if (check.Checked)
                    {
                    if ((GlobalVar.NoFines) && (GlobalVar.NoFinesLength > 0.0))
                    {
                        int ixb = (int)check.Tag;
                        if (ixb >= 0 && ixb < GlobalVar.AllBlocksAvailable.Count)
                        {
                            double x_in = Util.ConvertUnits_ft_in(((BlockRec)GlobalVar.AllBlocksAvailable[ixb]).Depth_M);
                            if ((GlobalVar.NoFinesLength < x_in))
                            {
                                MessageBox.Show("Extended block depth is greater than No Fines Length");
                            }
                        }
                    }

                    // The entry is the first whose Name equals the box's Text; with no match or an
                    // empty key nothing is cleared.
                    string key = "";
                    string name = "";
                    foreach (CheckBoxControl cbc in CheckBoxControls)
                    {
                        if (cbc.Name == check.Text)
                        {
                            key = cbc.KeyType;
                            name = cbc.Name;
                            break;
                        }
                    }
                    if (!string.IsNullOrEmpty(key))
                    {
                        foreach (CheckBoxControl cbc in CheckBoxControls)
                        {
                            if (cbc.SelectCheckBox != null)
                            {
                                if (cbc.Name != name)
                                {
                                    if ((GlobalVar.VendorBlockID == TBlockID.PRIROLIO_Stacked) || (cbc.KeyType == key))
                                    {
                                        cbc.SelectCheckBox.Checked = false;
                                        UpdateFollowers(cbc.SelectCheckBox);
                                    }
                                }
                            }
                        }
                    }
                }
                UpdateFollowers(check);
            }
        }
        /// <summary>
        /// The matching scan still reads the static CheckBoxes field rather than this group, so
        /// that field must be set first.
        /// </summary>
        public static void UpdateCheckBoxes(GroupBox group)
        {
            foreach (Control control in group.Controls)
            {
                if (control is CheckBox)
                {
                    UpdateFollowers(control as CheckBox);
                }
            }
        }
    }
}
