/*
 * Keeps the identifying data of one block type (type name and key, version, vendor and vendor key,
 * stack method and flag, revision date) and moves it between instances and a cSaveItems store.
 * Values come from the value constructors, from Copy or CopyNew on another instance, or from
 * LoadObjectData, and SaveObjectData writes them back under the same keys. StackCode is derived.
 * The value constructors set it when StackMethod is above zero. LoadObjectData sets it for any
 * method other than None and reads a stored flag only for None, a key that SaveObjectData never
 * writes.
 */
using System;

namespace AnalysisLibrary
{
	/// <summary>
	/// Base Class to define a new block type
	/// </summary>
	public class BlockType
	{
		public string Blocktype { get; set; }
		public string BlockTypeKey { get; set; }
		public string Version { get; set; }
		public string Vendor { get; set; }
		public string BlockVendorKey { get; set; }
		public bool StackCode { get; set; }
		public TStackMethod StackMethod { get; set; }
		public string RevisionDate { get; set; }

		// Must have a parameterless constructor
		public BlockType() { }

		// Supplies initial values to the Block Type set up process
		public BlockType(string blockType, string blockTypeKey, string version, string vendor, string blkVendorKey, TStackMethod stackmethod, string revisiondate)
		{
			this.Blocktype = blockType;
			this.BlockTypeKey = blockTypeKey;
			this.Version = version;
			this.Vendor = vendor;
			this.BlockVendorKey = blkVendorKey;
			this.StackMethod = stackmethod;
			this.StackCode = stackmethod > 0;       // Stackmethod > none is Stack code true
			this.RevisionDate = revisiondate;
		}
		public BlockType(string blockType, string blockTypeKey, string version, string vendor, string blkVendorKey, TStackMethod stackmethod)
		{
			this.Blocktype = blockType;
			this.BlockTypeKey = blockTypeKey;
			this.Version = version;
			this.Vendor = vendor;
			this.BlockVendorKey = blkVendorKey;
			this.StackMethod = stackmethod;
			this.StackCode = stackmethod > 0;       // Stackmethod > none is Stack code true
			// Without a revision date argument, this constructor uses the same fixed default
			// string that LoadObjectData falls back to when the key is missing.
			this.RevisionDate = "1/1/2000";
		}

		/// <summary>
		/// Overwrites every property with the source's values; source must not be null.
		/// </summary>
		public void Copy(BlockType source)
		{
			this.Blocktype = source.Blocktype;
			this.BlockTypeKey = source.BlockTypeKey;
			this.Version = source.Version;
			this.Vendor = source.Vendor;
			this.BlockVendorKey = source.BlockVendorKey;
			this.StackMethod = source.StackMethod;
			this.StackCode = source.StackCode;
			this.RevisionDate = source.RevisionDate;
		}

		/// <summary>
		/// Same as Copy, except the type name comes from the argument, so the new type keeps the
		/// source's key, version, vendor and stack settings under a different name.
		/// </summary>
		public void CopyNew(BlockType source, string blockType)
		{
			this.Blocktype = blockType;
			this.BlockTypeKey = source.BlockTypeKey;
			this.Version = source.Version;
			this.Vendor = source.Vendor;
			this.BlockVendorKey = source.BlockVendorKey;
			this.StackMethod = source.StackMethod;
			this.StackCode = source.StackCode;
			this.RevisionDate = source.RevisionDate;
		}
		/// <summary>
		/// With null items, LoadObjectData does nothing and every property keeps its type default.
		/// </summary>
		public BlockType(cSaveItems items)
		{
			this.LoadObjectData(items);
		}

		public void LoadObjectData(cSaveItems items)
		{
			if (items != null)
			{
				this.Blocktype = items.GetValue("_BlockType", "");
				this.BlockTypeKey = items.GetValue("_BlockTypeKey", "");
				this.Version = items.GetValue("_Version", "0.0.0.0");
				this.Vendor = items.GetValue("_vendor", "");
				this.BlockVendorKey = items.GetValue("_BlockVendorKey", "");

				string stackMethodName = items.GetEnumValue("StackMethod", "None");
				// Enum.Parse is case-sensitive and throws if the stored name is not a TStackMethod
				// member, so a bad saved name aborts the load.
				this.StackMethod = (TStackMethod)Enum.Parse(typeof(TStackMethod), stackMethodName);

				// A method other than None forces StackCode to true, whatever flag may be stored.
				if (this.StackMethod == TStackMethod.None)
				{
					this.StackCode = items.GetValue("StackCode", false);
				}
				else this.StackCode = true;

				this.RevisionDate = items.GetValue("RevisionDate", "1/1/2000");
			}
		}
		/// <summary>
		/// Writes under the keys LoadObjectData reads; with null items nothing is written.
		/// </summary>
		public void SaveObjectData(cSaveItems items)
		{
			if (items != null)
			{
				items.AddValue("_BlockType", this.Blocktype);
				items.AddValue("_BlockTypeKey", this.BlockTypeKey);
				items.AddValue("_Version", this.Version);
				items.AddValue("_vendor", this.Vendor);
				items.AddValue("_BlockVendorKey", this.BlockVendorKey);
				items.AddEnumValue("StackMethod", this.StackMethod.ToString());
				items.AddValue("RevisionDate", this.RevisionDate);
			}
		}
	}

}
