/*
 * Sets up the wall-panel choices and turns a wall section into a stack of panels.
 * PopulateBlockList fills two group boxes with radio buttons from a block list and saves those
 * boxes in static fields that SetTopRadios then uses. SetOptimaBlockAvailable adds the blocks
 * behind the checked buttons to GlobalVar.BlocksAvailable, and the lookups, CreateLayoutBlocks and
 * CreateStackCode read that list. CreateStackCode places a bottom panel, then standard panels, and
 * ends with a cut-to-fit top block; it writes the result into an OptimaStackCodeRecord as a stack
 * code and a design height. The connector helpers place circles below the sloped top edge of that
 * top block.
 */
namespace SystemsLibrary
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using AnalysisLibrary;

    /// <summary>
    /// Holds the static UI and geometry helpers. The button boxes and the line-test fields are
    /// shared state, so PopulateBlockList must run before SetTopRadios, and SetupTestConnector must
    /// run before TestConnector.
    /// </summary>
    public static class OptimaSystemRoutines
    {
        /// <summary>
        /// Box of cap and "Top" radio buttons. It is set only by PopulateBlockList.
        /// </summary>
        public static GroupBox ButtonBox1;
        /// <summary>
        /// Box of the three panel-width radio buttons, in the order 5'4", 8'0", 10'8". It is set
        /// only by PopulateBlockList.
        /// </summary>
        public static GroupBox ButtonBox2;

        /// <summary>
        /// Returns Height_M of the first available block whose first two Blktype characters match
        /// code, or 1.0 if none matches. Every Blktype it reaches needs at least two characters, or
        /// Substring throws.
        /// </summary>
        public static double GetPanelHeight(string code)
        {
            foreach (var rec in GlobalVar.BlocksAvailable)
            {
                if (rec.Blktype.Substring(0, 2) == code)
                {
                    return (rec.Height_M);
                }
            }
            return (1.0);
        }

        /// <summary>
        /// Returns Width_M by the same first-match, two-character search as GetPanelHeight. It also
        /// falls back to 1.0.
        /// </summary>
        public static double GetPanelWidth(string code)
        {
            foreach (var rec in GlobalVar.BlocksAvailable)
            {
                if (rec.Blktype.Substring(0, 2) == code)
                {
                    return (rec.Width_M);
                }
            }
            return (1.0);
        }

        /// <summary>
        /// Picks the default choices: "Top" unless a TB or PP cap is already checked, and the 8'0"
        /// width. Radio buttons that share a GroupBox clear each other, so checking one replaces
        /// the earlier choice.
        /// </summary>
        public static void SetTopRadios()
        {
            var capChecked = false;
            RadioButton topRadio = null;

            if (ButtonBox1.Controls.Count > 0)
            {
                // wall cap control
                foreach (Control ctrl in ButtonBox1.Controls)
                {
                    if (ctrl is RadioButton)
                    {
                        var radio = ctrl as RadioButton;
                        // Each radio text here needs at least two characters. "Top" and block long
                        // names are read this way.
                        if (radio.Text.Substring(0, 2) == "TB" ||
                            radio.Text.Substring(0, 2) == "PP")
                        {
                            if (radio.Checked)
                            {
                                capChecked = true;
                            }
                        }
                        if (radio.Text == "Top")
                        {
                            topRadio = radio;
                        }
                    }
                }
                if (!capChecked && (topRadio != null))
                {
                    topRadio.Checked = true;
                }
            }
            // With the three width buttons in place, position 2 picks the 8'0" button.
            if (ButtonBox2.Controls.Count > 2)
            {
                SetWidthRadios(2);
            }
        }

        /// <summary>
        /// The position is 1-based: position 2 reads Controls[1].
        /// </summary>
        private static void SetWidthRadios(int position)
        {
            (ButtonBox2.Controls[position - 1] as RadioButton).Checked = true;
        }

        public static void BlockButton_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds one radio button to grpbox. Its Tag carries the tags that SetOptimaBlockAvailable
        /// later reads. The label is block.LongName, or name when block is null.
        /// </summary>
        private static void MakeRadioButton(GroupBox grpbox,
            WallBlocks block, string name, int index, OptimaTags tags)
        {
            var text = (block == null) ? name : block.LongName;
            var rb = new RadioButton();
            {
                // The graphics object is created only to measure the text, and it is disposed in
                // the finally block even if measuring fails.
                var graphics = grpbox.CreateGraphics();
                try
                {
                    var sz = graphics.MeasureString(text, rb.Font, 495);
                    rb.Text = text;
                    rb.Height = (int)Math.Ceiling(sz.Height);
                }
                finally
                {
                    if (graphics != null) graphics.Dispose();
                }
            }

            rb.Text = text;
            rb.Tag = tags;
            rb.AutoSize = true;
            // Row pitch is 1.3 times the measured height. For a height of 17, iHeight = 22, so
            // index 2 sits at y = 22 + 2*22 = 66 and x = 11. Row 0 starts one pitch down, below
            // the group box caption.
            var iHeight = Convert.ToInt32(1.3 * rb.Height);
            rb.Location = new Point(iHeight / 2, iHeight + (index * iHeight));
            rb.Name = text;
            rb.Size = new Size(66, 17);
            rb.TabIndex = index;
            rb.UseVisualStyleBackColor = true;
            rb.Checked = false;
            grpbox.Controls.Add(rb);
        }

        /// <summary>
        /// Rebuilds both boxes from blocks and then applies the defaults. The first pass adds one
        /// button per cap block, plus a single "Top" button. It also records top-block indices for
        /// each width. The second pass records the facing-panel indices. The tags store positions
        /// in blocks, so SetOptimaBlockAvailable expects GlobalVar.AllBlocksAvailable to have the
        /// same order.
        /// </summary>
        public static void PopulateBlockList(GroupBox grpbox1, GroupBox grpbox2,
            List<WallBlocks> blocks)
        {
            // Saved for SetTopRadios and SetWidthRadios, which read these fields instead of taking
            // parameters.
            ButtonBox1 = grpbox1;
            ButtonBox2 = grpbox2;
            ButtonBox1.Controls.Clear();
            ButtonBox2.Controls.Clear();
            ButtonBox2.Visible = true;

            // find top rows for each width
            var row1 = 0;
            var row2 = 0;
            var topset = false;

            // One tag set per width. The third Blktype character picks the set: "1" for 5'4", "2"
            // for 8'0", "3" for 10'8". A later block with the same code overwrites an earlier
            // index.
            var blk5 = new OptimaTags();
            var blk8 = new OptimaTags();
            var blk10 = new OptimaTags();
            for (var idx = 0; idx < blocks.Count; idx++)
            {
                var blk = blocks[idx];
                // An entry with an empty BlockName ends the list. Entries after it are ignored.
                if (string.IsNullOrEmpty(blk.BlockName))
                {
                    break;
                }

                // get wall cap blocks
                if (blk.Blktype.Substring(0, 1) == "C")
                {
                    MakeRadioButton(ButtonBox1, blk, "", row1,
                        new OptimaTags(idx, -1, -1, -1, -1, -1));

                    row1++;
                }
                // get top blocks
                if (blk.Blktype.Substring(0, 1) == "T")
                {
                    if (!topset)
                    {
                        // The "Top" button has a null tag, so checking it adds no block from box
                        // 1. The top block itself comes from the width button's Top index.
                        MakeRadioButton(ButtonBox1, null, "Top", row1, null);
                        row1++;
                        topset = true;
                    }
                    if (blk.Blktype.Substring(2, 1) == "1") blk5.Top = idx;
                    if (blk.Blktype.Substring(2, 1) == "2") blk8.Top = idx;
                    if (blk.Blktype.Substring(2, 1) == "3") blk10.Top = idx;
                }
            }

            // Second pass over the same list. The second Blktype character of each "F" block picks
            // the slot: S for Std, 5 for Q5, 3 for Q3, H for Half.
            for (var idx = 0; idx < blocks.Count; idx++)
            {
                var blk = blocks[idx];
                if (string.IsNullOrEmpty(blk.BlockName)) break;
                // Snap Lock
                if (blk.Blktype.Substring(0, 1) == "F")
                {
                    if (blk.Blktype.Substring(1, 1) == "S")
                    {
                        if (blk.Blktype.Substring(2, 1) == "1") blk5.Std = idx;
                        if (blk.Blktype.Substring(2, 1) == "2") blk8.Std = idx;
                        if (blk.Blktype.Substring(2, 1) == "3") blk10.Std = idx;
                    }
                    if (blk.Blktype.Substring(1, 1) == "5")
                    {
                        if (blk.Blktype.Substring(2, 1) == "1") blk5.Q5 = idx;
                        if (blk.Blktype.Substring(2, 1) == "2") blk8.Q5 = idx;
                        if (blk.Blktype.Substring(2, 1) == "3") blk10.Q5 = idx;
                    }
                    if (blk.Blktype.Substring(1, 1) == "3")
                    {
                        if (blk.Blktype.Substring(2, 1) == "1") blk5.Q3 = idx;
                        if (blk.Blktype.Substring(2, 1) == "2") blk8.Q3 = idx;
                        if (blk.Blktype.Substring(2, 1) == "3") blk10.Q3 = idx;
                    }
                    if (blk.Blktype.Substring(1, 1) == "H")
                    {
                        if (blk.Blktype.Substring(2, 1) == "1") blk5.Half = idx;
                        if (blk.Blktype.Substring(2, 1) == "2") blk8.Half = idx;
                        if (blk.Blktype.Substring(2, 1) == "3") blk10.Half = idx;
                    }
                }
            }
            // The width buttons are always created, even when no matching block was found. In that
            // case they carry the new OptimaTags values as they stand.
            MakeRadioButton(ButtonBox2, null, "5'4\" W (Std, 5/4, 3/4, Half)", row2++, blk5);
            MakeRadioButton(ButtonBox2, null, "8'0\" W (Std, 5/4, 3/4, Half)", row2++, blk8);
            MakeRadioButton(ButtonBox2, null, "10'8\" W (Std, 5/4, 3/4, Half)", row2++, blk10);

            // Box height leaves room for one extra row. Three buttons 17 high give (3 + 1) * 19 =
            // 76.
            if (row1 > 0)
            {
                var buttonHeight = ButtonBox1.Controls[0].Height + 2;
                ButtonBox1.Height = (row1 + 1) * buttonHeight;
                ButtonBox1.Width = 180;
            }

            if (row2 > 0)
            {
                var buttonHeight = ButtonBox2.Controls[0].Height + 2;
                ButtonBox2.Height = Convert.ToInt32(row2 + 1) * buttonHeight;
                ButtonBox2.Width = 180;
            }

            SetTopRadios();
        }

        /// <summary>
        /// Adds the chosen cap from group1, then Top, Std, Q5, Q3 and Half from the checked width
        /// in group2, to GlobalVar.BlocksAvailable. Nothing is removed first. When a cap is chosen
        /// it comes first in the list, which CreateLayoutBlocks reads as BlocksAvailable[0].
        /// Negative indices are skipped.
        /// </summary>
        public static void SetOptimaBlockAvailable(GroupBox group1, GroupBox group2)
        {
            for (var i = 0; i < group1.Controls.Count; i++)
            {
                if (group1.Controls[i] is RadioButton)
                {
                    var radbutton = group1.Controls[i] as RadioButton;
                    if (radbutton.Checked)
                    {
                        // Non-radio controls are skipped above. A radio whose Tag is not an
                        // OptimaTags would fail on this cast.
                        var tags = (OptimaTags)radbutton.Tag;
                        if (tags != null)
                        {
                            if (tags.Cap >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Cap]);
                            }
                        }
                    }
                }
            }
            for (var i = 0; i < group2.Controls.Count; i++)
            {
                if (group2.Controls[i] is RadioButton)
                {
                    var radbutton = group2.Controls[i] as RadioButton;
                    if (radbutton.Checked)
                    {
                        var tags = (OptimaTags)radbutton.Tag;
                        if (tags != null)
                        {
                            if (tags.Top >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Top]);
                            }
                            if (tags.Std >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Std]);
                            }
                            if (tags.Q5 >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Q5]);
                            }
                            if (tags.Q3 >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Q3]);
                            }
                            if (tags.Half >= 0)
                            {
                                GlobalVar.BlocksAvailable.Add(GlobalVar.AllBlocksAvailable[tags.Half]);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up an available block by code. "C" and "T" codes match on the first character
        /// only, and other codes on the first two. It returns the first match, or null.
        /// </summary>
        public static BlockRec FindPanelName(string code)
        {
            var prefixLength = 2;
            if (code.Substring(0, 1) == "C") prefixLength = 1;
            if (code.Substring(0, 1) == "T") prefixLength = 1;
            foreach (var blk in GlobalVar.BlocksAvailable)
            {
                if (code.Substring(0, prefixLength) == blk.Blktype.Substring(0, prefixLength))
                {
                    return (blk);
                }
            }
            return (null);
        }

        /// <summary>
        /// The line state filled by SetupTestConnector and read by TestConnector.
        /// </summary>
        private static double X1;
        private static double Y1;
        private static double deltax;
        private static double deltay;
        private static double slope;
        private static double lineb;
        private static double denom;
        private static double limit;

        /// <summary>
        /// Stores the line from (x1, y1) to (x2, y2) as a slope and intercept plus its length. A
        /// zero x2 - x1 makes the slope infinite. The clearance limit is 0.5 passed through
        /// Util.ConvertUnits_ft_in.
        /// </summary>
        public static void SetupTestConnector(double x1, double y1, double x2, double y2)
        {
            X1 = x1;
            Y1 = y1;
            deltax = x2 - x1;
            deltay = y2 - y1;
            slope = deltay / deltax;
            lineb = y1 - slope * x1;
            denom = Math.Sqrt(deltax * deltax + deltay * deltay);
            limit = Util.ConvertUnits_ft_in(0.5);
        }

        /// <summary>
        /// Accepts a point only if it lies within the line's x extent, on or below the line, and
        /// farther than limit from it. For example, with the line from (0, 4) to (8, 4) and a limit
        /// of 0.5, the point (1.3333, 3.2) is 0.8 below and is accepted, while (1.3333, 3.7) is 0.3
        /// below and is rejected.
        /// </summary>
        public static bool TestConnector(double x, double y)
        {
            // Compares x with deltax, which is a bound on x only because AddConnectors sets the
            // line up with x1 = 0.
            if (x > deltax) return (false);
            var lineY = slope * x + lineb;
            var belowLine = lineY - y;
            if (belowLine < 0) return (false);
            // Perpendicular distance to the line: a cross product divided by the line length. It
            // also works for sloped lines, where the vertical gap would overstate the clearance.
            var distanceToLine = Math.Abs(deltax * (Y1 - y) - deltay * (X1 - x)) / denom;
            return (distanceToLine > limit);
        }

        /// <summary>
        /// Adds a circle at (x, y) if it passes the test. If not, it tries once more 0.66667 lower
        /// and keeps the lowered position if that passes. Otherwise nothing is added.
        /// </summary>
        public static void AddConnector(ref List<CircleD> circles, double x, double y,
            double radius)
        {
            var valid = TestConnector(x, y);
            if (!valid)
            {
                // slight slop added to test
                y = y - Util.ConvertUnits_ft_in(0.66667);
                valid = TestConnector(x, y);
            }
            if (valid)
            {
                circles.Add(new CircleD(x, y, radius));
            }
        }

        /// <summary>
        /// Lays out connector rows for a top block whose top edge runs from (0, hleft) to (width,
        /// hright). It needs SetupTestConnector state, so it calls that first. Each row has one
        /// connector at 1.3333, another at 6.6667 when width is over 7'11", and a third at 9.3333
        /// when width is over 10'7".
        /// </summary>
        public static void AddConnectors(ref List<CircleD> circles,
            double width, double hleft, double hright)
        {
            SetupTestConnector(0, hleft, width, hright);
            // half is exactly std / 2. connectorofs = std + half is the distance from the top at
            // which rows switch from std to half spacing.
            var std = Util.ConvertUnits_ft_in(2.6979166666666665);
            var half = Util.ConvertUnits_ft_in(1.3489583333333333);
            var connectorofs = std + half;
            var yOfs = half;
            var wTest1 = Util.ConvertUnits_ft_in(7.0 + 11.0 / 12.0);
            var wTest2 = Util.ConvertUnits_ft_in(10.0 + 7.0 / 12.0);
            var first = true;
            var radius = Util.ConvertUnits_ft_in(0.1);
            // Rows continue while yOfs is below at least one side's height. The first row is at
            // half.
            while ((yOfs > 0) && ((yOfs < hleft) || (yOfs < hright)))
            {
                AddConnector(ref circles,
                    Util.ConvertUnits_ft_in(1.3333), yOfs,
                    radius);

                if (width > wTest1)
                {
                    AddConnector(ref circles,
                        Util.ConvertUnits_ft_in(6.6667),
                        yOfs, radius);

                    if (width > wTest2)
                    {
                        AddConnector(ref circles,
                        Util.ConvertUnits_ft_in(9.3333),
                        yOfs, radius);
                    }
                }

                // Example with hleft = hright = 8 (std = 2.698, half = 1.349, connectorofs =
                // 4.047): rows fall at 1.349 and 4.047. 4.047 passes 8 - 4.047, so spacing becomes
                // half: 5.396, 6.745, and 8.094 stops the loop.
                if (first && ((yOfs > (hleft - connectorofs)) ||
                    (yOfs > (hright - connectorofs))))
                {
                    first = false;
                }
                yOfs = yOfs + (first ? std : half);
            }
        }

        /// <summary>
        /// Places fixed connector circles on a single height h at x = 1.3333 and 4.0. It adds
        /// 6.6667 for w over 7.9 and 10.0 for w over 10.0. No clearance test is made.
        /// </summary>
        public static void AddConnectors(ref List<CircleD> circles, double h, double w)
        {
            var radius = Util.ConvertUnits_ft_in(0.1);
            // yref = base
            circles.Add(new CircleD(
                Util.ConvertUnits_ft_in(1.3333), h,
                radius));
            circles.Add(new CircleD(
                Util.ConvertUnits_ft_in(4.0),
                h, radius));
            if (w > Util.ConvertUnits_ft_in(7.9))
            {
                circles.Add(new CircleD(
                    Util.ConvertUnits_ft_in(6.6667), h,
                    radius));
                if (w > Util.ConvertUnits_ft_in(10.0))
                {
                    circles.Add(new CircleD(
                        Util.ConvertUnits_ft_in(10.0), h, radius));
                }
            }
        }
    }

    /// <summary>
    /// A block system whose facing is stacked panels. CreateLayoutBlocks sets up a record, and
    /// CreateStackCode turns it into the stack code and the design height.
    /// </summary>
    public class OptimaSystem: BlockSystem
    {
        /// <summary>
        /// Each table is indexed by quarterSteps, the net number of steps (mod 4) the bottom moved
        /// in CreateStackCode. It gives the bottom panel type to use after that shift. For example,
        /// PS shifted one step up becomes PSUpDn[1] = P5.
        /// </summary>
        public static readonly OptimaPanelType[] PSUpDn = new[] { OptimaPanelType.PH,
            OptimaPanelType.P5, OptimaPanelType.PS, OptimaPanelType.P3 };
        public static readonly OptimaPanelType[] PHUpDn = new[] { OptimaPanelType.PS,
            OptimaPanelType.P3, OptimaPanelType.PH, OptimaPanelType.P5 };
        public static readonly OptimaPanelType[] P5UpDn = new[] { OptimaPanelType.P3,
            OptimaPanelType.PH, OptimaPanelType.P5, OptimaPanelType.PS };
        public static readonly OptimaPanelType[] P3UpDn = new[] { OptimaPanelType.P5,
            OptimaPanelType.PS, OptimaPanelType.P3, OptimaPanelType.PH };

        /// <summary>
        /// Panel heights and the step, copied from the record at the start of CreateStackCode. The
        /// AdjustReference methods need them set first.
        /// </summary>
        private double bhstd;
        private double bhgap;
        private double bhd2;
        private double bh5q;
        private double bh3q;
        private double step;

        public OptimaSystem(Section section): base()
        {
            // The else-if chain leaves Design null for any other design method, and SystemLayout
            // then does nothing.
            GlobalVar.Gravity = false; // no gravity stacking
            if (section.DesignMethod == TDesignMethod.NCMA_09_3rd_Ed)
            {
                Design = new ReinDesignNCMA09(section);
            }
            else if (section.DesignMethod == TDesignMethod.LRFD_9th_Ed_App_B)
            {
                Design = new ReinDesignAASHTO_LRFD_9th_Ed_App_B(section);
            }
            GravixSystemRoutines.InitLines();
        }

        /// <summary>
        /// Builds a one-block Row from the first available block matching code by the same prefix
        /// rule as FindPanelName, or returns null. It adds Util.in_ft(0.75) to the height set by
        /// the Row constructor.
        /// </summary>
        private Row FindPanel(string code, double depth)
        {
            var prefixLength = 2;
            if (code.Substring(0, 1) == "C") prefixLength = 1;
            if (code.Substring(0, 1) == "T") prefixLength = 1;
            foreach (var blk in GlobalVar.BlocksAvailable)
            {
                if (code.Substring(0, prefixLength) == blk.Blktype.Substring(0, prefixLength))
                {
                    var row = new Row(blk);
                    row.Blocks = new List<BlockRec>();
                    row.Blocks.Add(new WallBlocks(blk));
                    row.Depth_M = blk.Depth_M;
                    row.Height_M = row.Height_M + Util.in_ft(0.75);
                    return (row);
                }
            }
            return (null);
        }

        /// <summary>
        /// Moves refy in bhgap steps: up while either height is more than step above it, then down
        /// until both are at least step above. It then makes both heights relative to refy. A bhgap
        /// of zero or less would never end the loops.
        /// </summary>
        private void AdjustReference(ref double leftht, ref double rightht, ref double refy)
        {
            while ((leftht - refy > step) || (rightht - refy > step))
            {
                refy = refy + bhgap;
            }
            while ((leftht - refy < step) || (rightht - refy < step))
            {
                refy = refy - bhgap;
            }
            leftht = leftht - refy;
            rightht = rightht - refy;
        }

        /// <summary>
        /// Raises refy by the number of whole bhgap units that fit under the lower side, with
        /// negative values truncated toward zero. For example, refy = 0, bhgap = 2.698, left = 10,
        /// right = 7: 3 and 2 units give refy = 5.396, left = 4.604, right = 1.604.
        /// </summary>
        private void AdjustReference1(ref double leftht, ref double rightht,
            ref double refy)
        {
            var leftPanels = (int)Math.Truncate((leftht - refy) / bhgap);
            var rightPanels = (int)Math.Truncate((rightht - refy) / bhgap);
            refy += Math.Min(bhgap * leftPanels, bhgap * rightPanels);

            leftht = leftht - refy;
            rightht = rightht - refy;
        }

        /// <summary>
        /// Fills bscr with the stack for one panel column. Optional cap: "C". Then a top block cut
        /// to fit: "T" plus its height. Then the facing panels, listed top to bottom, so the bottom
        /// panel comes last. The callbacks are optional; without drawcallback nothing is drawn and
        /// no top geometry is created. bscr.First, Bottom and BottomPanel carry state between
        /// calls.
        /// </summary>
        public void CreateStackCode(ref OptimaStackCodeRecord bscr,
            CreateOptimaLTBlock createcallback,
            DrawOptimaBlock drawcallback)
        {
            bhstd = bscr.PanelHeightStd;
            bhgap = bhstd;
            bhd2 = bscr.PanelHeightHalf;
            bh5q = bscr.PanelHeight5Q;
            bh3q = bscr.PanelHeight3Q;
            step = bscr.PanelStep;
            var quarterSteps = 0;
            var panelCodes = "";
            var yoffset = 0d;
            bscr.StackCode = "";
            bscr.DesignHeight = 0;
            bscr.LeftSHeight = 0;
            bscr.RightSHeight = 0;
            // With a cap, the panel stack ends where the cap's hidden part begins. The tops drop
            // by TopBlockOffset, and that offset starts the design height.
            if (bscr.TopBlock != OptimaTopBlockType.TopLevel)
            {
                bscr.LeftYTop = bscr.LeftYTop - bscr.TopBlockOffset;
                bscr.RightYTop = bscr.RightYTop - bscr.TopBlockOffset;

                if (bscr.PanelWidth8 && (drawcallback != null))
                {
                    // The cap is drawn along the slope of the top line, only for widths flagged
                    // PanelWidth8.
                    var angle = Math.Atan2(bscr.RightYTop - bscr.LeftYTop,
                        bscr.RightX - bscr.LeftX);
                    var tpoint = new PointD((float)bscr.LeftX, (float)bscr.LeftYTop);
                    if (bscr.TopBlock == OptimaTopBlockType.PP42)
                    {
                        drawcallback(tpoint, angle, "Parapet", "_BlockCap", 0.09f, -1);
                    }
                    else
                    {
                        drawcallback(tpoint, angle, "Traffic Barrier", "_BlockCap",
                            0.09f, -1);
                    }
                }

                bscr.LastY = bscr.LeftYTop;
                bscr.StackCode = "C";
                bscr.DesignHeight = bscr.TopBlockOffset;
            }
            // The first call sets the base and the reference. LeftSHeight and RightSHeight set
            // here are overwritten below, so only Reference keeps the adjustment.
            if (bscr.First)
            {
                // set the base
                bscr.Bottom = bscr.MinBase - bscr.VerticalOffset;
                bscr.LeftSHeight = bscr.LeftYTop;
                bscr.RightSHeight = bscr.RightYTop;
                bscr.Reference = bscr.Bottom;
                AdjustReference1(ref bscr.LeftSHeight, ref bscr.RightSHeight,
                    ref bscr.Reference);
                bscr.First = false;
            }
            else
            {
                // adjust phase
                quarterSteps = 0;
                // Brings Bottom to MinBase or up to one step below it, tracking the net move mod
                // 4. For example, Bottom 0, MinBase 3, step 1.349: the bottom goes up to 4.047 (3
                // steps) and back to 2.698, so quarterSteps = 2, and PS stays PSUpDn[2] = PS.
                while (bscr.Bottom < bscr.MinBase)
                {
                    bscr.Bottom += step;
                    quarterSteps = (quarterSteps == 3) ? 0 : quarterSteps + 1;
                }
                while (bscr.Bottom > bscr.MinBase)
                {
                    bscr.Bottom -= step;
                    quarterSteps = (quarterSteps == 0) ? 3 : quarterSteps - 1;
                }
                // quarterSteps starts at 0 on each call, so the shift is relative to the previous
                // bottom panel type. Other panel types keep their value.
                switch (bscr.BottomPanel)
                {
                    case OptimaPanelType.PS:
                        bscr.BottomPanel = PSUpDn[quarterSteps];
                        break;

                    case OptimaPanelType.PH:
                        bscr.BottomPanel = PHUpDn[quarterSteps];
                        break;

                    case OptimaPanelType.P5:
                        bscr.BottomPanel = P5UpDn[quarterSteps];
                        break;

                    case OptimaPanelType.P3:
                        bscr.BottomPanel = P3UpDn[quarterSteps];
                        break;
                }
            }
            // Height of the bottom panel. Types other than the four listed use the standard
            // height.
            double h;
            switch (bscr.BottomPanel)
            {
                case OptimaPanelType.PS:
                    h = bhstd;
                    break;

                case OptimaPanelType.PH:
                    h = bhd2;
                    break;

                case OptimaPanelType.P5:
                    h = bh5q;
                    break;

                case OptimaPanelType.P3:
                    h = bh3q;
                    break;

                default:
                    h = bhstd;
                    break;
            }
            panelCodes = "";
            yoffset = bscr.Bottom;
            // A panel is placed only if at least one step plus a gap remains above it on both
            // sides. That space is left for the top block.
            var leftTest = bscr.LeftYTop - h - bscr.BlockGap - step;
            var rightTest = bscr.RightYTop - h - bscr.BlockGap - step;
            // Example with tops at 10, Bottom 0 and PS, std 2.698, step 1.349, gap 0.005: the test
            // value is 5.948. Panels go in at 0, 2.703 and 5.406, yoffset ends at 8.109, and the
            // codes are ",FS,FS,FS". That leaves 1.891 for the top block.
            if ((bscr.Bottom < leftTest) && (bscr.Bottom < rightTest))
            {
                var bpoint = new PointD((float)bscr.LeftX, (float)bscr.Bottom);
                switch (bscr.BottomPanel)
                {
                    case OptimaPanelType.PS:
                        if (drawcallback != null)
                        {
                            drawcallback(bpoint, 0d, "Std Panel", "_BlockWall",
                                0.09f, -1);
                        }
                        bscr.DesignHeight = bscr.DesignHeight + bhstd + bscr.BlockGap;
                        yoffset = yoffset + bhstd + bscr.BlockGap;
                        panelCodes = ",FS";
                        break;

                    case OptimaPanelType.PH:
                        if (drawcallback != null)
                        {
                            drawcallback(bpoint, 0d, "Half Panel", "_BlockWall",
                                0.09f, -1);
                        }
                        bscr.DesignHeight = bscr.DesignHeight + bhd2 + bscr.BlockGap;
                        yoffset = yoffset + bhd2 + bscr.BlockGap;
                        panelCodes = ",FH";
                        break;

                    case OptimaPanelType.P5:
                        if (drawcallback != null)
                        {
                            drawcallback(bpoint, 0d, "5/4 Panel", "_BlockWall",
                                0.09f, -1);
                        }
                        bscr.DesignHeight = bscr.DesignHeight + bh5q + bscr.BlockGap;
                        yoffset = yoffset + bh5q + bscr.BlockGap;
                        panelCodes = ",F5";
                        break;

                    case OptimaPanelType.P3:
                        if (drawcallback != null)
                        {
                            drawcallback(bpoint, 0d, "3/4 Panel", "_BlockWall",
                                0.09f, -1);
                        }
                        bscr.DesignHeight = bscr.DesignHeight + bh3q + bscr.BlockGap;
                        yoffset = yoffset + bh3q + bscr.BlockGap;
                        panelCodes = ",F3";
                        break;
                }
                // normal panel
                leftTest = bscr.LeftYTop - bhstd - bscr.BlockGap - step;
                rightTest = bscr.RightYTop - bhstd - bscr.BlockGap - step;
                // Standard panels are added while the same clearance still holds above a standard
                // panel.
                while ((yoffset < leftTest) && (yoffset < rightTest))
                {
                    if (drawcallback != null)
                    {
                        bpoint = new PointD((float)bscr.LeftX, (float)yoffset);
                        drawcallback(bpoint, 0d, "Std Panel", "_BlockWall", 0.09f,
                            -1);
                    }
                    bscr.DesignHeight = bscr.DesignHeight + bhstd + bscr.BlockGap;
                    yoffset = yoffset + bhstd + bscr.BlockGap;
                    // New standard panels are put in front of panelCodes, so the code ends with the
                    // bottom panel.
                    panelCodes = ",FS" + panelCodes;
                }
            }
            // end panel
            bscr.LeftSHeight = bscr.LeftYTop - yoffset;
            // The top block spans from the last panel's top to each side's top. These two values
            // are the block's left and right heights.
            bscr.RightSHeight = bscr.RightYTop - yoffset;
            // EndWallX is negative infinity unless a caller sets it. When it lies inside this
            // column on a flat top, the right height follows the end-wall line at RightX.
            if ((bscr.TopBlock == OptimaTopBlockType.TopLevel) && ((bscr.LeftX < bscr.EndWallX) && (bscr.EndWallX < bscr.RightX)))
            {
                var endWallY = bscr.EndWallSlope * bscr.RightX + bscr.EndWallB;
                bscr.RightSHeight = endWallY - yoffset;
            }

            // When no panel fit and either side is under half a step tall, the top block is
            // lowered by one step. Both heights and Bottom move with it. A top block 0.5 high with
            // step 1.349 becomes 1.849.
            if (string.IsNullOrEmpty(panelCodes))
            {
                // this is the end of the wall layout
                // no full Panel was added
                var lim = step / 2;
                if ((bscr.LeftSHeight < lim) || (bscr.RightSHeight < lim))
                {
                    yoffset = yoffset - step;
                    bscr.LeftSHeight = bscr.LeftSHeight + step;
                    bscr.RightSHeight = bscr.RightSHeight + step;
                    bscr.Bottom = bscr.Bottom - step;
                }
            }
            // get average
            bscr.SHeight = (bscr.LeftSHeight + bscr.RightSHeight) / 2;
            // build the code
            var topBlockName = "T" + (bscr.Index + 1).ToString("000");
            // The height is written as the average of both sides. It is divided by 12 under the
            // Inches setting and by Util.mttomm under Millimeters, then formatted "000.00": 1.891
            // gives "001.89", so a code reads like "C,T001.89,FS,FS,FS".
            bscr.StackCode = string.IsNullOrEmpty(bscr.StackCode) ? "T" :
                bscr.StackCode + ",T";
            if (bscr.Inches)
            {
                bscr.StackCode = bscr.StackCode + (bscr.SHeight / 12.0).ToString(
                    "000.00");
            }
            else if (bscr.Millimeters)
            {
                bscr.StackCode = bscr.StackCode + (bscr.SHeight / Util.mttomm).ToString(
                    "000.00");
            }
            else
            {
                bscr.StackCode = bscr.StackCode +
                    bscr.SHeight.ToString("000.00");
            }
            // Connectors and the top block shape are built only when both callbacks are given. The
            // block name uses Index + 1, so index 0 gives "T001".
            if ((createcallback != null) && (drawcallback != null))
            {
                // add connectors
                var circles = new List<CircleD>();
                OptimaSystemRoutines.AddConnectors(ref circles, bscr.PanelWidth,
                    bscr.LeftSHeight, bscr.RightSHeight);
                // create the top
                createcallback(topBlockName, "_BlockTop", bscr.PanelWidth,
                    bscr.LeftSHeight, bscr.RightSHeight, null, circles);
                var tpoint = new PointD((float)bscr.LeftX, (float)yoffset);
                drawcallback(tpoint, 0d, topBlockName, "_BlockTop", 0.09f, -1);
            }
            // DesignHeight now sums the cap offset, each panel with its gap, and the averaged top
            // height. For a flat top with Bottom 0 this equals the original top, except when the
            // half-step branch above added a step.
            bscr.DesignHeight = bscr.DesignHeight + bscr.SHeight;
            bscr.StackCode += panelCodes;
            // The next call steps its Bottom from here when it brings the base to its MinBase.
            bscr.LastY = bscr.Bottom;
        }

        /// <summary>
        /// Lays the wall out with the reinforced design engine, which also designs the geogrid
        /// layers and their lengths and leaves current the full-height wall that holds them. The
        /// panels are the facing, one unit per type (FindPanel ignores depth), so there is no
        /// deeper unit to size for MinLh.
        /// </summary>
        public override void SystemLayout(TCalcMode calc)
        {
            // Design stays null for design methods the constructor does not handle, so layout is
            // skipped.
            if (Design == null)
                return;
            Design.Layout(calc);
        }

        public override string SectionStackCode(double designht)
        {
            // Returns no code whatever designht is. The code for this system is set on the section
            // by CreateLayoutBlocks.
            return ("");
        }

        public override void CreateLayoutBlocks(Section section, double textHt,
            bool drawAll)
        {
            // Builds the record for one flat column as wide as a face block, from the wall height
            // up to the base at 0. It runs CreateStackCode without callbacks and writes the code
            // and the stacked height back to the section.
            var bscr = new OptimaStackCodeRecord();
            bscr.Inches = GlobalVar.Preferences.DrawingUnitsUS == TDrawingUnitsUS.Inches && Util.EngUnits;
            bscr.Millimeters = GlobalVar.Preferences.DrawingUnitsSI == TDrawingUnitsSI.Millimeter && !Util.EngUnits;
            // GetPanelHeight returns 1.0 for any panel type missing from the available list, so
            // that value is used here.
            bscr.PanelHeightStd =
                Util.ConvertUnits_ft_in(OptimaSystemRoutines.GetPanelHeight("FS"));
            bscr.PanelHeightHalf =
                Util.ConvertUnits_ft_in(OptimaSystemRoutines.GetPanelHeight("FH"));
            bscr.PanelHeight5Q =
                Util.ConvertUnits_ft_in(OptimaSystemRoutines.GetPanelHeight("F5"));
            bscr.PanelHeight3Q =
                Util.ConvertUnits_ft_in(OptimaSystemRoutines.GetPanelHeight("F3"));
            bscr.PanelStep =
                Util.ConvertUnits_ft_in(1.3489);
            bscr.PanelWidth =
                Util.ConvertUnits_ft_in(GlobalVar.FaceBlockWidth);
            // Marks widths between 6 and 9, which matches only the 8'0" width of the three
            // choices. CreateStackCode draws a cap only for this width.
            bscr.PanelWidth8 = ((bscr.PanelWidth > Util.ConvertUnits_ft_in(6.0)) && (bscr.PanelWidth < Util.ConvertUnits_ft_in(9)));
            bscr.VerticalOffset = 0.0;
            // BlocksAvailable must not be empty. The first entry decides the top type, and it is a
            // cap only when SetOptimaBlockAvailable added the chosen cap first.
            if (GlobalVar.BlocksAvailable[0].BlockName == "TB46")
            {
                bscr.TopBlock = OptimaTopBlockType.TB46;
            }
            else if (GlobalVar.BlocksAvailable[0].BlockName == "TB45")
            {
                bscr.TopBlock = OptimaTopBlockType.TB45;
            }
            else if (GlobalVar.BlocksAvailable[0].BlockName == "TB42")
            {
                bscr.TopBlock = OptimaTopBlockType.TB42;
            }
            else if (GlobalVar.BlocksAvailable[0].BlockName == "TB36")
            {
                bscr.TopBlock = OptimaTopBlockType.TB36;
            }
            else if (GlobalVar.BlocksAvailable[0].BlockName == "PP42")
            {
                bscr.TopBlock = OptimaTopBlockType.PP42;
            }
            else
            {
                bscr.TopBlock = OptimaTopBlockType.TopLevel;
            }
            // The part of the first block below its exposed face. CreateStackCode uses it only
            // when TopBlock is not TopLevel.
            bscr.TopBlockOffset = Util.ConvertUnits_ft_in(GlobalVar.BlocksAvailable[0].Height_M -
                GlobalVar.BlocksAvailable[0].TopExpose);
            bscr.TopBlockHeight = Util.ft_mt(GlobalVar.BlocksAvailable[0].Height_M);
            bscr.BlockGap = Util.ConvertUnits_ft_in(0.0625);
            // Negative infinity keeps the end-wall branch in CreateStackCode from running.
            bscr.EndWallX = double.NegativeInfinity;
            bscr.EndWallY = double.NegativeInfinity;
            bscr.EndWallSlope = 0;
            bscr.EndWallB = 0;
            bscr.FirstPanel = OptimaPanelType.PS;
            bscr.First = true;
            bscr.Bottom = 0;
            bscr.LastY = 0;
            bscr.Reference = 0;
            bscr.StackCode = "";
            bscr.SHeight = 0;
            bscr.DesignHeight = 0;
            bscr.LeftSHeight = 0;
            bscr.RightSHeight = 0;
            bscr.BottomPanel = bscr.FirstPanel;
            bscr.LeftX = 0;
            bscr.RightX = bscr.PanelWidth;
            // Both tops are the wall height, so the top block comes out rectangular.
            bscr.LeftYTop = Util.ConvertUnits_ft_in(((EarthStructure)section.WallStructure).Geometry.Ht);
            bscr.RightYTop = bscr.LeftYTop;
            bscr.MinBase = 0;
            bscr.DesignHeight = 0;
            bscr.Index = 0;
            CreateStackCode(ref bscr, null, null);
            // The wall height becomes the stacked height, which can exceed the input by one step
            // in the half-step case.
            section.BlockStackCode = bscr.StackCode;
            ((EarthStructure)section.WallStructure).Geometry.Ht = Util.ConvertUnits_in_ft(bscr.DesignHeight);
        }
    }
}
