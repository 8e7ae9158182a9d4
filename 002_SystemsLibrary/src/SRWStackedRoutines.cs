/*
 * Builds a column of block checkboxes from a list of wall blocks, keeps six cap radio buttons
 * consistent with which blocks are ticked, and turns the ticked controls into the global
 * available-block lists and tag indices. PopulateBlockList has to run first: it stores both group
 * boxes, creates one checkbox per block whose Tag is the block's list position, orders the visible
 * boxes by sort key and finds the radio buttons by name. Each click on a checkbox goes to
 * StackedSystemRoutines.BlockCheck_Click and then to UpdateCapOptions, which reads every Tag as a
 * position in GlobalVar.AllBlocksAvailable. SetSRWStackedBlockAvailable later walks a group's
 * controls and appends each checked block to GlobalVar.BlocksAvailable, recording its position in
 * Tags and StackData.Tags. All state lives in static fields that persist between calls.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AnalysisLibrary;
using static AnalysisLibrary.Routines.Routines;

namespace SystemsLibrary
{
    public static class SRWStackedRoutines
    {
        public static UserControl FaceForm = null;

        /// <summary>
        /// ButtonBox1 holds the block checkboxes and ButtonBox2 the cap radio buttons. Both are
        /// assigned by PopulateBlockList, and the methods below dereference them without null
        /// checks.
        /// </summary>
        public static GroupBox ButtonBox1 = null;
        public static GroupBox ButtonBox2 = null;

        /// <summary>
        /// These are set by PopulateBlockList to the last checkbox whose block type is exactly C00
        /// or F00. They are not cleared beforehand, so they keep earlier values when no block
        /// matches.
        /// </summary>
        public static CheckBox cbC00 = null;
        public static CheckBox cbF00 = null;
        /// <summary>
        /// Counts the hidden checkboxes placed so far, so that each one gets its own row in the x =
        /// 180 column. PopulateBlockList resets it to 0.
        /// </summary>
        private static int hidespacing;
        /// <summary>
        /// Guarantees that at least one of the two is ticked. When both are unticked, both become
        /// ticked; when either is ticked, nothing changes. It does nothing until both fields are
        /// set.
        /// </summary>
        public static void CheckC00F00()
        {
            if (cbC00 == null) return;
            if (cbF00 == null) return;
            if (!cbF00.Checked && !cbC00.Checked)
            {
                cbC00.Checked = true;
                cbF00.Checked = true;
            }
        }

        /// <summary>
        /// MakeCheckBox attaches this handler to every checkbox. Because it is empty, setting
        /// Checked from code causes no work here.
        /// </summary>
        public static void BlockCheck_CheckedChanged(Object sender, EventArgs e)
        {
            //most logic is in the OnClick method.
        }

        /// <summary>
        /// These are filled by name lookup in PopulateBlockList and stay null until then.
        /// </summary>
        public static RadioButton rbNoneCap = null;
        public static RadioButton rbVELNONORSteppedCap = null;
        public static RadioButton rbDoubleCap = null;
        public static RadioButton rbHalfOpenCap = null;
        public static RadioButton rbHalfClosedCap = null;
        public static RadioButton rbDualSteppedCap = null;


        /// <summary>
        /// Returns silently if any radio button is still null. It disables every cap option except
        /// None, then re-enables options from the ticked C00, CH0 and C0D boxes. Double needs a C00
        /// exactly face-width wide and half face-height high. Half-open needs C00 and CH0, and
        /// half-closed also needs Double. VELNONOR-stepped needs C0D, and dual-stepped needs both
        /// C0D and C00. A checked option that ends up disabled hands the selection back to None.
        /// </summary>
        public static void UpdateCapOptions(bool layoutMode)
        {
            if (rbNoneCap == null) return;
            if (rbVELNONORSteppedCap == null) return;
            if (rbDoubleCap == null) return;
            if (rbHalfOpenCap == null) return;
            if (rbHalfClosedCap == null) return;
            if (rbDualSteppedCap == null) return;

            if (layoutMode)
            {
                ButtonBox2.Visible = true;
                rbNoneCap.Enabled = true;
            }

            rbVELNONORSteppedCap.Enabled = false;
            rbDoubleCap.Enabled = false;
            rbHalfOpenCap.Enabled = false;
            rbHalfClosedCap.Enabled = false;
            rbDualSteppedCap.Enabled = false;

            bool c00Checked = false;
            bool ch0Checked = false;
            bool c0dChecked = false;
            double capWidth = 0;
            double capHeight = 0;
            // The cast of Tag to int assumes every CheckBox in the box came from MakeCheckBox. The
            // bounds test skips tags that fall outside AllBlocksAvailable.
            foreach (var ctrl in ButtonBox1.Controls)
            {
                if (ctrl is CheckBox)
                {
                    var cb = ctrl as CheckBox;
                    int index = (int)cb.Tag;
                    if (index >= 0 && index < GlobalVar.AllBlocksAvailable.Count)
                    {
                        var wb = GlobalVar.AllBlocksAvailable[index];
                        if (wb.Blktype == "C00" && cb.Checked)
                        {
                            c00Checked = true;
                            // If several C00 boxes are ticked, the dimensions of the last one in
                            // control order are used.
                            capWidth = wb.Width_M;
                            capHeight = wb.Height_M;
                        }
                        if (wb.Blktype == "CH0" && cb.Checked)
                            ch0Checked = true;
                        if (wb.Blktype == "C0D" && cb.Checked)
                            c0dChecked = true;

                    }
                }
            }
            if (c00Checked)
            {
                // Exact double equality. For example, a face of 1.2 by 0.6 needs a cap of exactly
                // 1.2 by 0.3.
                if (capWidth == GlobalVar.FaceBlockWidth && capHeight == GlobalVar.FaceBlockHeight / 2)
                    rbDoubleCap.Enabled = true;
                rbHalfOpenCap.Enabled = ch0Checked;
                // This reads the rbDoubleCap.Enabled value set two lines above, so the two
                // statements must keep this order.
                rbHalfClosedCap.Enabled = ch0Checked && rbDoubleCap.Enabled;
            }
            
            if (c0dChecked)
            {
                rbVELNONORSteppedCap.Enabled = true;
                rbDualSteppedCap.Enabled = c00Checked;
            }


            //reset to none
            if (!rbVELNONORSteppedCap.Enabled && rbVELNONORSteppedCap.Checked)
                rbNoneCap.Checked = true;
            if (!rbDoubleCap.Enabled && rbDoubleCap.Checked)
                rbNoneCap.Checked = true;
            if (!rbHalfOpenCap.Enabled && rbHalfOpenCap.Checked)
                rbNoneCap.Checked = true;
            if (!rbHalfClosedCap.Enabled && rbHalfClosedCap.Checked)
                rbNoneCap.Checked = true;
            if (!rbDualSteppedCap.Enabled && rbDualSteppedCap.Checked)
                rbNoneCap.Checked = true;
        }


        /// <summary>
        /// Only checkboxes without a follow list get this handler. The shared routine runs first,
        /// so the cap options reflect whatever ticks it changed.
        /// </summary>
        public static void BlockCheck_Click(Object sender, EventArgs e)
        {
            StackedSystemRoutines.BlockCheck_Click(sender, e);
            UpdateCapOptions(GlobalVar.LayoutMode);
        }
        /// <summary>
        /// Measures the label to set the height, derives a row pitch from that height, places the
        /// box, registers it with StackedSystemRoutines.CheckBoxControls and adds it to ButtonBox1.
        /// A box with no follow list is enabled unless its name ends in "NF}" and responds to
        /// clicks. A box with a follow list starts disabled and gets one CheckBoxControl per
        /// '|'-separated entry, with itself in the last slot.
        /// </summary>
        private static CheckBox MakeCheckBox(string name, string order, int tag, int offset,  string btype, string select, string follow, bool hide)
        {
            CheckBox checkBox = new CheckBox();

            // Measuring is capped at a width of 495 pixels, so long labels wrap and the measured
            // height grows. That height drives the spacing below.
            using (Graphics g = ButtonBox1.CreateGraphics())
                //from https://stackoverflow.com/questions/8270439/calculate-size-of-a-string-in-a-label
            {
                SizeF size = g.MeasureString(name, checkBox.Font, 495);
                checkBox.Text = name;
                checkBox.Height = (int)Math.Ceiling(size.Height);
            }
            checkBox.Text = name;

            checkBox.AutoSize = true;
            // Convert.ToInt32 rounds to the nearest integer. A height of 17 gives 22.1, so the
            // pitch is 22; a height of 20 gives 26.
            int spacing = Convert.ToInt32(1.3 * checkBox.Height);
            checkBox.Name = name;
            checkBox.Size = new Size(66, 17);
            if (hide)
            {
                // The pre-increment puts the first hidden box at y = spacing and the second at 2 ×
                // spacing. Hidden boxes are not added to CheckBoxOrders, so later sorting never
                // moves them.
                checkBox.Location = new System.Drawing.Point(180, (++hidespacing) * spacing);
                checkBox.Visible = GlobalVar.ShowAllBlockChecks;
            }
            else
            {
                // Here y holds only the pitch, which PopulateBlockList later multiplies by the
                // rank. Every shown call passes an offset of 0, so with a pitch of 22 the box sits
                // at x = 11.
                checkBox.Location = new System.Drawing.Point(offset + spacing / 2, spacing);
                CheckBoxOrders.Add(new CheckBoxOrder(checkBox, btype, order));
            }
            checkBox.UseVisualStyleBackColor = true;
            checkBox.Checked = false;
            
            checkBox.Tag = tag;
            checkBox.CheckedChanged += new System.EventHandler(BlockCheck_CheckedChanged);
            if (!String.IsNullOrEmpty(select))
            {
                var c = new CheckBoxControl(select, name, false, checkBox, null);
                StackedSystemRoutines.CheckBoxControls.Add(c);
            }
            if (String.IsNullOrEmpty(follow))
            {
                checkBox.Enabled = !name.EndsWith("NF}") ? checkBox.Enabled = true : false;
                checkBox.Click += new System.EventHandler(BlockCheck_Click);
            }
            else
            {
                checkBox.Enabled = false;
                var follows = follow.Split('|');
                foreach (var f in follows)
                {
                    var c = new CheckBoxControl(f, name, false, null, checkBox);
                    StackedSystemRoutines.CheckBoxControls.Add(c);
                }
            }
            ButtonBox1.Controls.Add(checkBox);

            return checkBox;
        }

        /// <summary>
        /// Holds the visible checkboxes with their sort keys. PopulateBlockList clears and refills
        /// it on every call.
        /// </summary>
        public static List<CheckBoxOrder> CheckBoxOrders = new List<CheckBoxOrder>();
        /// <summary>
        /// Rebuilds ButtonBox1 from blocks. A block is shown hidden when its BlockName is empty or
        /// its LongName is wrapped in braces. Its three-character type prefix is passed both as the
        /// type and as the select key, so every box registers a select entry.
        /// </summary>
        public static void PopulateBlockList(GroupBox grpbox1, GroupBox grpbox2, List<WallBlocks> blocks)
        {
            StackedSystemRoutines.CheckBoxes = grpbox1;
            ButtonBox1 = grpbox1; //grpbox1
            ButtonBox2 = grpbox2; //grpbox2
            ButtonBox1.Controls.Clear();

            int rank = 0;
            hidespacing = 0;
            //ButtonBox2 not changed.
            CheckBoxOrders.Clear();
            // Clearing this before creating the boxes prevents entries from an earlier population
            // from lingering alongside the new ones.
            StackedSystemRoutines.CheckBoxControls.Clear();

            for (int i = 0; i < blocks.Count; i++)
            {
                WallBlocks block = blocks[i];
                // Substring throws if a Blktype is shorter than three characters.
                string type = block.Blktype.Substring(0, 3);
                string sourceLongName = block.LongName;
                CheckBox checkBox = null;

                if (block.BlockName == "" || (sourceLongName.StartsWith("{") && sourceLongName.EndsWith("}")))
                {
                    checkBox = MakeCheckBox(block.LongName, "", i, 0, type, type, block.BlkTypeFollow, true);

                }
                else
                {

                    checkBox = MakeCheckBox(block.LongName, block.SortOrder, i, 0, type, type, block.BlkTypeFollow, false);
                }
                
                // This compares the full Blktype, not the prefix, and a later match replaces an
                // earlier one.
                if (block.Blktype == "C00")
                    cbC00 = checkBox;
                if (block.Blktype == "F00")
                    cbF00 = checkBox;

            }
            // List.Sort is not stable, so boxes with equal sort keys may appear in any order.
            CheckBoxOrders.Sort((p1, p2) => p1.SortOrder.CompareTo(p2.SortOrder));
            foreach(var order in CheckBoxOrders)
            {
                var x = order.CheckBox.Location.X;
                var y = order.CheckBox.Location.Y;
                // Incrementing rank gives the k-th box in sorted order the y value k × pitch. For
                // example, with a pitch of 17 the third box sits at y = 51.
                order.CheckBox.Location = new System.Drawing.Point(x, ++rank * y);
            }

            // Only direct children of ButtonBox2 are searched.
            foreach (Control ctrl in ButtonBox2.Controls)
            {
                if (ctrl is RadioButton)
                {
                    if (ctrl.Name == "rbnNoneCap")
                        rbNoneCap = ctrl as RadioButton;
                    if (ctrl.Name == "rbnDoubleCap")
                        rbDoubleCap = ctrl as RadioButton;
                    if (ctrl.Name == "rbnHalfOpenCap")
                        rbHalfOpenCap = ctrl as RadioButton;
                    if (ctrl.Name == "rbnHalfClosedCap")
                        rbHalfClosedCap = ctrl as RadioButton;
                    if (ctrl.Name == "rbnVELNONORSteppedCap")
                        rbVELNONORSteppedCap = ctrl as RadioButton;
                    if (ctrl.Name == "rbnDualSteppedCap")
                        rbDualSteppedCap = ctrl as RadioButton;
                }
            }
            // A plain Exception is thrown when any of the six names was never found, either in
            // this call or in an earlier one.
            if (rbNoneCap == null || rbDoubleCap == null || rbHalfOpenCap == null || rbHalfClosedCap == null || rbVELNONORSteppedCap == null || rbDualSteppedCap == null)
                throw new Exception();

        }

        /// <summary>
        /// Always appends to BlocksAvailable. The block also goes to BlocksAvailableNoAT when the
        /// full-anchors preference is on and Custom1 is not "NoAT". The return value is the
        /// position in BlocksAvailable, not in the NoAT list.
        /// </summary>
        private static int AssignBlock(WallBlocks wb)
        {
            GlobalVar.BlocksAvailable.Add(wb);
            if (GlobalVar.Preferences.DesignWithFullAnchors && wb.Custom1 != "NoAT")
                GlobalVar.BlocksAvailableNoAT.Add(wb);
            return GlobalVar.BlocksAvailable.Count - 1;
        }

        /// <summary>
        /// Holds BlocksAvailable positions per block type, with -1 meaning none is chosen.
        /// SetSRWStackedBlockAvailable resets and fills it.
        /// </summary>
        public static SRWTagRecord Tags;

   
        /// <summary>
        /// StackData.CreateTags runs first so that the indexed StackData.Tags writes have entries
        /// to target. Every tag is then reset to -1 and each checked, tagged control is dispatched
        /// by type prefix. The first matching branch wins, so any type accepted by CheckForExtender
        /// never reaches the FH0, FLC, FRC or FQ branches.
        /// </summary>
        public static void SetSRWStackedBlockAvailable(GroupBox group)
        {
            StackData.CreateTags();

            // Clearing FirstFace makes the first accepted face block in this pass win the
            // comparison below.
            GlobalVar.FirstFace = "";
            int faceBlockIndex = -1;
            Tags.C00 = -1;
            Tags.C0D = -1;
            Tags.CH0 = -1;
            Tags.C0H = -1;
            Tags.CHH = -1;
            Tags.F00 = -1;
            Tags.FH0 = -1;
            Tags.FH01 = -1;
            Tags.FLC = -1;
            Tags.FLC1 = -1;
            Tags.FRC = -1;
            Tags.FRC1 = -1;
            Tags.FQ1 = -1;
            Tags.FQ2 = -1;

            Tags.FQ3 = -1;
            StackData.LeftTopCornerTag = -1;
            StackData.RightTopCornerTag = -1;

            StackData.LeftFaceCornerTag = -1;
            StackData.RightFaceCornerTag = -1;

            // A tag at or above this count is ignored.
            int n = GlobalVar.AllBlocksAvailable.Count;

            for (int i = 0; i < group.Controls.Count; i++)
            {
                int index = -1;
                if (group.Controls[i] is RadioButton)
                {
                    RadioButton rb = group.Controls[i] as RadioButton;
                    if (rb.Checked && rb.Tag != null)
                        index = (int)rb.Tag;
                }
                if (group.Controls[i] is CheckBox)
                {
                    CheckBox cb = group.Controls[i] as CheckBox;
                    if (cb.Checked && cb.Tag != null)
                        index = (int)cb.Tag;
                }

                if (index >= 0 && index < n)//could be hidden
                {
                    WallBlocks wb = GlobalVar.AllBlocksAvailable[index];

                    if (wb.Blktype.StartsWith("C00"))
                    {
                        Tags.C00 = AssignBlock(wb);
                        StackData.Tags[1].BlockIndex = Tags.C00;
                        StackData.Tags[3].BlockIndex = Tags.C00;
                        StackData.Tags[7].BlockIndex = Tags.C00;
                        StackData.Tags[7].BlockIndexU = Tags.C00;
                        StackData.Tags[8].BlockIndex = Tags.C00;
                        StackData.Tags[9].BlockIndex = Tags.C00;
                    }
                    else if (wb.Blktype.StartsWith("C0D"))
                    {
                        Tags.C0D = AssignBlock(wb);
                        StackData.Tags[6].BlockIndex = Tags.C0D;
                    }
                    //VELNONOR is now C0D made in SRWstylewall.cs
                    else if (wb.Blktype.StartsWith("C-D"))
                    {
                        // This renames the shared WallBlocks object, so its AllBlocksAvailable
                        // entry reads C0D from now on.
                        wb.Blktype = "C0D";
                        Tags.C0D = AssignBlock(wb);
                        StackData.Tags[6].BlockIndex = Tags.C0D;
                    }
                    
                    else if (wb.Blktype.StartsWith("CH0"))
                    {
                        Tags.CH0 = AssignBlock(wb);
                        StackData.Tags[2].BlockIndex = Tags.CH0;
                        StackData.Tags[5].BlockIndex = Tags.CH0;
                        StackData.Tags[4].BlockIndex = Tags.CH0;
                        StackData.Tags[8].BlockIndexU = Tags.CH0;
                        StackData.Tags[9].BlockIndexU = Tags.CH0;
                    }

                    else if (wb.Blktype.StartsWith("CH-"))
                    {
                        // Unlike the CH0 branch, this one updates only Tags.CH0 and leaves
                        // StackData.Tags alone.
                        wb.Blktype = "CH0";
                        Tags.CH0 = AssignBlock(wb);
                    }

                    else if (wb.Blktype.StartsWith("C0H"))
                    {
                        Tags.C0H = AssignBlock(wb);
                    }
                    else if (wb.Blktype.StartsWith("CHH"))
                    {
                        Tags.CHH = AssignBlock(wb);
                    }
                    // use first = FirstFace = F00000
                    else if (StackedSystemRoutines.CheckForExtender(wb.Blktype, 'F'))
                    {
                        // A block whose BlockName ends in "nf" is skipped unless UseNoFinesBlock
                        // accepts it. Any other face block always passes.
                        if (!(wb.BlockName.EndsWith("nf") && !UseNoFinesBlock(wb)))
                        {
                            int fblockIndex = StackedSystemRoutines.GetBlockIndex(wb.Blktype);

                            // The face block with the lowest index from
                            // StackedSystemRoutines.GetBlockIndex wins. faceBlockIndex holds the
                            // BlocksAvailable position of the current winner. Every other
                            // face block is still added to BlocksAvailable.
                            if (GlobalVar.FirstFace == "" || fblockIndex < StackedSystemRoutines.GetBlockIndex(GlobalVar.FirstFace))
                            {
                                faceBlockIndex = AssignBlock(wb);
                                GlobalVar.FirstFace = wb.Blktype;
                            }
                            else
                                AssignBlock(wb);
                        }
                    }
                    else if (wb.Blktype.StartsWith("FH0"))
                    {
                        // The first FH0 fills Tags.FH0 and the StackData entries, and later ones
                        // go to FH01. A third FH0 overwrites FH01, although every FH0 is still
                        // appended.
                        if (Tags.FH0 == -1)
                        {
                            Tags.FH0 = AssignBlock(wb);
                            StackData.Tags[13].BlockIndex = Tags.FH0;
                            StackData.Tags[21].BlockIndex = Tags.FH0;
                        }
                        else
                            Tags.FH01 = AssignBlock(wb);
                    }
                    else if (wb.Blktype.StartsWith("FH-"))
                    {
                        // This always overwrites Tags.FH0, even when an FH0 block was already
                        // assigned.
                        wb.Blktype = "FH0";
                        Tags.FH0 = AssignBlock(wb);
                        StackData.Tags[13].BlockIndex = Tags.FH0;
                        StackData.Tags[21].BlockIndex = Tags.FH0;
                    }

                    else if (wb.Blktype.StartsWith("FLC"))
                    {
                        // FLC and FRC follow the same first-then-second pattern as FH0, but they
                        // set no StackData tags.
                        if (Tags.FLC == -1)
                            Tags.FLC = AssignBlock(wb);
                        else
                            Tags.FLC1 = AssignBlock(wb);

                    }
                    else if (wb.Blktype.StartsWith("FRC"))
                    {
                        if (Tags.FRC == -1)
                            Tags.FRC = AssignBlock(wb);
                        else
                            Tags.FRC1 = AssignBlock(wb);
                    }

                    else if (wb.Blktype.StartsWith("FQ1"))
                    {
                        Tags.FQ1 = AssignBlock(wb);
                    }
                    else if (wb.Blktype.StartsWith("FQ2"))
                    {
                        Tags.FQ2 = AssignBlock(wb);
                    }
                    else if (wb.Blktype.StartsWith("FQ3"))
                    {
                        Tags.FQ3 = AssignBlock(wb);
                    }

                }
            }

            // F00 is set only after the loop because the winning face is not known until every
            // control has been seen. When no face block passes, Tags.F00 stays at -1 and entries
            // 12 and 20 are left untouched.
            if (faceBlockIndex >= 0)
            {
                Tags.F00 = faceBlockIndex;
                StackData.Tags[12].BlockIndex = Tags.F00;
                StackData.Tags[20].BlockIndex = Tags.F00;
            }

         
        }

    }
}
