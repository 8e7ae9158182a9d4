/*
 * Builds a stacked list of check boxes in a group box from a list of wall blocks, then reads back
 * which checked box points at an F00 block. PopulateBlockList stores the group boxes and clears
 * the previous boxes and registrations. It creates one box per block through MakeCheckBox, which
 * also registers select and follow links in StackedSystemRoutines.CheckBoxControls, and then
 * spaces the ranked boxes vertically. SetPRIROLIOStackedBlockAvailable runs afterwards and treats
 * each box's Tag as an index into GlobalVar.AllBlocksAvailable.
 */
using AnalysisLibrary;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace SystemsLibrary
{
  public static class PRIROLIOStackedRoutines
  {

      public static GroupBox ButtonBox1 = null;
      public static GroupBox ButtonBox2 = null;

      public static List<CheckBoxOrder> CheckBoxOrders = new List<CheckBoxOrder>();

      public static PRIROLIOTagRecord Tags;

      private static void MakeCheckBox(string name, string order, int tag, int offset, string btype, string select, string follow)
      {
          int rowHeight;

          CheckBox cb = new CheckBox();

          // ButtonBox1 must already be set, which PopulateBlockList does before calling this.
          Graphics g = ButtonBox1.CreateGraphics();

          try
          {
              SizeF stringSize = g.MeasureString(name, cb.Font, 495);
              cb.Text = name;
              // The text is measured at a width of 495, so wrapped text gives a taller box, and
              // rowHeight below is taken from this height before Size is assigned.
              cb.Height = (int)(Math.Ceiling(stringSize.Height));
          }
          finally
          {
              if (g != null)
                  g.Dispose();
          }

          cb.Text = name;
          cb.AutoSize = true;

          // The base Y and the indent grow with the measured text height. With a height of 17,
          // rowHeight is 22, so the box sits at X offset + 11 and Y 22.
          rowHeight = Convert.ToInt32(1.3 * cb.Height);

          cb.Location = new Point(offset + rowHeight / 2, rowHeight);
          cb.Name = name;
          cb.Size = new Size(66, 17);

          // "INV" boxes are hidden and left out of CheckBoxOrders, so they are never re-ranked and
          // keep a Y of rowHeight.
          if (order == "INV")
          {
              cb.Visible = false;
          }
          else
          {
              CheckBoxOrders.Add(new CheckBoxOrder(cb, btype, order));
          }

          cb.UseVisualStyleBackColor = true;

          cb.Checked = false;
          cb.Tag = tag;

          // The box is registered as the controller for its select key.
          if (!string.IsNullOrEmpty(select))
          {
              CheckBoxControl control = new CheckBoxControl(select, name, false, cb, null);
              StackedSystemRoutines.CheckBoxControls.Add(control);
          }

          // A box with a follow key starts disabled and is registered as a follower, and only
          // boxes without one get the click handler.
          if (string.IsNullOrEmpty(follow))
          {
              cb.Enabled = true;
              cb.Click += new System.EventHandler(StackedSystemRoutines.BlockCheck_Click);
          }
          else
          {
              cb.Enabled = false;

              CheckBoxControl control = new CheckBoxControl(follow, name, false, null, cb);
              StackedSystemRoutines.CheckBoxControls.Add(control);
          }

          ButtonBox1.Controls.Add(cb);
      }

      public static void PopulateBlockList(GroupBox grpbox1,
                                             GroupBox grpbox2,
                                             List<WallBlocks> blocks)
      {
          int rank = 0;

          StackedSystemRoutines.CheckBoxes = grpbox1;
          ButtonBox1 = grpbox1;
          ButtonBox2 = grpbox2;

          ButtonBox1.Controls.Clear();

          ButtonBox2.Controls.Clear();

          rank = 0;

          CheckBoxOrders.Clear();

          StackedSystemRoutines.CheckBoxControls.Clear();

          for (int j = 0; j < blocks.Count; j++)
          {
              WallBlocks vb = blocks[j];

              // The first block with an empty name ends the loop, so no later block gets a box.
              if (vb.BlockName == "")
                  break;

              // The three-character type is passed as both btype and select, so it is never empty
              // and every created box is registered as a controller.
              string blktype = vb.Blktype.Substring(0, 3);

              MakeCheckBox(vb.LongName, vb.SortOrder, j, 0, blktype, blktype, vb.BlkTypeFollow);
          }

          // SortOrder is compared as a string, so "10" sorts before "9".
          CheckBoxOrders.Sort((p1, p2) => p1.SortOrder.CompareTo(p2.SortOrder));

          foreach (CheckBoxOrder cbo in CheckBoxOrders)
          {
              int x = cbo.CheckBox.Location.X;
              int baseY = cbo.CheckBox.Location.Y;

              // With a baseY of 22, the first three ranked boxes land at Y 22, 44 and 66.
              cbo.CheckBox.Location = new System.Drawing.Point(x, (++rank) * baseY);
          }
      }

      private static int AssignBlock(WallBlocks wb)
      {
          GlobalVar.BlocksAvailable.Add(wb);

          // Returns the index of the block just appended.
          return GlobalVar.BlocksAvailable.Count - 1;
      }

      public static void SetPRIROLIOStackedBlockAvailable(GroupBox group)
      {
          // F00 stays -1 when no checked box maps to an F00 block.
          Tags.F00 = -1;

          int n = GlobalVar.AllBlocksAvailable.Count;

          for (int j = 0; j < group.Controls.Count; j++)
          {
              int tag = -1;

              if (group.Controls[j] is CheckBox)
              {
                  CheckBox cb = group.Controls[j] as CheckBox;

                  if (cb.Checked && cb.Tag != null)
                  {
                      tag = (int)cb.Tag;
                  }
              }

              // Controls that are not check boxes, unchecked or untagged boxes, and tags outside
              // the list are all skipped.
              if (tag < 0 || tag >= n) continue;

              WallBlocks vb = GlobalVar.AllBlocksAvailable[tag];

              if ((vb.Blktype) == "F00")
              {
                  // The first match in control order wins, and returning here adds at most one
                  // block.
                  Tags.F00 = AssignBlock(vb);

                  return;
              }
          }
      }
  }
}
