/*
 * Stores named, typed values in an ordered list and writes that list to a text or binary file, or
 * rebuilds it from one. Each entry is a cSaveItem carrying a short type code that the AddValue
 * overloads set, and a value is read back only by the getter that checks the same code. An OB
 * entry holds a child cSaveItems, which forms a tree. Save writes a child's entries right after
 * its OB entry at level + 1. Load recurses on OB and returns to its caller when it meets a line or
 * record of another level, which is how one flat stream is split back into the tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace AnalysisLibrary
{
    public class cSaveItems
	{
        /// <summary>
        /// Kept in insertion order, which is also the order Save writes. Names are not checked for
        /// duplicates; the name indexer, and every getter that uses it, sees only the first entry
        /// with a given name.
        /// </summary>
        public List<cSaveItem> SaveItems;

		public cSaveItems()
		{
            SaveItems = new List<cSaveItem>();
		}

        /// <summary>
        /// Each AddValue appends a new entry and never replaces an existing one with the same name.
        /// </summary>
        public void AddValue(string name, bool value)
        {
            SaveItems.Add(new cSaveItem(name, "BL", value));
        }

        public void AddValue(string name, char value)
        {
            SaveItems.Add(new cSaveItem(name, "CH", value));
        }

        public void AddValue(string name, string value)
        {
            SaveItems.Add(new cSaveItem(name, "TX", value));
        }

        public void AddValue(string name, short value)
        {
            SaveItems.Add(new cSaveItem(name, "I2", value));
        }

        public void AddValue(string name, int value)
        {
            SaveItems.Add(new cSaveItem(name, "I4", value));
        }

        public void AddValue(string name, long value)
        {
            SaveItems.Add(new cSaveItem(name, "I8", value));
        }

        public void AddValue(string name, float value)
        {
            SaveItems.Add(new cSaveItem(name, "FS", value));
        }

        public void AddValue(string name, double value)
        {
            SaveItems.Add(new cSaveItem(name, "FD", value));
        }

        public void AddValue(string name, DateTime value)
        {
            SaveItems.Add(new cSaveItem(name, "DT", value));
        }

        public void AddValue(string name, float[] value)
        {
            SaveItems.Add(new cSaveItem(name, "SA", value));
        }

        public void AddValue(string name, double[] value)
        {
            SaveItems.Add(new cSaveItem(name, "DA", value));
        }

        public void AddValue(string name, double[,] value)
        {
            SaveItems.Add(new cSaveItem(name, "DA2", value));
        }

        public void AddValue(string name, PointF value)
        {
            SaveItems.Add(new cSaveItem(name, "PT", value));
        }

        public void AddValue(string name, PointD value)
        {
            SaveItems.Add(new cSaveItem(name, "PD", value));
        }

        /// <summary>
        /// No GetValue overload reads "VS". Save writes the Version's ToString text, and both Load
        /// methods add it back through AddValue(string). After a load the entry is therefore a "TX"
        /// string, read with GetValue(name, string).
        /// </summary>
        public void AddValue(string name, Version value)
		{
			SaveItems.Add(new cSaveItem(name, "VS", value));
		}

        /// <summary>
        /// Kept under "EN" rather than "TX", so only GetEnumValue finds it; GetValue(name, string)
        /// returns the default for it.
        /// </summary>
        public void AddEnumValue(string name, string value)
		{
			SaveItems.Add(new cSaveItem(name, "EN", value));
		}

        /// <summary>
        /// The child entry is added before it is filled, so its place among its siblings is fixed
        /// at this call. The caller then fills the returned list, as ShearRec does for BlkRec and
        /// GridRec.
        /// </summary>
        public cSaveItems AddObject(string name)
		{
            cSaveItems items = new cSaveItems();
            SaveItems.Add(new cSaveItem(name, "OB", items));
            return items;
		}

        public int Count()
		{
			return SaveItems.Count;
		}

        /// <summary>
        /// An out-of-range index gives null instead of throwing.
        /// </summary>
        public cSaveItem this[int index]
		{
			get
			{
				if(index >= 0 && index < SaveItems.Count)
                    return SaveItems[index];
				else
					return null;
			}
		}

        /// <summary>
        /// Linear search using ordinal, case-sensitive string equality. Returns the first match, or
        /// null.
        /// </summary>
        public cSaveItem this[string str]
		{
			get
			{
				for(int i=0; i<SaveItems.Count; i++)
                    if(SaveItems[i].Name == str)
                        return SaveItems[i];
				return null;
			}
        }

        /// <summary>
        /// Every GetValue looks up the first entry by name and returns its value only when its type
        /// code matches this overload; otherwise it returns def. The overload is chosen by the type
        /// of def. For a double stored with AddValue("Slope", 0.5), the call GetValue("Slope", 0)
        /// binds to the int overload, finds "FD" instead of "I4", and returns 0.
        /// </summary>
        public bool GetValue(string str, bool def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "BL")
                return (bool)item.Value;
            return def;
        }

        public char GetValue(string str, char def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "CH")
                return (char)item.Value;
            return def;
        }

        public string GetValue(string str, string def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "TX")
                return (string)item.Value;
            return def;
        }

        /// <summary>
        /// A short needs a short default, such as (short)0, to reach this overload; a plain 0 picks
        /// the int one.
        /// </summary>
        public short GetValue(string str, short def)
		{
            cSaveItem item = this[str];
            if (item != null && item.Type == "I2")
                return (short)item.Value;
            return def;
		}
        public int GetValue(string str, int def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "I4")
                return (int)item.Value;
            return def;
        }

        public long GetValue(string str, long def)
		{
            cSaveItem item = this[str];
            if (item != null && item.Type == "I8")
                return (long)item.Value;
            return def;
		}

        public float GetValue(string str, float def)
		{
            cSaveItem item = this[str];
            if (item != null && item.Type == "FS")
                return (float)item.Value;
            return def;
		}

        public double GetValue(string str, double def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "FD")
                return (double)item.Value;
            return def;
        }

        public DateTime GetValue(string str, DateTime def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "DT")
                return (DateTime)item.Value;
            return def;
        }

        /// <summary>
        /// The array object held in the entry is returned as is, so changing its elements changes
        /// the stored value.
        /// </summary>
        public float[] GetValue(string str, float[] def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "SA")
                return (float[])item.Value;
            return def;
        }

        public double[] GetValue(string str, double[] def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "DA")
                return (double[])item.Value;
            return def;
        }

        public double[,] GetValue(string str, double[,] def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "DA2")
                return (double[,])item.Value;
            return def;
        }

        public PointF GetValue(string str, PointF def)
		{
            cSaveItem item = this[str];
            if (item != null && item.Type == "PT")
                return (PointF)item.Value;
            return def;
		}

        public PointD GetValue(string str, PointD def)
        {
            cSaveItem item = this[str];
            if (item != null && item.Type == "PD")
                return (PointD)item.Value;
            return def;
        }

        public string GetEnumValue(string str, string def)
		{
            cSaveItem item = this[str];
            if (item != null && item.Type == "EN")
                return (string)item.Value;
            return def;
		}

        /// <summary>
        /// Returns null when the name is missing, when the entry is not "OB", or when its value is
        /// not a cSaveItems.
        /// </summary>
        public cSaveItems GetObjectItems(string str)
		{
            cSaveItem item = this[str];
            if(item == null)
                return null;
            if(item.Type != "OB")
                return null;
            if (!(item.Value is cSaveItems))
                return null;
            return (cSaveItems)item.Value;
		}

        /// <summary>
        /// Text format is one line per item: a four-digit level, the type code, the name, then the
        /// value, for example "0001 I4 ShearID 5". A name containing a space breaks the layout,
        /// because Load takes the name to end at the first space after the type code.
        /// </summary>
        public void Save(TextWriter file, int level)
		{
			for(int i=0; i<this.Count(); i++)
			{
				cSaveItem item = this.SaveItems[i];
				// The level is zero-padded to four digits (level 1 gives "0001"), which is what
				// Load's Substring(0, 4) expects.
				file.Write(level.ToString("D4") + " ");
				file.Write(item.Type + " ");
				file.Write(item.Name + " ");
				switch(item.Type)
				{
				// Booleans print as "True" or "False"; Load treats only the exact text "True" as
				// true.
				case "BL": file.WriteLine((bool) item.Value); break;
				case "CH": file.WriteLine((char) item.Value); break;
				case "TX": file.WriteLine((string) item.Value); break;
				case "I2": file.WriteLine((short) item.Value); break;
				case "I4": file.WriteLine((int) item.Value); break;
				case "I8": file.WriteLine((long) item.Value); break;
				// The "R" round-trip format prints enough digits for float.Parse and double.Parse
				// in Load to restore the value; both sides use the current culture.
				case "FS": file.WriteLine(((float) item.Value).ToString("R")); break;
				case "FD": file.WriteLine(((double) item.Value).ToString("R")); break;
                // Printed in the current culture's default date format and read back with
                // DateTime.Parse. Unlike the binary form, the DateTimeKind is not written.
                case "DT": file.WriteLine((DateTime)item.Value); break;
                case "SA":
                    {
                        float[] arr = (float[])item.Value;
                        string line = "";
                        // Each element is followed by a space, leaving a trailing space that Load
                        // removes with Trim.
                        for (int sj = 0; sj < arr.Length; sj++)
                            line = line + arr[sj].ToString("R") + " ";
                        file.WriteLine(line);
                        break;
                    }
                case "DA":
                    {
                        double[] arr = (double[])item.Value;
                        string line = "";
                        for (int sj = 0; sj < arr.Length; sj++)
                            line = line + arr[sj].ToString("R") + " ";
                        file.WriteLine(line);
                        break;
                    }
                // The two dimensions are written first, then the values row by row.
                case "DA2":
                    {
                        double[,] arr = (double[,])item.Value;
                        // For a 2 x 3 array holding 1 to 6, the value text is "2 3 1 2 3 4 5 6 ".
                        string line = arr.GetLength(0) + " " + arr.GetLength(1) + " ";
                        for (int sj = arr.GetLowerBound(0); sj <= arr.GetUpperBound(0); sj++)
                            for (int sj2 = arr.GetLowerBound(1); sj2 <= arr.GetUpperBound(1); sj2++)
                            {
                                double d = arr[sj, sj2];
                                line = line + d.ToString("R") + " ";
                            }
                        file.WriteLine(line);
                        break;
                    }
                case "PT": PointF pt = (PointF)item.Value; file.WriteLine(pt.X.ToString("R") + " " + pt.Y.ToString("R")); break;
                case "PD": PointD ptd = (PointD)item.Value; file.WriteLine(ptd.X.ToString("R") + " " + ptd.Y.ToString("R")); break;
				case "VS": file.WriteLine(item.Value.ToString()); break;
				case "EN": file.WriteLine((string) item.Value); break;
				// The OB line ends right after the name with an empty value. The child's lines
				// follow at level + 1, before the next sibling.
				case "OB":
					if(item.Value is cSaveItems)
					{
						cSaveItems mylist = (cSaveItems) item.Value;
						file.WriteLine();
						mylist.Save(file, level + 1);
					}
					break;
				}
			}
		}

        /// <summary>
        /// Returns false only when opening or writing the file throws.
        /// </summary>
        public bool SaveTextFile(string filename)
        {
            try
            {
                TextWriter tw = new StreamWriter(filename);
                // LoadTextFile skips this header line without reading it.
                tw.WriteLine("MiroRix Version A");

                // The root list starts at level 1, the level LoadTextFile passes to Load.
                Save(tw, 1);

                tw.Flush();
                tw.Close();
                tw = null;
                return true;
            }
            catch (Exception)
            { }
            return false;
        }

        /// <summary>
        /// Writes a one-byte length followed by ASCII bytes. Non-ASCII characters become '?'. A
        /// string that would carry the record past 254 bytes gets length 255 and no bytes here;
        /// Save writes it whole after the record (BinaryWriter.Write(string)).
        /// </summary>
        private void AddString(byte[] bytes, string s, ref byte index)
        {
            if (s == null)
                s = "";
            // For the name "ShearID" at index 3: 3 + 1 + 7 = 11 < 255, so the length byte is 7,
            // the characters fill bytes 4 to 10, and index ends at 11. At len 255 only the length
            // byte is written, and index moves by one.
            byte len = index + 1 + s.Length < byte.MaxValue ? (byte)s.Length : byte.MaxValue;
            bytes[index++] = len;           //  even if string is empty write length
            if (len > 0 && len < byte.MaxValue)		//  Check length greater than zero
            {
                try
                {
                    //  Copy string to bytes
                    Array.Copy(System.Text.Encoding.ASCII.GetBytes(s), 0, bytes, index, len);
                }
                catch (Exception)
                { }
                index += len;               //  new index after string
            }
        }

        /// <summary>
        /// Writes one record: a size byte of index + 1 (the content plus the checksum byte), the
        /// index content bytes, then a checksum that makes size byte, content and checksum add up
        /// to a multiple of 256. For level 1, type "BL", name "A" and value true, the content is 1,
        /// 66, 76, 1, 65, 1 (sum 210). The size byte is 7, sum is 217, and the checksum is 39,
        /// giving 256.
        /// </summary>
        private void WriteLine(BinaryWriter file, byte[] bytes, byte index)
		{
            file.Write((byte)(index + 1));
            file.Write(bytes, 0, index);
			int sum = index + 1;
			for(int i=0; i<index; i++)
				sum += bytes[i];
			// When sum passes 256 the difference is negative, and the mask still gives the right
			// byte: a sum of 300 gives -44 & 0xFF = 212, and 300 + 212 = 512.
			file.Write((byte)((256 - sum) & 0xFF));
		}

        /// <summary>
        /// Writes each entry as one record and recurses into OB entries, so a child's records come
        /// right after its header record.
        /// </summary>
        public void Save(BinaryWriter file, int level)
		{
			for(int i=0; i<this.Count(); i++)
			{
				cSaveItem item = this.SaveItems[i];
                // index is a byte, so a record longer than 255 bytes would wrap around and corrupt
                // the size byte. AddString moves a string that does not fit out of the record.
                byte index = 0;
                byte valueSize = 0;
                byte[] bytes = new byte[1000];
                byte[] bytes2 = new byte[32];
                // The level is stored in a single byte.
                bytes[0] = (byte)level;
                // Only the first two characters of the type are written. "DA2" is written as "D2"
                // by its case below.
                bytes[1] = (byte)item.Type[0];
                bytes[2] = (byte)item.Type[1];
                index = 3;
                AddString(bytes, item.Name, ref index);
                // An exception while encoding an entry skips the rest of that entry and moves on
                // to the next; anything already written for it stays in the stream.
                try
                {
                    switch (item.Type)
                    {
                        case "BL":
                            // Written as 1 or 0; Load reads any non-zero byte as true.
                            bytes[index++] = (byte)(((bool)item.Value == true) ? 1 : 0);
                            WriteLine(file, bytes, index);
                            break;
                        case "CH":
                            char ch = (char)item.Value;
                            // Only the low byte of the char is kept, so characters above 255 come
                            // back changed.
                            bytes[index++] = (byte)ch;
                            WriteLine(file, bytes, index);
                            break;
                        // A last byte of 255 is AddString's mark for a string left out of the
                        // record (an ASCII byte is at most 127).
                        case "TX":
                            AddString(bytes, (string)item.Value, ref index);
                            WriteLine(file, bytes, index);
                            if (bytes[index - 1] == byte.MaxValue) file.Write((string)item.Value);
                            break;
                        case "I2":
                            valueSize = 2;
                            // BitConverter uses the machine's byte order, and Load reads with
                            // BitConverter too, so writer and reader must share that order.
                            Array.Copy(BitConverter.GetBytes((short)item.Value), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "I4":
                            valueSize = 4;
                            Array.Copy(BitConverter.GetBytes((int)item.Value), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "I8":
                            valueSize = 8;
                            Array.Copy(BitConverter.GetBytes((long)item.Value), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "FS":
                            valueSize = 4;
                            Array.Copy(BitConverter.GetBytes((float)item.Value), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "FD":
                            valueSize = 8;
                            Array.Copy(BitConverter.GetBytes((double)item.Value), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "DT":
                            valueSize = 8;
                            DateTime date = (DateTime)item.Value;
                            // ToBinary keeps the DateTimeKind along with the ticks; Load reverses
                            // it with DateTime.FromBinary.
                            Array.Copy(BitConverter.GetBytes(date.ToBinary()), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        // Array items write a header record holding only the element count. The
                        // raw elements follow outside any record, with their own trailing checksum
                        // over the element bytes. An empty array has no trailing checksum.
                        case "SA":
                            {
                                float[] arr = (float[])item.Value;
                                int count = arr.Length;
                                if (count >= int.MaxValue)
                                    break;
                                valueSize = 4;
                                Array.Copy(BitConverter.GetBytes(count), 0, bytes, index, valueSize);
                                index += valueSize;
                                WriteLine(file, bytes, index);
                                // An empty array writes only the header record.
                                if (count <= 0) break;
                                int sum = 0;
                                for (int sj = 0; sj < count; sj++)
                                {
                                    // The sum adds the element's bytes without regard to their
                                    // order, matching Load, which sums BitConverter.GetBytes of
                                    // each value it reads back.
                                    file.Write(arr[sj]);
                                    bytes2 = BitConverter.GetBytes(arr[sj]);
                                    for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                        sum += bytes2[sj2];
                                }
                                file.Write((byte)((256 - sum) & 0xFF));
                                break;
                            }
                        case "DA":
                            {
                                double[] arr = (double[])item.Value;
                                int count = arr.Length;
                                if (count >= int.MaxValue)
                                    break;
                                valueSize = 4;
                                Array.Copy(BitConverter.GetBytes(count), 0, bytes, index, valueSize);
                                index += valueSize;
                                WriteLine(file, bytes, index);
                                if (count <= 0) break;
                                int sum = 0;
                                for (int sj = 0; sj < count; sj++)
                                {
                                    file.Write(arr[sj]);
                                    bytes2 = BitConverter.GetBytes(arr[sj]);
                                    for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                        sum += bytes2[sj2];
                                }
                                file.Write((byte)((256 - sum) & 0xFF));
                                break;
                            }
                        // Written as "DA" is, with both dimensions in the header record.
                        case "DA2":
                            {
                                double[,] arr = (double[,])item.Value;
                                bytes[2] = (byte)'2';
                                valueSize = 4;
                                Array.Copy(BitConverter.GetBytes(arr.GetLength(0)), 0, bytes, index, valueSize);
                                index += valueSize;
                                Array.Copy(BitConverter.GetBytes(arr.GetLength(1)), 0, bytes, index, valueSize);
                                index += valueSize;
                                WriteLine(file, bytes, index);
                                if (arr.Length <= 0) break;
                                int sum = 0;
                                // foreach walks a rectangular array with the last index fastest,
                                // the same row-major order that Load rebuilds with sj / columns
                                // and sj % columns. In a 2 x 3 array the fifth value (sj = 4)
                                // lands at [1, 1].
                                foreach (double d in arr)
                                {
                                    file.Write(d);
                                    bytes2 = BitConverter.GetBytes(d);
                                    for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                        sum += bytes2[sj2];
                                }
                                file.Write((byte)((256 - sum) & 0xFF));
                                break;
                            }
                        case "PT":
                            valueSize = 4;
                            PointF pt = (PointF)item.Value;
                            Array.Copy(BitConverter.GetBytes(pt.X), 0, bytes, index, valueSize);
                            index += valueSize;
                            Array.Copy(BitConverter.GetBytes(pt.Y), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "PD":
                            // A null point is replaced by (0, 0) in the entry itself before it is
                            // written.
                            if (item.Value == null) item.Value = new PointD(0, 0);
                            valueSize = 8;
                            PointD ptd = (PointD)item.Value;
                            Array.Copy(BitConverter.GetBytes(ptd.X), 0, bytes, index, valueSize);
                            index += valueSize;
                            Array.Copy(BitConverter.GetBytes(ptd.Y), 0, bytes, index, valueSize);
                            index += valueSize;
                            WriteLine(file, bytes, index);
                            break;
                        case "EN":
                            AddString(bytes, (string)item.Value, ref index);
                            WriteLine(file, bytes, index);
                            if (bytes[index - 1] == byte.MaxValue) file.Write((string)item.Value);
                            break;
                        case "VS":
                            AddString(bytes, item.Value.ToString(), ref index);
                            WriteLine(file, bytes, index);
                            if (bytes[index - 1] == byte.MaxValue) file.Write(item.Value.ToString());
                            break;
                        case "OB":
                            if (item.Value is cSaveItems)
                            {
                                cSaveItems mylist = (cSaveItems)item.Value;
                                // The OB header record holds only level, type and name; the
                                // child's records at level + 1 follow it straight away.
                                WriteLine(file, bytes, index);
                                mylist.Save(file, level + 1);
                            }
                            break;
                    }
                }
                catch (Exception)
                { }
			}
		}

		/// <summary>
		/// FileMode.Create replaces an existing file. No header is written, unlike the text form,
		/// so the first byte is the first record's size byte. Returns false on any exception.
		/// </summary>
		public bool SaveBinaryFile(string filename)
		{
			try
			{
				BinaryWriter sw = new BinaryWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));

				Save(sw, 1);

				sw.Close();
                return true;
			}
			catch(Exception)
            { }
            return false;
		}

		/// <summary>
		/// Reads lines at level lvl into this list. Returns the first line found at another level
		/// so the caller can handle it, or an empty string at end of stream. Lines of 10 characters
		/// or fewer, and lines whose first four characters are not a number, are dropped.
		/// </summary>
		public string Load(StreamReader sr, int lvl)
		{
			while(!sr.EndOfStream)
			{
				string line = sr.ReadLine();
				// The inner loop lets a line handed back by a child Load be processed here without
				// reading a new one; setting line to "" ends it.
				while(line.Length > 10)
				{
					string lvlstr = line.Substring(0, 4);
					int thislvl = 0;
					if(int.TryParse(lvlstr, out thislvl))
					{
						// A line at any other level ends this call. At the root, LoadTextFile
						// ignores the returned line, so the rest of the file is not read.
						if(lvl != thislvl)
							return line;

						// The type code runs from column 5 to the next space ("DA2" has three
						// characters).
						string typestr = line.Substring(5, line.IndexOf(' ', 5) - 5);
						// For "0001 I4 ShearID 5": typestr is "I4", nameIndex is 8, and the next
						// space is at 15, so name is "ShearID" and valuestr is "5".
						int nameIndex = 6 + typestr.Length;
						int spcIndex = line.IndexOf(' ', nameIndex);

						string name = line.Substring(nameIndex, spcIndex - nameIndex);
						// An OB line has nothing after the name's space, so its value is empty.
						string valuestr = line.Length > spcIndex + 1 ? line.Substring(spcIndex + 1) : "";

						if(typestr == "OB")
						{
							cSaveItems mylist = new cSaveItems();
							SaveItems.Add(new cSaveItem(name, "OB", mylist));
							// The child reads until it meets a line of another level, which comes
							// back here. If that line is at this level, the inner loop handles it
							// next; otherwise the check above returns it upward.
							line = mylist.Load(sr, thislvl + 1);
						}
						else
						{
							if(typestr == "BL") AddValue(name, (valuestr == "True") ? true : false);
							// An empty value becomes a space.
							if(typestr == "CH") AddValue(name, valuestr.Length > 0 ? valuestr[0] : ' ');
							if(typestr == "TX") AddValue(name, valuestr);
							if(typestr == "I2") AddValue(name, short.Parse(valuestr));
							if(typestr == "I4") AddValue(name, int.Parse(valuestr));
							if(typestr == "I8") AddValue(name, long.Parse(valuestr));
							if(typestr == "FS") AddValue(name, float.Parse(valuestr));
							if(typestr == "FD") AddValue(name, double.Parse(valuestr));
                            if (typestr == "DT") AddValue(name, DateTime.Parse(valuestr));
                            if (typestr == "SA")
                            {
                                char[] separators = { ' ' };
                                // RemoveEmptyEntries drops the trailing space; an empty value
                                // gives a zero-length array.
                                string[] parts = valuestr.Trim().Split(separators, StringSplitOptions.RemoveEmptyEntries);
                                int count = parts.Length;
                                float[] arr = new float[count];
                                for (int sj = 0; sj < count; sj++)
                                    arr[sj] = float.Parse(parts[sj].Trim());
                                AddValue(name, arr);
                            }

                            if (typestr == "DA")
                            {
                                char[] separators = {' '};
                                string[] parts = valuestr.Trim().Split(separators, StringSplitOptions.RemoveEmptyEntries);
                                int count = parts.Length;
                                double[] arr = new double[count];
                                for (int sj = 0; sj < count; sj++)
                                    arr[sj] = double.Parse(parts[sj].Trim());
                                AddValue(name, arr);
                            }

                            if (typestr == "DA2")
                            {
                                char[] separators = {' '};
                                // Empty entries are kept here, but only the first arr.Length
                                // values after the two dimensions are read, so the trailing empty
                                // part is never used. For "2 3 1 2 3 4 5 6 ", parts[2] to parts[7]
                                // fill [0,0] to [1,2].
                                string[] parts = valuestr.Trim().Split(separators);
                                double[,] arr = new double[int.Parse(parts[0]), int.Parse(parts[1])];
                                for (int sj = 0; sj < arr.Length; sj++)
                                    arr[sj / arr.GetLength(1), sj % arr.GetLength(1)] = double.Parse(parts[sj + 2].Trim());
                                AddValue(name, arr);
                            }

                            if(typestr == "PT")
							{
								char[] separators = {' '};
								string[] parts = valuestr.Trim().Split(separators);
								// With fewer than two numbers no entry is added, so a later
								// GetValue returns its default.
								if(parts.Length >= 2)
								{
									float x = float.Parse(parts[0].Trim());
									float y = float.Parse(parts[1].Trim());
									PointF pt = new PointF(x,y);
									AddValue(name, pt);
								}
							}
							if(typestr == "PD")
							{
								char[] separators = {' '};
								string[] parts = valuestr.Trim().Split(separators);
								if(parts.Length >= 2)
								{
									double x = double.Parse(parts[0].Trim());
									double y = double.Parse(parts[1].Trim());
									PointD pt = new PointD(x,y);
									AddValue(name, pt);
								}
							}
							if(typestr == "VS") AddValue(name, valuestr);
							if(typestr == "EN") AddEnumValue(name, valuestr);
							line = "";
						}
					}
					else
						line = "";
				}
			}
						
			return "";
		}

		/// <summary>
		/// The first line is skipped without being checked. Returns true once Load finishes, even
		/// if it stopped early at an unexpected level. Returns false only when opening or parsing
		/// throws, and entries added before the failure stay in the list.
		/// </summary>
		public bool LoadTextFile(string filename)
		{
			bool ret = false;
			try
			{
				using(StreamReader sr = new StreamReader(filename))
				{
					sr.ReadLine();
					Load(sr, 1);
					ret = true;
				}
			}
			catch(Exception)
            { }

            return ret;
		}

		/// <summary>
		/// Reads records at level lvl into this list. Returns true at end of stream, or when it
		/// finds a record of another level, after rewinding to that record's size byte so the
		/// caller reads it next. Returns false on a short read, a bad checksum, a name length past
		/// the record, or a bad array checksum; entries added before that point stay.
		/// </summary>
		public bool Load(BinaryReader br, int lvl)
		{
			while(br.BaseStream.Position < br.BaseStream.Length)
			{
				// sz counts the content plus the checksum byte, so ReadBytes takes the checksum
				// too.
				byte sz = br.ReadByte();
				byte[] bytes = br.ReadBytes(sz);
				if(sz != bytes.Length)   
                    return false;
				// The size byte plus all sz bytes must total a multiple of 256, the rule WriteLine
				// sets up.
				int sum = sz;
				for(int i=0; i<sz; i++) sum += bytes[i];
				if((sum & 0xFF) != 0)
                    return false;

                int thislevel = bytes[0];
                if (thislevel != lvl)
                {
                    // Stepping back sz + 1 covers the content, the checksum and the size byte.
                    br.BaseStream.Position -= (sz + 1);    //  Back up for lower level
                    return true;
                }

                string typestr = Encoding.ASCII.GetString(bytes, 1, 2);
                byte len = bytes[3];
                if(len > bytes.Length - 3)
                    return false;
                string name = Encoding.ASCII.GetString(bytes, 4, len);
                if(typestr == "OB")
				{
					cSaveItems mylist = new cSaveItems();
					SaveItems.Add(new cSaveItem(name, "OB", mylist));
					if(mylist.Load(br, thislevel + 1) == false)
                        return false;
				}
				else
                {
                    // Value bytes start after the level (1 byte), type (2), length byte (1) and
                    // name; for "ShearID" that is 4 + 7 = 11.
                    int index = len + 4;
					if(typestr == "BL") AddValue(name, (bytes[index] > 0) ? true : false);
					if(typestr == "CH") AddValue(name, (char)bytes[index]);
					if(typestr == "TX")
					{
                        byte length = bytes[index];
                        // A length byte of 255 means the string was written whole after the record
                        // with BinaryWriter.Write(string), which ReadString reads back using its
                        // own length prefix.
                        string str = length == byte.MaxValue ? br.ReadString() : Encoding.ASCII.GetString(bytes, index + 1, length);
                        AddValue(name, str); 
					}
					if(typestr == "I2") AddValue(name, BitConverter.ToInt16(bytes, index));
					if(typestr == "I4") AddValue(name, BitConverter.ToInt32(bytes, index));
					if(typestr == "I8") AddValue(name, BitConverter.ToInt64(bytes, index));
					if(typestr == "FS") AddValue(name, BitConverter.ToSingle(bytes, index));
					if(typestr == "FD") AddValue(name, BitConverter.ToDouble(bytes, index));
                    if (typestr == "DT")
                    {
                        long lg = BitConverter.ToInt64(bytes, index);
                        AddValue(name, DateTime.FromBinary(lg));
                    }
                    if (typestr == "SA")
                    {
                        sum = 0;
                        // The count comes from the header record. The elements follow it in the
                        // stream, then one checksum byte when the count is above zero.
                        int count = BitConverter.ToInt32(bytes, index);
                        float[] arr = new float[count];
                        for (int sj = 0; sj < count; sj++)
                        {
                            arr[sj] = br.ReadSingle();
                            byte[] bytes2 = BitConverter.GetBytes(arr[sj]);
                            for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                sum += bytes2[sj2];
                        }
                        if (count > 0) sum += br.ReadByte();
                        if ((sum & 0xFF) != 0) 
                            return false;
                        AddValue(name, arr);
                    }

                    if (typestr == "DA")
                    {
                        sum = 0;
                        int count = BitConverter.ToInt32(bytes, index);
                        double[] arr = new double[count];
                        for (int sj = 0; sj < count; sj++)
                        {
                            arr[sj] = br.ReadDouble();
                            byte[] bytes2 = BitConverter.GetBytes(arr[sj]);
                            for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                sum += bytes2[sj2];
                        }
                        if (count > 0) sum += br.ReadByte();
                        if ((sum & 0xFF) != 0) return false;
                        AddValue(name, arr);
                    }

                    if (typestr == "D2")
                    {
                        sum = 0;
                        // Rows and then columns were stored as two ints.
                        double[,] arr = new double[BitConverter.ToInt32(bytes, index), BitConverter.ToInt32(bytes, index + 4)];
                        for (int sj = 0; sj < arr.Length; sj++)
                        {
                            double d = br.ReadDouble();
                            arr[sj / arr.GetLength(1), sj % arr.GetLength(1)] = d;
                            byte[] bytes2 = BitConverter.GetBytes(d);
                            for (int sj2 = 0; sj2 < bytes2.Length; sj2++)
                                sum += bytes2[sj2];
                        }
                        if (arr.Length > 0) sum += br.ReadByte();
                        if ((sum & 0xFF) != 0) return false;
                        AddValue(name, arr);
                    }

                    if (typestr == "PT")
					{
                        float x = BitConverter.ToSingle(bytes, index);
                        float y = BitConverter.ToSingle(bytes, index + 4);
                        PointF pt = new PointF(x, y);
                        AddValue(name, pt);
					}
					if(typestr == "PD")
					{
                        double x = BitConverter.ToDouble(bytes, index);
                        double y = BitConverter.ToDouble(bytes, index + 8);
                        PointD pt = new PointD(x, y);
                        AddValue(name, pt);
                    }
					// Brought back through AddValue(string), so the entry becomes "TX".
					if(typestr == "VS")
					{
                        byte length = bytes[index];
                        string str = length == byte.MaxValue ? br.ReadString() : Encoding.ASCII.GetString(bytes, index + 1, length);
                        AddValue(name, str);
					}
					if(typestr == "EN")
                        {
                            byte length = bytes[index];
                            string str = length == byte.MaxValue ? br.ReadString() : Encoding.ASCII.GetString(bytes, index + 1, length);
                            AddEnumValue(name, str);
                        }
				}
			}

			// Reaching the end of the stream ends this level, and each enclosing call then sees
			// the end too and returns true.
			return true;
		}

		/// <summary>
		/// FileMode.Open throws on a missing file, which is caught and reported as false. Returns
		/// true only when Load succeeds, and entries read before a failure stay in the list.
		/// </summary>
		public bool LoadBinaryFile(string filename)
		{
			bool ret = false;
			try
			{
				BinaryReader br = new BinaryReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

                if(Load(br, 1))
                    ret = true;
                br.Close();
			}
			catch(Exception)
            { }

            return ret;
		}
	}
}
