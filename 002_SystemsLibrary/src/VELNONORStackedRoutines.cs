/*
 * Builds a panel of block checkboxes from a list of WallBlocks, keeps the cap and top choices
 * consistent while the user clicks, and turns the checked boxes into the working block list.
 * PopulateBlockList calls MakeCheckBox once per block. MakeCheckBox stores the block's list index
 * in the box's Tag, registers its select and follow codes with
 * StackedSystemRoutines.CheckBoxControls, and leaves the visible boxes to be sorted and positioned
 * by PopulateBlockList. Clicks reach StackedSystemRoutines.BlockCheck_Click; the three cap and top
 * boxes also pass through BlockCheckRadio_Click. SetVELNONORStackedBlockAvailable reads the Tags
 * back against GlobalVar.AllBlocksAvailable, appends each chosen block to
 * GlobalVar.BlocksAvailable, and records its index in Tags and StackData.Tags, which FindBlockName
 * then resolves. All state is static, so PopulateBlockList must run first, and
 * SetVELNONORStackedBlockAvailable must run before FindBlockName.
 */
using AnalysisLibrary;
using AnalysisLibrary.Routines;
using System;
using SystemsLibrary;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace SystemsLibrary
{
    /// <summary>
    /// All state here is static and shared, so each PopulateBlockList call replaces whatever the
    /// previous call built.
    /// </summary>
    public static class VELNONORStackedRoutines
    {
        /// <summary>
        /// Holds every generated block checkbox; PopulateBlockList sets it, and SetEnables,
        /// ClearBlockSelects and MakeCheckBox throw a null reference if it has not been set.
        /// </summary>
        public static GroupBox ButtonBox1 = null;

        /// <summary>
        /// Only cleared and hidden by PopulateBlockList; no control is ever placed in it here.
        /// </summary>
        public static GroupBox ButtonBox2 = null;
        
        /// <summary>
        /// Set by SetEnables from the Name of the checked radio button in ButtonBox1; it keeps its
        /// last value when no radio is checked.
        /// </summary>
        public static VELNONORStackedTopOptionType TopOption = VELNONORStackedTopOptionType.None;

        /// <summary>
        /// Visible (non-hidden) checkboxes with their block type and sort key; PopulateBlockList
        /// sorts this list and then uses it to give each box its final row and column.
        /// </summary>
        public static List<CheckBoxOrder> CheckBoxOrders = new List<CheckBoxOrder>();

        /// <summary>
        /// The cap and top boxes for block types C00, T00 and T0H; each stays null when the block
        /// list has no block of that type.
        /// </summary>
        private static CheckBox cbCap;
        private static CheckBox cbTop;
        private static CheckBox cbTopHS;

        /// <summary>
        /// Number of hidden boxes placed so far, so each hidden box gets its own row in the x=140
        /// column; reset by PopulateBlockList.
        /// </summary>
        private static int hidespacing = 0;

        /// <summary>
        /// Sets TopOption from the checked radio in ButtonBox1, then enables the checkboxes whose
        /// text begins with "F" only while the radio whose Text is "Top Cap" is checked; with no
        /// such radio they all end up disabled.
        /// </summary>
        public static void SetEnables()
        {
            Boolean topCapChecked = false;
            if (ButtonBox1.Controls.Count > 0)
            {
                foreach (Control c in ButtonBox1.Controls)
                {
                    if (c is RadioButton)
                    {
                        RadioButton r = c as RadioButton;
                        // topCapChecked follows the radio's Text while TopOption below follows its
                        // Name, so the two checks are independent of each other.
                        if (r.Text == "Top Cap")
                            topCapChecked = r.Checked;
                        // If several radios are checked, the last one in Controls order decides
                        // TopOption; a checked radio with an unrecognised name resets it to None.
                        if (r.Checked)
                        {
                          if (r.Name == "TCBtn")
                                TopOption = VELNONORStackedTopOptionType.TopCap;
                            else if (r.Name == "TB24Btn")
                                TopOption = VELNONORStackedTopOptionType.TopBlock24;
                            else if (r.Name == "TB2412Btn")
                                TopOption = VELNONORStackedTopOptionType.TopBlock2412;
                            else
                                TopOption = VELNONORStackedTopOptionType.None;
                        }
                    }
                }
            }
            foreach (Control c in ButtonBox1.Controls)
            {
                if (c is CheckBox)
                {
                    CheckBox cb = c as CheckBox;
                    // Empty text is skipped because Substring(0, 1) would throw on it.
                    if (!String.IsNullOrEmpty(cb.Text))
                    {
                        if (cb.Text.Substring(0, 1) == "F")
                            cb.Enabled = topCapChecked;
                    }
                }
            }
        }

        /// <summary>
        /// Unchecks every radio button in ButtonBox1; checkboxes keep their state and TopOption is
        /// not reset.
        /// </summary>
        public static void ClearBlockSelects()
        {
            if (ButtonBox1.Controls.Count > 0)
            {
                foreach (Control c in ButtonBox1.Controls)
                {
                    if (c is RadioButton)
                    {
                        (c as RadioButton).Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true unconditionally, so no caller can be refused through this check.
        /// </summary>
        public static Boolean MagnumValid()
        {
            return true;
        }

        /// <summary>
        /// Click handler for cbCap, cbTop and cbTopHS: it first runs the shared BlockCheck_Click
        /// and then keeps the three boxes consistent with each other.
        /// </summary>
        public static void BlockCheckRadio_Click(object sender, EventArgs e)
        {

            StackedSystemRoutines.BlockCheck_Click(sender, e);
            if (sender is CheckBox)
            {
                // If the block list lacked any one of the three types, none of the rules below are
                // applied, not just those for the missing box.
                if (cbCap == null) return;
                if (cbTop == null) return;
                if (cbTopHS == null) return;
                CheckBox cb = sender as CheckBox;
                    // Rules kept: cbCap excludes both top boxes, and cbTopHS is only allowed
                    // together with cbTop. Setting Checked in code raises CheckedChanged but not
                    // Click, so each changed box is passed to UpdateFollowers by hand to refresh
                    // the boxes tied to it.
                    if (cb == cbCap)
                    {
                    if (cb.Checked)
                    {
                        cbTop.Checked = false;
                        StackedSystemRoutines.UpdateFollowers(cbTop);
                        cbTopHS.Checked = false;
                        StackedSystemRoutines.UpdateFollowers(cbTopHS);
                    }
                    }
                    else if (cb == cbTop)
                    {
                    if (cb.Checked)
                    {
                        cbCap.Checked = false;
                        StackedSystemRoutines.UpdateFollowers(cbCap);
                       
                    }
                    else
                    {
                        // Unchecking cbTop also clears cbTopHS, because cbTopHS may not stay on
                        // without cbTop.
                        cbTopHS.Checked = false;
                        StackedSystemRoutines.UpdateFollowers(cbTopHS);
                    }
                }
                    else if (cb == cbTopHS)
                    {
                    if (cb.Checked)
                    {
                        cbCap.Checked = false;
                        StackedSystemRoutines.UpdateFollowers(cbCap);
                        // Checking cbTopHS forces cbTop on, the other half of the rule above.
                        cbTop.Checked = true;
                        StackedSystemRoutines.UpdateFollowers(cbTop);
                    }
                }
            }
         }

        /// <summary>
        /// Empty handler that MakeCheckBox attaches to CheckedChanged on every box that has a
        /// follow code.
        /// </summary>
        public static void BlockCheck_CheckChanged(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Creates one checkbox for a block, adds it to ButtonBox1 and registers its select and
        /// follow codes with CheckBoxControls. Visible boxes only get a provisional location here,
        /// which PopulateBlockList replaces after sorting.
        /// </summary>
        private static CheckBox MakeCheckBox(string name, string order, int tag, int offset, string btype, string select, string follow,
            bool hide, bool radioish)
        {
            CheckBox cb = new CheckBox();

            // The text is measured at a 495-pixel wrap width; the resulting height is what the row
            // spacing below is derived from.
            using (Graphics g = ButtonBox1.CreateGraphics())
            {
                SizeF size = g.MeasureString(name, cb.Font, 495);
                cb.Text = name;
                cb.Height = (int)Math.Ceiling(size.Height);
            }
            cb.Text = name;
            cb.AutoSize = true;
            // Convert.ToInt32 rounds to nearest, ties to even; e.g. a measured height of 13 gives
            // 1.33 * 13 = 17.29, so the spacing is 17.
            int spacing = Convert.ToInt32(1.33 * cb.Height);
            cb.Name = name;
            cb.Size = new System.Drawing.Size(66, 17);
            if (hide)
            {
                // Hidden boxes stack in their own column at x=140, one spacing per hidden box, so
                // the third hidden box with spacing 17 lands at y=51. They are not added to
                // CheckBoxOrders, so this location is final.
                cb.Location = new Point(140, (++hidespacing) * spacing);
                cb.Visible = GlobalVar.ShowAllBlockChecks;
            }
            else
            {
                // Y holds the spacing rather than a position; PopulateBlockList multiplies it by
                // the row number once the boxes are sorted.
                cb.Location = new System.Drawing.Point(offset,  spacing);
                CheckBoxOrders.Add(new CheckBoxOrder(cb, btype, order));
            }
            cb.UseVisualStyleBackColor = true;
            cb.Checked = false;
            cb.Tag = tag;
            if(radioish)
                cb.Click += new System.EventHandler(BlockCheckRadio_Click);
            else
                 cb.Click += new System.EventHandler(StackedSystemRoutines.BlockCheck_Click);

            ButtonBox1.Controls.Add(cb);

            // A non-empty select code registers this box in CheckBoxControls in the fourth
            // argument, with the fifth null and the flag false.
            if (!string.IsNullOrEmpty(select))
            {
                CheckBoxControl cbc = new CheckBoxControl(select, name, false, cb, null);
                StackedSystemRoutines.CheckBoxControls.Add(cbc);
            }

            // With no follow code, the box starts enabled unless its name ends in "NF}", in which
            // case it starts disabled.
            if (String.IsNullOrEmpty(follow))
            {
                if (name.EndsWith("NF}"))
                    cb.Enabled = false;
                else
                    cb.Enabled = true;
                cb.Click += new System.EventHandler(StackedSystemRoutines.BlockCheck_Click);
            }
            else
            {
                // A box with a follow code always starts disabled and is registered in
                // CheckBoxControls in the fifth argument instead of the fourth.
                cb.Enabled = false;
                // The follow code is a key, optionally followed by "*E": e.g. "ABC*E" gives key
                // "ABC" with the flag true, while "ABC" or "ABC*X" gives false; any parts after
                // the second are ignored.
                string[] followParts = follow.Split(new char[] { '*' });
                Boolean enable = false;
                if (followParts.Length >= 2)
                    if (followParts[1] == "E")
                        enable = true;
                CheckBoxControl cbc = new CheckBoxControl(followParts[0], name, enable, null, cb);
                StackedSystemRoutines.CheckBoxControls.Add(cbc);
                cb.CheckedChanged += new System.EventHandler(BlockCheck_CheckChanged);
            }
            return cb;
        }

        /// <summary>
        /// Rebuilds the panel: clears both group boxes and all registries, creates one checkbox per
        /// block, then sorts the visible boxes and lays them out in two columns.
        /// </summary>
        public static void PopulateBlockList(GroupBox grpbox1, GroupBox grpbox2, List<AnalysisLibrary.WallBlocks> blocks)
        {
            StackedSystemRoutines.CheckBoxes = grpbox1;      // Needed to support arrays

            ButtonBox1 = grpbox1;
            ButtonBox2 = grpbox2;
            ButtonBox1.Controls.Clear();
            ButtonBox2.Controls.Clear();
            ButtonBox2.Visible = false;
            CheckBoxOrders.Clear(); 
            StackedSystemRoutines.CheckBoxControls.Clear();
            cbCap = null;
            cbTop = null;
            cbTopHS = null;

            int leftRow = 0;
            int rightRow = 0;
            hidespacing = 0;

            // Iteration stops at the first block with an empty BlockName, so later blocks are
            // never shown. Blktype must have at least three characters or Substring throws.
            for (int i = 0; i < blocks.Count; i++)
            {
                WallBlocks wb = blocks[i];
                if (wb.BlockName == "") break;
                string prefix = wb.Blktype.Substring(0,3);
                string longname = wb.LongName.Trim();
                string order = wb.SortOrder;
                // A long name wrapped in braces marks a block whose box is hidden unless
                // GlobalVar.ShowAllBlockChecks is set.
                Boolean hide = longname.StartsWith("{") && longname.EndsWith("}");
                // selectType is taken only from keys of exactly two underscore-separated parts
                // whose second part has four characters: "K_WXYZ" gives "WXY", while "K_WXY" or
                // "A_B_WXYZ" gives an empty string and so no select entry.
                string[] keyParts = wb.BlockKey.Split(new char[] { '_' });
                string selectType = "";
                if (keyParts.Length == 2)
                    if (keyParts[1].Length == 4)
                        selectType = keyParts[1].Substring(0, 3);

                if (prefix == "C00")
                {
                    // The tag is the catalogue index i, which SetVELNONORStackedBlockAvailable later
                    // uses to look up AllBlocksAvailable. This only works when the list passed in
                    // is that same list in the same order.
                    cbCap = MakeCheckBox(longname, order, i, 0, prefix, selectType, wb.BlkTypeFollow, hide, true);
                }
                else if (prefix == "T00")
                {
                    cbTop = MakeCheckBox(longname, order, i, 0, prefix, selectType, wb.BlkTypeFollow, hide, true);
                }
                else if (prefix == "T0H")
                {
                    cbTopHS = MakeCheckBox(longname, order, i, 0, prefix, selectType, wb.BlkTypeFollow, hide, true);
                }
                else
                if (prefix[0] == 'C')
                {
                    MakeCheckBox(longname, order, i, 0, prefix, selectType, wb.BlkTypeFollow, hide, false);

                }
                else if (prefix[0] == 'T')
                {
                    MakeCheckBox(longname, order, i, 0, prefix, selectType, wb.BlkTypeFollow, hide, false);
                }
                else if (prefix[0] == 'F')
                {
                    MakeCheckBox(longname, order, i, 0, prefix, selectType,  wb.BlkTypeFollow, hide, false);
                    
                }
                else if (prefix[0] == 'B')
                {
                    MakeCheckBox(longname, order, i, 80, prefix, selectType,  wb.BlkTypeFollow, hide, false);
                    
                }
                else if (prefix[0] == 'H')
                {
                    MakeCheckBox(longname, order, i, 80, prefix, selectType, wb.BlkTypeFollow, hide, false);
                }
            }

            // Sort orders then update checkboxes 

            CheckBoxOrders.Sort(delegate(CheckBoxOrder p1, CheckBoxOrder p2)
               { return p1.SortOrder.CompareTo(p2.SortOrder); });

            // Rows are counted separately for the left column and the B column. B boxes move to
            // x+60, so x=140, while H boxes stay at x=80 but use the left counter. Each Y becomes
            // the row number times that box's own spacing. Boxes with equal SortOrder may come out
            // in either order, because List.Sort is not stable.
            foreach (CheckBoxOrder cbr in  CheckBoxOrders)
            {
                int x = cbr.CheckBox.Location.X;
                int baseY = cbr.CheckBox.Location.Y;
                // An F00 box starts a new band: both counters jump past the longer column, leaving
                // one blank row. E.g. leftRow 3 and rightRow 1 both become 4, F00 then takes left
                // row 5, and the next B box takes right row 5.
                if(cbr.BlkType == "F00")
                    leftRow = rightRow = Math.Max(leftRow, rightRow) + 1;
                if (cbr.BlkType[0] == 'B')
                {
                    cbr.CheckBox.Location = new Point(x + 60, (++rightRow)*baseY);
                }
                else
                {
                    cbr.CheckBox.Location = new Point(x, (++leftRow)*baseY);
                }      
            }
        }

        /// <summary>
        /// Appends the block to GlobalVar.BlocksAvailable and returns its new index, which is what
        /// the Tags fields and StackData slots hold; adding the same block twice yields two
        /// indices.
        /// </summary>
        private static int AssignBlock(WallBlocks wb)
        {
            GlobalVar.BlocksAvailable.Add(wb);
            return GlobalVar.BlocksAvailable.Count - 1;

        }

        /// <summary>
        /// Resets every tag to -1 and walks the controls of group in order. For each checked one,
        /// it resolves the Tag to a block in GlobalVar.AllBlocksAvailable, appends it with
        /// AssignBlock and records its index in Tags and the numbered StackData.Tags slots.
        /// </summary>
        public static void SetVELNONORStackedBlockAvailable(GroupBox group)
        {
            
            // CreateTags runs first so the StackData.Tags slots written below exist; the F00 and
            // FH0 cases fill slots 20 and 21 only while they still read -1.
            StackData.CreateTags();
            // Initialize tags
            StackSystem.TopOption = StackedTopOptionType.NoneCap;
            Tags.C00 = -1;
            Tags.CH0 = -1;
            Tags.C0D = -1;
            Tags.CLR = -1;
            Tags.CLC = -1;
            Tags.CRC = -1;
            Tags.F00 = -1;
            Tags.F0H = -1;
            Tags.FH0 = -1;
            Tags.FHH = -1;
            Tags.FLC = -1;
            Tags.FRC = -1;
            Tags.FLR = -1;
            Tags.FOC = -1;
    
            Tags.B00 = -1;
            Tags.B0H = -1;
            Tags.BH0 = -1;
            Tags.BHH = -1;
            Tags.BLR = -1;
            Tags.HCB = -1;
            Tags.T00 = -1;
            Tags.T0H = -1;
            Tags.TH0 = -1;
            Tags.THH = -1;
            Tags.TLC = -1;
            Tags.TLH = -1;
            Tags.TRC = -1;
            Tags.TRH = -1;
            Tags.TLR = -1;
            Tags.TRX = -1;
            Tags.TLX = -1;
            Tags.S00 = -1;
            Tags.SH0 = -1;
            StackData.LeftTopCornerTag = -1;
            StackData.RightTopCornerTag = -1;
            StackData.LeftFaceCornerTag = -1;
            StackData.RightFaceCornerTag = -1;
            StackData.LeftBaseCornerTag = -1;
            StackData.RightBaseCornerTag = -1;

   
            // A Tag outside 0 to Count-1 of the block list is skipped instead of throwing.
            int max = GlobalVar.AllBlocksAvailable.Count;

            // Controls are visited in the order they were added, so when two checked blocks map to
            // the same field, the later one wins. Checked hidden boxes are read like visible ones.
            for (int i = 0; i < group.Controls.Count; i++)
            {
                int index = -1;
                if (group.Controls[i] is RadioButton)
                {
                    RadioButton rb = group.Controls[i] as RadioButton;
                    if (rb.Checked)
                    {
                        if (rb.Tag != null)
                        {
                            index = (int)rb.Tag;
                        }
                    }
                }

                // Radio buttons and checkboxes are read the same way; an unchecked control, or one
                // with a null Tag, leaves index at -1. A Tag that is not a boxed int makes the
                // cast throw.
                if (group.Controls[i] is CheckBox)
                {
                    CheckBox cb = group.Controls[i] as CheckBox;
                    if (cb.Checked)
                    {
                        if (cb.Tag != null)
                        {
                            index = (int)cb.Tag;
                        }
                    }
                }

                if (index >= 0 && index < max)
                {

                    WallBlocks b = GlobalVar.AllBlocksAvailable[index];
                    string blkfx = b.Blktype.Substring(0,3);

                    // A block's own TopOptions code is applied before the type logic below, so it
                    // wins over the fallbacks chosen there; other codes leave the option as it is,
                    // and a later checked block with a code overrides an earlier one.
                    switch (b.TopOptions)
                    {
                        case "HO":
                            StackSystem.TopOption = StackedTopOptionType.HalfOpenCap;
                            break;
                        case "FC":
                            StackSystem.TopOption = StackedTopOptionType.FullCap;
                            break;
                        case "FT":
                            StackSystem.TopOption = StackedTopOptionType.FullTop;
                            break;
                        case "HE":
                            StackSystem.TopOption = StackedTopOptionType.HalfEndTop;
                            break;
                    }


                    if (blkfx[0] == 'C')
                    {
                        // A cap block that left the option at NoneCap makes it HalfOpenCap.
                        if (StackSystem.TopOption == StackedTopOptionType.NoneCap) StackSystem.TopOption = StackedTopOptionType.HalfOpenCap;
                        // C types not listed in this switch are neither given a field nor added to
                        // BlocksAvailable.
                        switch (blkfx)
                        {
                            // C00 fills slots 1, 3, 7, 8 and 9, and CH0 fills 2, 4 and 5; slots 8
                            // and 9 pair C00 as BlockIndex with CH0 as BlockIndexU, while slot 7
                            // uses C00 for both.
                            case "C00":
                                Tags.C00 = AssignBlock(b);
                                StackData.Tags[1].BlockIndex = Tags.C00;    // Tag 1 is Hstart for "All-C00" Tag 3 is Hstart for ?A -- Tag 6 is for "A***"
                                StackData.Tags[3].BlockIndex = Tags.C00;
                                StackData.Tags[7].BlockIndex = Tags.C00;
                                StackData.Tags[7].BlockIndexU = Tags.C00;
                                StackData.Tags[8].BlockIndex = Tags.C00;
                                StackData.Tags[9].BlockIndex = Tags.C00;
                                break;
                            case "CH0":
                                Tags.CH0 = AssignBlock(b);
                                StackData.Tags[2].BlockIndex = Tags.CH0;
                                StackData.Tags[5].BlockIndex = Tags.CH0;
                                StackData.Tags[4].BlockIndex = Tags.CH0;
                                StackData.Tags[8].BlockIndexU = Tags.CH0;
                                StackData.Tags[9].BlockIndexU = Tags.CH0;
                                break;
                            case "C0D":
                                Tags.C0D = AssignBlock(b);
                                StackData.Tags[6].BlockIndex = Tags.C0D;
                                break;
                            // Each alias shares a field and slot with its partner: a COL block is
                            // stored exactly like CLC, and COR exactly like CRC.
                            case "CLC":
                            case "COL":
                                Tags.CLC = AssignBlock(b);
                                StackData.Tags[10].BlockIndex = Tags.CLC;
                                break;
                            case "CRC":
                            case "COR":
                                Tags.CRC = AssignBlock(b);
                                StackData.Tags[11].BlockIndex = Tags.CRC;
                                break;
                            // CLR is added to the working list, but no StackData slot records it.
                            case "CLR":
                                Tags.CLR = AssignBlock(b);
                                break;
                        }
                    }

                    if (blkfx[0] == 'T')
                    {
                        // Falls back to the cap and top boxes only while no block has set an
                        // option, in the order cbCap, cbTopHS, cbTop. Because cbTopHS forces cbTop
                        // on, testing cbTopHS before cbTop is what lets DualSteppedCap be chosen
                        // at all.
                        if (StackSystem.TopOption == StackedTopOptionType.NoneCap)
                        {

                            if (cbCap != null && cbCap.Checked)
                                StackSystem.TopOption = StackedTopOptionType.HalfOpenCap;
                            else if (cbTopHS != null && cbTopHS.Checked)
                                StackSystem.TopOption = StackedTopOptionType.DualSteppedCap;
                            else if (cbTop != null && cbTop.Checked)
                                StackSystem.TopOption = StackedTopOptionType.FullTop;
                        }



                        // T types not listed here fall to default and are not added to the working
                        // list.
                        switch (blkfx)
                        {
                            case "T00":
                                Tags.T00 = AssignBlock(b);
                                StackData.Tags[14].BlockIndex = Tags.T00;   // Tag 14 is HStart for "All-C00"
                                StackData.Tags[16].BlockIndex = Tags.T00;   // HStart for "A" Closet
                                break;
                            case "THH":
                                Tags.THH = AssignBlock(b);
                                StackData.Tags[19].BlockIndex = Tags.THH;    // HStart for top course intermediate blocks
                                break;
                            // TH0 and Tw0 both fill Tags.TH0 and slots 15 and 17.
                            case "TH0":
                            case "Tw0":
                                Tags.TH0 = AssignBlock(b);
                                StackData.Tags[15].BlockIndex = Tags.TH0;
                                StackData.Tags[17].BlockIndex = Tags.TH0;
                                break;
                            case "T0H":
                                Tags.T0H = AssignBlock(b);
                                StackData.Tags[18].BlockIndex = Tags.T0H;    // HStart for "All-C00"
                                break;
                            case "TLH":
                                Tags.TLH = AssignBlock(b);
                                break;
                            case "TRH":
                                Tags.TRH = AssignBlock(b);
                                break;
                            case "TLC":
                            case "TOL":
                                Tags.TLC = AssignBlock(b);
                                StackData.LeftTopCornerTag = Tags.TLC;
                                break;
                            case "TRC":
                            case "TOR":
                                Tags.TRC = AssignBlock(b);
                                StackData.RightTopCornerTag = Tags.TRC;
                                break;
                            // TLR fills both top corners; whichever of TLC, TRC or TLR is
                            // processed last decides each side.
                            case "TLR":
                                Tags.TLR = AssignBlock(b);
                                StackData.LeftTopCornerTag = Tags.TLR;
                                StackData.RightTopCornerTag = Tags.TLR;
                                break;
                            case "TRX":
                                Tags.TRX = AssignBlock(b);
                                break;
                            case "TLX":
                                Tags.TLX = AssignBlock(b);
                                break;

                            default:
                                break;
                                
                        }
                    }

                        if (blkfx[0] == 'F')
                    {
                        switch (blkfx)
                        {
                            case "F00":
                                Tags.F00 = AssignBlock(b);
                                StackData.Tags[12].BlockIndex = Tags.F00;
                                // B00 writes slot 20 unconditionally, so a B00 block wins slot 20
                                // whichever order the controls come in; with two F00 blocks and no
                                // B00, the first keeps slot 20 while the last takes slot 12. Slot
                                // 21 works the same way between FH0 and BH0.
                                if (StackData.Tags[20].BlockIndex == -1)
                                    StackData.Tags[20].BlockIndex = Tags.F00;   // Base Start
                                break;
                            case "FH0":
                            case "Fw0":
                                Tags.FH0 = AssignBlock(b);
                                StackData.Tags[13].BlockIndex = Tags.FH0;    // HStart for "All-C00"
                                if (StackData.Tags[21].BlockIndex == -1)
                                    StackData.Tags[21].BlockIndex = Tags.FH0;    //  Base
                                break;
                            case "F0H":
                                Tags.F0H = AssignBlock(b);
                                break;
                            case "FHH":
                                Tags.FHH = AssignBlock(b);
                                break;
                            case "FLC":
                            case "FOL":
                                Tags.FLC = AssignBlock(b);
                                StackData.LeftFaceCornerTag = Tags.FLC;
                                break;
                            case "FRC":
                            case "FOR":
                                Tags.FRC = AssignBlock(b);
                                StackData.RightFaceCornerTag = Tags.FRC;
                                break;
                            case "FLR":
                                Tags.FLR = AssignBlock(b);
                                StackData.LeftFaceCornerTag = Tags.FLR;
                                StackData.RightFaceCornerTag = Tags.FLR;
                                break;
                            case "FOC":
                                Tags.FOC = AssignBlock(b);
                                break;

                            // Other F types are added with no field, except an extender whose
                            // BlockName ends in "nf" when Routines.UseNoFinesBlock returns false
                            // for it; such a block gets no index.
                            default:
                                {
                                    if (!(StackedSystemRoutines.CheckForExtender(blkfx, 'F') && b.BlockName.EndsWith("nf") && !Routines.UseNoFinesBlock(b)))  // Extender in nf form needs the global setting
                                        AssignBlock(b);
                                    break;
                                }
                        }
                    }


                    if (blkfx[0] == 'B')
                    {
                        switch (blkfx)
                        {
                            case "B00":
                                Tags.B00 = AssignBlock(b);
                                StackData.Tags[20].BlockIndex = Tags.B00;
                                break;

                            case "BH0":
                                Tags.BH0 = AssignBlock(b);
                                StackData.Tags[21].BlockIndex = Tags.BH0;
                                break;
                            case "B0H":
                                Tags.B0H = AssignBlock(b);
                                break;
                            case "BHH":
                                Tags.BHH = AssignBlock(b);
                                break;
                            case "BLR":
                                Tags.BLR = AssignBlock(b);
                                StackData.LeftBaseCornerTag = Tags.BLR;
                                StackData.RightBaseCornerTag = Tags.BLR;
                                break;

                            default:
                                {
                                    // The same exclusion as for F types; any other B type is added
                                    // with no field.
                                    if (!(StackedSystemRoutines.CheckForExtender(blkfx, 'B') && b.BlockName.EndsWith("nf") && !Routines.UseNoFinesBlock(b)))  // Extender in nf form needs the global setting
                                        AssignBlock(b);
                                    break;
                                }
                        }
                    }


                    // HCB gets its own field; other H types are added only when CheckForExtender
                    // accepts them, and unlike F and B there is no "nf" exclusion.
                    if (blkfx[0] == 'H')
                    {
                        if (blkfx == "HCB")
                        {
                            Tags.HCB = AssignBlock(b);
                        }
                        else
                        {
                            if (StackedSystemRoutines.CheckForExtender(blkfx, 'H'))
                            {
                                AssignBlock(b);
                            }
                        }
                    }
                }
            }

            // Every Z-type block in the full list is appended whether or not anything is checked,
            // after all selected blocks, so their indices come last.
            foreach (WallBlocks b in GlobalVar.AllBlocksAvailable)
            {
                if (b.Blktype[0] == 'Z')
                    AssignBlock(b);
            }
        }
        



        /// <summary>
        /// Indices into GlobalVar.BlocksAvailable for each chosen block type, -1 where none was
        /// chosen; filled by SetVELNONORStackedBlockAvailable.
        /// </summary>
        public static VELNONORTagRecord Tags;

        /// <summary>
        /// Maps a short position code to the chosen block through Tags, returning null when that
        /// type was not chosen or the code is unknown. CH, CHl and CHr all give the CH0 block; T1
        /// gives T0H, T2 gives T00, TH1 gives THH and TH2 gives TH0.
        /// </summary>
        public static BlockRec FindBlockName(string code)
        {
            BlockRec bx = null;
            switch (code)
            {
                case "C":
                    bx = Tags.C00 >= 0 ? GlobalVar.BlocksAvailable[Tags.C00] : null;
                    break;
                case "CH":
                case "CHl":
                case "CHr":
                    bx = Tags.CH0 >= 0 ? GlobalVar.BlocksAvailable[Tags.CH0] : null;
                    break;
                case "T1":
                    bx = Tags.T0H >= 0 ? GlobalVar.BlocksAvailable[Tags.T0H] : null;
                    break;
                case "T2":
                    bx = Tags.T00 >= 0 ? GlobalVar.BlocksAvailable[Tags.T00] : null;
                    break;
                case "TH1":
                    bx = Tags.THH >= 0 ? GlobalVar.BlocksAvailable[Tags.THH] : null;
                    break;
                case "TH2":
                    bx = Tags.TH0 >= 0 ? GlobalVar.BlocksAvailable[Tags.TH0] : null;
                    break;
                case "F":
                    bx = Tags.F00 >= 0 ? GlobalVar.BlocksAvailable[Tags.F00] : null;
                    break;
                case "B":
                    bx = Tags.B00 >= 0 ? GlobalVar.BlocksAvailable[Tags.B00] : null;
                    break;
                case "FH":
                    bx = Tags.FH0 >= 0 ? GlobalVar.BlocksAvailable[Tags.FH0] : null;
                    break;
                case "BH":
                    bx = Tags.BH0 >= 0 ? GlobalVar.BlocksAvailable[Tags.BH0] : null;
                    break;
            }
            return bx;
        }

        /// <summary>
        /// Has an empty body, so calling it changes nothing.
        /// </summary>
        public static void SetTopRadio()
        {
            
        }


    }
}
