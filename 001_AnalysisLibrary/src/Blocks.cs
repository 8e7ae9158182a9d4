/*
 * Holds a block's name, height and width and saves or loads them under the keys WallName, Height
 * and Width. No constructor sets Vendor, the copy constructor does not copy it and the save and
 * load methods skip it, so it stays null unless assigned directly.
 */
namespace AnalysisLibrary
{
    public class Blocks
    {
        public string Vendor { get; set; }
        public string Name { get; set; }
        public double Ht { get; set; }
        public double Width { get; set; }

        public Blocks(string vname, double vht, double vwidth)
        {
            Name = vname;
            Ht = vht;
            Width = vwidth;
        }

        public Blocks(Blocks block)
        {
            Name = block.Name;
            Ht = block.Ht;
            Width = block.Width;
        }

        public Blocks(cSaveItems items)
        {
            LoadObjectData(items);
        }

        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items != null)
            {
                Name = items.GetValue("WallName", "");
                Ht = items.GetValue("Height", 0.0);
                Width = items.GetValue("Width", 0.0);
            }
        }

        /// <summary>
        /// Unlike LoadObjectData, this does not check for a null items argument.
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            items.AddValue("WallName", Name);
            items.AddValue("Height", Ht);
            items.AddValue("Width", Width);
        }

    }

}
