/*
 * Pairs a Windows Forms check box with a block type and a sort order string, all three given to
 * the constructor and writable afterwards.
 */
using System.Windows.Forms;


namespace SystemsLibrary
{
    public class CheckBoxOrder
    {
        public CheckBox CheckBox { get; set; }
        public string BlkType { get; set; }
        public string SortOrder { get; set; }
        public CheckBoxOrder(CheckBox checkbox, string blktype, string sortorder)
        {
            CheckBox = checkbox;
            BlkType = blktype;
            SortOrder = sortorder;
        }
    }
}
