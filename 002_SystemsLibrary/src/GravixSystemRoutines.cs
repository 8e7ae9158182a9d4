/*
 * Builds a Windows Forms picker for wall block types, checks the selection, and copies the chosen
 * blocks into GVar.BlocksAvailable. PopulateBlockList fills the shared ButtonBox with radio
 * buttons for barrier types and a "Top" option. It also adds leveling and top checkboxes there,
 * and puts X, H and other checkboxes into ButtonPanel. Click handlers then keep visibility, range
 * selection and follower checkboxes in step, and GravixValid and SetGravixBlockAvailable read the
 * final state, so PopulateBlockList must run first. InitLines and AddStem separately build a short
 * run of outline segments from four fixed points.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using AnalysisLibrary;

using Tool = AnalysisLibrary.Util;
using GVar = AnalysisLibrary.GlobalVar;

namespace SystemsLibrary
{
    public static class GravixSystemRoutines
    {
        /// <summary>
        /// Group box hosting the radio buttons, the leveling/top checkboxes and any combo box;
        /// assigned by PopulateBlockList and dereferenced without a null check by most methods
        /// below.
        /// </summary>
        public static GroupBox ButtonBox = null;
        /// <summary>
        /// Panel hosting the X, H and other checkboxes; only these carry the CheckButton_Click
        /// handler.
        /// </summary>
        public static Panel ButtonPanel = null;
        public static List<CheckBoxOrder> CheckBoxOrders = new List<CheckBoxOrder>();

        /// <summary>
        /// Set while a multi-checkbox update runs in CheckButton_Click; any click arriving while it
        /// is set returns at once, and the finally block always clears it.
        /// </summary>
        private static bool CheckUpdating = false;
        /// <summary>
        /// CheckControlOn through CheckTag hold the anchor of a Ctrl-click range selection: whether
        /// one is pending, the anchor's checked state, its column (Left) and its tag.
        /// </summary>
        private static bool CheckControlOn = false;
        private static bool CheckChecked = false;
        private static int CheckLeft = 0;
        private static int CheckTag = 0;

        /// <summary>
        /// Holds, per block category, the index in GVar.BlocksAvailable of the first block added
        /// for it, or -1 when none was chosen.
        /// </summary>
        public static GravixTagRecord Tags;
        private static List<WallBlocks> HalfBlocks = new List<WallBlocks>();

        /// <summary>
        /// Returns the height of the first available block whose Blktype starts with code, or 1
        /// when none matches. For example, code "TB" matches a Blktype "TB12". Each Blktype scanned
        /// before a match must be at least as long as code for Substring to succeed.
        /// </summary>
        public static double GetBlockHeight(string code)
        {
            int len = code.Length;

            foreach (BlockRec brec in GVar.BlocksAvailable)
                if (brec.Blktype.Substring(0, len) == code)
                    return brec.Height_M;

            return 1;
        }

        /// <summary>
        /// Same prefix search as GetBlockHeight, returning the width; the first match wins and 1 is
        /// the fallback.
        /// </summary>
        public static double GetBlockWidth(string code)
        {
            int len = code.Length;

            foreach (BlockRec brec in GVar.BlocksAvailable)
                if (brec.Blktype.Substring(0, len) == code)
                    return brec.Width_M;

            return 1;
        }

        /// <summary>
        /// Classifies by the first two characters only, so "E90" counts through its "E9" prefix;
        /// btype must have at least two characters.
        /// </summary>
        public static bool IsBarrier(string btype)
        {
            string code = btype.Substring(0, 2);

            return (code == "TB" || code == "PP" || code == "E9");
        }

        /// <summary>
        /// Shows the checkboxes whose text (the block's LongName) starts with 'L' unless the "Top"
        /// radio is passed, and those starting with 'T' only when it is. Every combo box is shown
        /// only when the passed radio's text is exactly "E90".
        /// </summary>
        public static void SetTopEnables(RadioButton rb)
        {
            foreach (Control ctrl in ButtonBox.Controls)
            {
                if (ctrl is CheckBox)
                {
                    CheckBox cb = ctrl as CheckBox;

                    if (cb.Text[0] == 'L')
                        cb.Visible = (rb.Text != "Top");
                    
                    if (cb.Text[0] == 'T')
                        cb.Visible = (rb.Text == "Top");
                }
                else if (ctrl is ComboBox)
                {
                    ComboBox cb = ctrl as ComboBox;

                    cb.Visible = (rb.Text == "E90");
                }
            }
        }


        /// <summary>
        /// Picks a radio to drive SetTopEnables. When rbx is given, it is examined once per radio
        /// in the box instead of each radio in turn, so it alone decides. With null, the last
        /// checked barrier or "Top" radio in control order wins. Nothing happens when no checked
        /// radio is found.
        /// </summary>
        public static void SetEnables(RadioButton rbx)
        {
            bool found = false;
            bool foundTop = false;
            RadioButton rb = null;
            RadioButton rbtop = null;

            if (ButtonBox == null)
                return;

            if (ButtonBox.Controls.Count > 0)
            {
                foreach (Control ctrl in ButtonBox.Controls)
                    if (ctrl is RadioButton)
                    {
                        RadioButton radio = rbx != null ? rbx : ctrl as RadioButton;

                        if (IsBarrier(radio.Text))
                        {
                            if (radio.Checked)
                            {
                                found = true;
                                rb = radio;
                            }
                        }

                        if (radio.Text == "Top")
                        {
                            if (radio.Checked)
                            {
                                foundTop = true;
                                rb = radio;
                                rbtop = radio;
                            }
                        }
                    }

                if (!found && !foundTop && (rbtop != null))
                {
                    rbtop.Checked = true;
                    rb = rbtop;
                    found = true;
                }
            }

            if (rb != null)
                SetTopEnables(rb);
        }

        /// <summary>
        /// Checks the "Top" radio when no barrier radio is checked, so a fresh list defaults to top
        /// blocks. Then it refreshes visibility through SetEnables(null). ButtonBox must already be
        /// set.
        /// </summary>
        public static void CheckForTopRadio()
        {
            bool found = false;
            RadioButton rb = null;

            if (ButtonBox.Controls.Count > 0)
            {
                foreach (Control ctrl in ButtonBox.Controls)
                    if (ctrl is RadioButton)
                    {
                        RadioButton radio = ctrl as RadioButton;

                        if (IsBarrier(radio.Text))
                        {
                            if (radio.Checked)
                                found = true;
                        }

                        if (radio.Text == "Top")
                            rb = radio;
                    }

                if (!found && (rb != null))
                    rb.Checked = true;
            }

            SetEnables(null);
        }

        /// <summary>
        /// Uses the first checked radio. "Top" needs at least one checked checkbox whose text
        /// starts with 'T', and a barrier needs one starting with 'L'. Hidden checkboxes count too,
        /// and only checkboxes in ButtonBox are examined. Any other outcome, including no checked
        /// radio, shows a message and returns false.
        /// </summary>
        public static bool GravixValid()
        {
            foreach (Control ctrl in ButtonBox.Controls)
                if (ctrl is RadioButton)
                {
                    RadioButton rb = ctrl as RadioButton;

                    if (rb.Checked)
                    {
                        if (rb.Text == "Top")
                        {
                            foreach (Control ctrl2 in ButtonBox.Controls)
                                if (ctrl2 is CheckBox)
                                {
                                    CheckBox cb = ctrl2 as CheckBox;

                                    if (cb.Text[0] == 'T' && cb.Checked)
                                        return true;
                                }

                            MessageBox.Show("One or more Top Blocks must be Checked", "Error");

                            return false;
                        }
                        else if (IsBarrier(rb.Text))
                        {
                            foreach (Control ctrl2 in ButtonBox.Controls)
                                if (ctrl2 is CheckBox)
                                {
                                    CheckBox cb = ctrl2 as CheckBox;

                                    if (cb.Text[0] == 'L' && cb.Checked)
                                        return true;
                                }

                            MessageBox.Show("One or more Leveling Blocks must be Checked", "Error");

                            return false;
                        }
                    }
                }

            MessageBox.Show("Invalid Gravix Block Selection");

            return false;
        }

        /// <summary>
        /// Click handler attached to every radio made by MakeRadioButton; it updates checkbox and
        /// combo visibility for the clicked radio.
        /// </summary>
        public static void RadioButton_Click(object sender, EventArgs e)
        {
            if (sender is RadioButton)
            {
                SetEnables(sender as RadioButton);
            }
        }

        /// <summary>
        /// Copies a checkbox's state to each registered follower. The tag indexes
        /// GVar.AllBlocksAvailable, and an out-of-range tag does nothing. A KeyType longer than
        /// three characters is compared with the block's BlockKey, and a shorter one with its
        /// Blktype, so one click can drive several followers.
        /// </summary>
        private static void UpdatedFollowers(CheckBox check)
        {
            if (check == null)
                return;

            int tag = (int)check.Tag;

            if (tag >= 0 && tag < GVar.AllBlocksAvailable.Count)
            {
                BlockRec brec = GVar.AllBlocksAvailable[tag];
                string bkey = brec.BlockKey;
                string btype = brec.Blktype;

                foreach (CheckBoxControl cc in StackedSystemRoutines.CheckBoxControls)
                {
                    if (cc.FollowCheckBox != null)
                    {
                        string tkey = cc.KeyType;

                        if (!string.IsNullOrEmpty(tkey))
                        {
                            if (tkey.Length > 3)
                            {
                                if (tkey == bkey)
                                    cc.FollowCheckBox.Checked = check.Checked;
                            }
                            else if (tkey == btype)
                                cc.FollowCheckBox.Checked = check.Checked;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Click handler for panel checkboxes, in three modes. Alt copies the clicked state to
        /// every checkbox in the same column, meaning with the same Left. Ctrl works in two steps:
        /// the first Ctrl-click marks an anchor, and the second applies a range. A plain click
        /// clears highlights. Followers are refreshed for the clicked box in every mode.
        /// </summary>
        public static void CheckButton_Click(object sender, EventArgs e)
        {
            if (CheckUpdating)
                return;

            try
            {
                if (sender is CheckBox)
                {
                    CheckBox cb = sender as CheckBox;
                    int tag = (int)cb.Tag;

                    if (Control.ModifierKeys.HasFlag(Keys.Alt))
                    {
                        CheckUpdating = true;

                        // Followers are refreshed for every panel checkbox, not only those in the
                        // column, because any of them may have changed.
                        foreach (Control ctrl in ButtonPanel.Controls)
                            if (ctrl is CheckBox)
                            {
                                CheckBox cb2 = ctrl as CheckBox;

                                if (cb2.Left == cb.Left)
                                    cb2.Checked = cb.Checked;

                                UpdatedFollowers(cb2);
                            }
                    }
                    else if (Control.ModifierKeys.HasFlag(Keys.Control))
                    {
                        // Second Ctrl-click: if both clicks share the anchor's column, boxes in
                        // that column with tags between the two clicks, inclusive, take the
                        // anchor's state. For example, an anchor at tag 5 that was checked,
                        // followed by a click on tag 9, checks tags 5 to 9. Equal tags or a
                        // different column change nothing but still clear the highlight and the
                        // anchor.
                        if (CheckControlOn)
                        {
                            CheckUpdating = true;

                            foreach (Control ctrl in ButtonPanel.Controls)
                                if (ctrl is CheckBox)
                                {
                                    CheckBox cb2 = ctrl as CheckBox;

                                    if (cb.Left == CheckLeft && cb2.Left == CheckLeft)
                                    {
                                        int tag2 = (int)cb2.Tag;

                                        if (tag > CheckTag && (tag2 >= CheckTag) && (tag2 <= tag))
                                            cb2.Checked = CheckChecked;

                                        if (tag < CheckTag && (tag2 <= CheckTag) && (tag2 >= tag))
                                            cb2.Checked = CheckChecked;
                                    }

                                    cb2.BackColor = System.Drawing.Color.Transparent;
                                    UpdatedFollowers(cb2);
                                }

                            CheckControlOn = false;
                        }
                        else
                        {
                            // First Ctrl-click: highlights the box and records its state, column
                            // and tag as the anchor for the next Ctrl-click.
                            cb.BackColor = Color.LightGray;
                            CheckChecked = cb.Checked;
                            CheckLeft = cb.Left;
                            CheckTag = (int)cb.Tag;
                            CheckControlOn = true;
                        }
                    }
                    else
                    {
                        // A plain click clears any highlight; the pending anchor flag is left as
                        // it is.
                        foreach (Control ctrl in ButtonPanel.Controls)
                            if (ctrl is CheckBox)
                                (ctrl as CheckBox).BackColor = System.Drawing.Color.Transparent;
                    }

                    UpdatedFollowers(cb);
                }
            }
            finally
            {
                CheckUpdating = false;
            }
        }


        /// <summary>
        /// TopExposed is read as a comma list, optionally followed by '|' and the chosen entry. For
        /// example, "6,12|12" gives the items "prefix: 6" and "prefix: 12" and selects the second.
        /// Without exactly one '|', the first item is selected. A chosen entry missing from the
        /// list leaves nothing selected.
        /// </summary>
        public static void MakeComboBox(WallBlocks block, string prefix, int locationy, int offset)
        {
            ComboBox cb = new ComboBox();
            string[] options = block.TopExposed.Split('|');
            string selected = (options.Length == 2) ? options[1] : "";

            options = options[0].Split(',');

            foreach (string str in options)
            {
                int id = cb.Items.Add(prefix + ": " + str);

                if (str == selected)
                    cb.SelectedIndex = id;
            }

            if (selected == "" && options.Length > 0)
                cb.SelectedIndex = 0;

            cb.Location = new Point(offset, locationy);
            cb.Width = 130;

            ButtonBox.Controls.Add(cb);
        }   

        /// <summary>
        /// Adds one radio row to ButtonBox. Its text is the block's LongName, or name for the
        /// block-less "Top" entry. The row height is 1.3 times the measured text height, and the
        /// first row starts one row down. For example, a height of 13 gives 17, so row 2 sits at y
        /// 51. The tag is the block's position in the list, or the caller's -1 for "Top".
        /// </summary>
        private static void MakeRadioButton(WallBlocks block, string name, int index, int tag)
        {
            string checkname = (block == null) ? name : block.LongName;
            RadioButton rb = new RadioButton();
            SizeF sf;
            int height;

            using (Graphics gfx = ButtonBox.CreateGraphics())
            {
                sf = gfx.MeasureString(checkname, rb.Font, 495);
                rb.Text = checkname;
                rb.Height = (int)Math.Ceiling(sf.Height);
            }

            rb.Text = checkname;
            rb.AutoSize = true;
            height = Convert.ToInt32(1.3 * rb.Height);
            rb.Location = new Point(height / 2, height + index * height);
            rb.Name = checkname;
            rb.Size = new Size(66, 17);
            rb.TabIndex = index;
            rb.UseVisualStyleBackColor = true;
            rb.Checked = false;
            rb.Tag = tag;
            rb.Click += new EventHandler(RadioButton_Click);

            ButtonBox.Controls.Add(rb);

            // An "E90" block gets its exposure combo box on the same row, 70 pixels in.
            if (block?.Blktype == "E90") MakeComboBox(block, "Top Exposed", rb.Location.Y, 70);
        }

        /// <summary>
        /// Uses the same row sizing as MakeRadioButton. Panel boxes start at row 0 with no leading
        /// gap, while group-box boxes keep it. A non-empty follow registers this checkbox as the
        /// follower for that key, which UpdatedFollowers later drives. Only panel boxes get the
        /// click handler.
        /// </summary>
        private static void MakeCheckBox(WallBlocks block, string name, int index, int offset, int tag, bool usepanel, string follow)
        {
            string checkname = (block == null) ? name : block.LongName;
            CheckBox cb = new CheckBox();
            SizeF sf;
            int height;

            using (Graphics gfx = ButtonBox.CreateGraphics())
            {
                sf = gfx.MeasureString(checkname, cb.Font, 495);
                cb.Text = checkname;
                cb.Height = (int)Math.Ceiling(sf.Height);
            }

            cb.Text = checkname;
            cb.AutoSize = true;
            height = Convert.ToInt32(1.3 * cb.Height);

            if (usepanel)
                cb.Location = new Point(offset + height / 2, index * height);
            else
                cb.Location = new Point(offset + height / 2, height + index * height);

            cb.Name = checkname;
            cb.Size = new Size(66, 17);
            cb.TabIndex = index;
            cb.UseVisualStyleBackColor = true;
            cb.Checked = false;
            cb.Tag = tag;

            if (!string.IsNullOrEmpty(follow))
            {
                CheckBoxControl cc = new CheckBoxControl(follow, name, false, null, cb);

                StackedSystemRoutines.CheckBoxControls.Add(cc);
            }

            if (usepanel)
            {
                cb.Click += new EventHandler(CheckButton_Click);

                ButtonPanel.Controls.Add(cb);

                return;
            }

            ButtonBox.Controls.Add(cb);
        }

        /// <summary>
        /// Rebuilds both containers from allblocks and stops at the first block with an empty
        /// BlockName. Each checkbox's tag is its position in allblocks, but later lookups index
        /// GVar.AllBlocksAvailable, so the two lists must share ordering.
        /// </summary>
        public static void PopulateBlockList(GroupBox grpbox, Panel panel, List<WallBlocks> allblocks)
        {
            ButtonBox = grpbox;
            ButtonBox.Controls.Clear();

            ButtonPanel = panel;
            ButtonPanel.Controls.Clear();

            int index = 0;
            int index2 = 2;
            int index3 = 2;
            int indexx = 0;
            int indexh = 0;
            int indexf = 0;
            int offset = 0;
            int offset3 = 100;
            int offsetx = 50;
            int offseth = 110;
            int firsttop = -1;

            CheckBoxOrders.Clear();

            // First pass: barrier blocks become radio rows 0, 1, and so on, and the first block
            // whose type starts with 'T' is noted so a "Top" radio is added only when top blocks
            // exist.
            for (int ctr = 0; ctr < allblocks.Count; ctr++)
            {
                WallBlocks bk = allblocks[ctr];

                if (string.IsNullOrEmpty(bk.BlockName))
                    break;

                if (IsBarrier(bk.Blktype))
                {
                    MakeRadioButton(bk, "", index, ctr);
                    index++;
                }

                if (bk.Blktype[0] == 'T' && firsttop < 0)
                    firsttop = ctr;
            }

            if (firsttop >= 0)
                MakeRadioButton(null, "Top", index, -1);

            // The row counter advances past the "Top" slot even when no "Top" radio was made.
            index++;

            for (int ctr = 0; ctr < allblocks.Count; ctr++)
            {
                WallBlocks bk = allblocks[ctr];

                if (string.IsNullOrEmpty(bk.BlockName))
                    break;

                // Second pass places non-barrier blocks. Leveling and top checkboxes share x 100
                // and both start at row 2, which works because SetTopEnables shows only one of the
                // two sets at a time. X, H and all other types go to the panel at x 50, 110 and 0,
                // each with its own row counter from 0.
                if (!IsBarrier(bk.Blktype))
                {
                    if (bk.Blktype[0] == 'L')
                    {
                        MakeCheckBox(bk, "", index2++, offset3, ctr, false, "");
                    }
                    else if (bk.Blktype[0] == 'T')
                    {
                        MakeCheckBox(bk, "", index3++, offset3, ctr, false, "");
                    }
                    else if (bk.Blktype[0] == 'X')
                    {
                        MakeCheckBox(bk, "", indexx++, offsetx, ctr, true, bk.BlkTypeFollow);
                    }
                    else if (bk.Blktype[0] == 'H')
                    {
                        MakeCheckBox(bk, "", indexh++, offseth, ctr, true, "");
                    }
                    else
                    {
                        MakeCheckBox(bk, "", indexf++, offset, ctr, true, "");
                    }

                    index++;
                }
            }

            if (index > 0)
                ButtonBox.Width = 200;

            // All radios start unchecked, so this checks "Top" when it exists and sets visibility
            // to match.
            CheckForTopRadio();
        }

        /// <summary>
        /// Appends the block and, only for the first block of its category (tag still -1), records
        /// its index. For example, if three blocks are already present, the first leveling block
        /// sets L00 to 3, and later leveling blocks leave L00 unchanged.
        /// </summary>
        private static void AssignBlock(WallBlocks wb, ref int tag)
        {
            GVar.BlocksAvailable.Add(wb);

            if (tag < 0)
                tag = GVar.BlocksAvailable.Count - 1;
        }

        /// <summary>
        /// Appends every enabled, checked block to GVar.BlocksAvailable, first from the group box,
        /// then from the panel, and fills Tags with each category's first index. Entries already in
        /// the list stay, so indices count from the current end. Tags out of range, including -1
        /// for "Top", are skipped.
        /// </summary>
        public static void SetGravixBlockAvailable(GroupBox group, Panel panel)
        {
            Tags.C00 = -1;
            Tags.L00 = -1;
            Tags.T00 = -1;
            Tags.P00 = -1;
            Tags.F00 = -1;
            Tags.X00 = -1;
            Tags.H00 = -1;

            int blockIndex = -1;
            HalfBlocks.Clear();

            bool barrierFound = false;
            bool isE90 = false;
            string exposedText = "";
            int count = GVar.AllBlocksAvailable.Count;

            for (int ctr = 0; ctr < group.Controls.Count; ctr++)
            {
                blockIndex = -1;

                if (group.Controls[ctr] is ComboBox)
                {
                    // An item reads "Top Exposed: value", so the trimmed text after ':' is the
                    // chosen exposure. It is kept until the loop ends, so the combo's position
                    // relative to its radio does not matter.
                    string[] parts = (group.Controls[ctr] as ComboBox).SelectedItem.ToString().Split(':');

                    if (parts.Length == 2)
                        exposedText = parts[1].Trim();
                }

                if (group.Controls[ctr] is RadioButton)
                {
                    RadioButton rb = group.Controls[ctr] as RadioButton;

                    if (rb.Enabled && rb.Checked && (rb.Tag != null))
                    {
                        blockIndex = (int)rb.Tag;
                    }
                }

                if (group.Controls[ctr] is CheckBox)
                {
                    CheckBox cb = group.Controls[ctr] as CheckBox;

                    if (cb.Enabled && cb.Checked && (cb.Tag != null))
                    {
                        blockIndex = (int)cb.Tag;
                    }
                }

                if (blockIndex >= 0 && blockIndex < count)
                {
                    WallBlocks brec = GVar.AllBlocksAvailable[blockIndex];

                    // Radios in one group box exclude each other, so at most one barrier is
                    // checked and C00 gets its index.
                    if (IsBarrier(brec.Blktype))
                    {
                        AssignBlock(brec, ref Tags.C00);
                        barrierFound = true;

                        if (brec.Blktype == "E90")
                            isE90 = true;
                    }
                    else
                    {
                        switch (brec.Blktype[0])
                        {
                            case 'L': AssignBlock(brec, ref Tags.L00); break;
                            case 'T': AssignBlock(brec, ref Tags.T00); break;

                            default: break;
                        }
                    }
                }
            }

            // Sets the barrier's TopExpose from a number passed through Tool.in_ft and then
            // Tool.ft_mt. For "E90" the number comes from the combo, and the choice is written
            // back after '|' so that MakeComboBox preselects it next time: "6,12|6" with "12"
            // chosen becomes "6,12|12". For other barriers, TopExposed itself is parsed, and an
            // empty value gives 0.
            if (barrierFound)
            {
                WallBlocks bk = GVar.BlocksAvailable[Tags.C00];

                if (isE90)
                {
                    bk.TopExpose = Tool.ft_mt(Tool.in_ft(Convert.ToDouble(exposedText)));
                    string[] exposedParts = bk.TopExposed.Split('|');
                    bk.TopExposed = exposedParts[0] + "|" + exposedText;
                }
                else
                {
                    if (!string.IsNullOrEmpty(bk.TopExposed))
                        bk.TopExpose = Tool.ft_mt(Tool.in_ft(Convert.ToDouble(bk.TopExposed)));
                    else bk.TopExpose = 0;
                }
            }

            // Panel pass: only F, X and H types are recorded; other letters are ignored here.
            for (int ctr = 0; ctr < panel.Controls.Count; ctr++)
            {
                blockIndex = -1;

                if (panel.Controls[ctr] is CheckBox)
                {
                    CheckBox cb = panel.Controls[ctr] as CheckBox;

                    if (cb.Enabled && cb.Checked && (cb.Tag != null))
                    {
                        blockIndex = (int)cb.Tag;
                    }
                }

                if (blockIndex >= 0 && blockIndex < count)
                {
                    WallBlocks brec = GVar.AllBlocksAvailable[blockIndex];

                    switch (brec.Blktype[0])
                    {
                        case 'F': AssignBlock(brec, ref Tags.F00); break;
                        case 'X': AssignBlock(brec, ref Tags.X00); break;
                        case 'H': AssignBlock(brec, ref Tags.H00); break;

                        default: break;
                    }
                }
            }
        }

        /// <summary>
        /// The four stem outline points that AddStem uses; they remain 0 until InitLines runs.
        /// </summary>
        static double ptx1, pty1;
        static double ptx2, pty2;
        static double ptx3, pty3;
        static double ptx4, pty4;

        /// <summary>
        /// Chooses one of two fixed point sets, depending on Tool.EngUnits, and passes each
        /// coordinate through Tool.ConvertUnits_ft_in. It must run before AddStem and again after
        /// the unit setting changes.
        /// </summary>
        public static void InitLines()
        {
            if (Tool.EngUnits)
            {
                ptx1 = Tool.ConvertUnits_ft_in(2.958333333333333);
                pty1 = Tool.ConvertUnits_ft_in(0.0);

                ptx2 = Tool.ConvertUnits_ft_in(3.7916666666666665);
                pty2 = Tool.ConvertUnits_ft_in(1.5);

                ptx3 = Tool.ConvertUnits_ft_in(5.041666666666666);
                pty3 = Tool.ConvertUnits_ft_in(0.0);

                ptx4 = Tool.ConvertUnits_ft_in(4.208333333333333);
                pty4 = Tool.ConvertUnits_ft_in(1.5);
            }
            else
            {
                ptx1 = Tool.ConvertUnits_ft_in(0.901930894308943);
                pty1 = Tool.ConvertUnits_ft_in(0.0);

                ptx2 = Tool.ConvertUnits_ft_in(1.1559959349593496);
                pty2 = Tool.ConvertUnits_ft_in(0.4573170731707317);

                ptx3 = Tool.ConvertUnits_ft_in(1.5370934959349594);
                pty3 = Tool.ConvertUnits_ft_in(0.0);

                ptx4 = Tool.ConvertUnits_ft_in(1.2830284552845528);
                pty4 = Tool.ConvertUnits_ft_in(0.4573170731707317);
            }
        }

        /// <summary>
        /// Refills lines with the stem outline, and a null list is left alone. When the two heights
        /// differ, the upright tops follow the straight line from height1 at x 0 to height2 at x
        /// width. For example, h1 1, h2 3 and width 10 give a slope of 0.2, so a point at x 2 gets
        /// a top of 1.4. With equal heights, each upright simply reaches that height.
        /// </summary>
        public static void AddStem(ref List<LineD> lines, double width, double height1, double height2, bool upperstem)
        {
            if (lines != null)
            {
                lines.Clear();

                double height = height2 - height1;
                double delheight1 = height1;
                double delheight2 = height2;

                if (delheight1 != delheight2)
                {
                    double slope = height / width;

                    delheight1 = height1 + slope * ptx2;
                    delheight2 = height1 + slope * ptx4;
                }

                lines.Add(new LineD(ptx1, pty1, ptx2, pty2, true));

                // With upperstem, each upright is drawn only when its top is above zero; without
                // it, the two inner points are joined by a single segment.
                if (upperstem && delheight1 > 0)
                    lines.Add(new LineD(ptx2, pty2, ptx2, delheight1, true));

                if (!upperstem)
                    lines.Add(new LineD(ptx2, pty2, ptx4, pty4, true));

                lines.Add(new LineD(ptx3, pty3, ptx4, pty4));

                if (upperstem && delheight2 > 0)
                    lines.Add(new LineD(ptx4, pty4, ptx4, delheight2, true));
            }
        }
    }
}
