using System;
using System.Collections.Generic;


namespace AnalysisLibrary
{
    /// <summary>
    /// WallStructure 
    /// </summary>
    public class WallStructure : EarthStructure
    {

        public int SectionIdx;

        public WallStructure()
        {
            SectionIdx = 0;
            InternalEP = new EarthPressure();
            ExternalEP = new EarthPressure();
            ExternalEP_lvlpad = new EarthPressure();
            SurchargeEP = new EarthPressure();
            this.LoadFactors = new LoadFactorsStiffness();
            this.Geometry = new Geometry();
            // Calced 
            GeoPts = new GeometryPoints();
            InternalSoil = new Soils();
            ExternalSoil = new Soils();
            FoundationSoil = new Soils();
            SurchargeSoil = new Soils();
            LevelingPadSoil = new Soils();
            InFillSoil = new Soils();
            SoilWedgeSoil = new Soils();
            ZeroSoil = new Soils();
            WallRows = new List<Row>();
            SoilBlocks = new List<SoilBlock>();
            SoilBlocksLvlpad = new List<SoilBlock>();

            HingeHeight = 0.0;

            CenterOfMass = new PointD(0.0, 0.0);  // combines center of mass of wall blocks and soil
            CenterOfMassBlocks = new PointD(0.0, 0.0);
            CenterOfMassSoil = new PointD(0.0, 0.0);
            CenterOfMassSoilWedge = new PointD(0.0, 0.0);
            OFoS = new FactorsOfSafety(false); // overturning not IsSeismic
            IFoS = new FactorsOfSafety(false);
            seisOFoS = new FactorsOfSafety(true); // overturning seismic IsSeismic
            seisIFoS = new FactorsOfSafety(true);
            this.Seismic = new Seismic();

            this.Reinforcing = new List<Reinforcing>();

            WallRows = new List<Row>();
            // Copied
            ResultData = new Results();
            ResultData_LvlPd = new Results();
            TopDesignCheck = false;
        }


        /// <summary>
        /// Copy the contents of the wall design var's
        /// </summary>
        /// <param name="wallStructure"> The wall structure</param>
        /// <param name="dm">The design method</param>
        public WallStructure(WallStructure wallStructure, TDesignMethod dm)
        {
            SectionIdx = 0;
            // EarthPressure
            if ((dm & (TDesignMethod.Stiffness | TDesignMethod.SimplifiedStiffness)) > 0)
            {
                this.InternalEP = new EarthPressureSStiffness(wallStructure, GlobalVar.Gravity);
                this.ExternalEP = new EarthPressureSStiffness(wallStructure, true);
                this.ExternalEP_lvlpad = new EarthPressureSStiffness(wallStructure, true);
                this.SurchargeEP = new EarthPressureSStiffness(wallStructure, true);
                this.LoadFactors = new LoadFactorsStiffness(wallStructure.LoadFactors as LoadFactorsStiffness);
            }
            else if ((dm & (TDesignMethod.AASHTO | TDesignMethod.Ledge | TDesignMethod.LRFD)) > 0)
            {
                this.InternalEP = new EarthPressureAASHTO(wallStructure, GlobalVar.Gravity);
                this.ExternalEP = new EarthPressureAASHTO(wallStructure, true);
                this.ExternalEP_lvlpad = new EarthPressureAASHTO(wallStructure, true);
                this.SurchargeEP = new EarthPressureAASHTO(wallStructure, true);
                LoadFactors = new LoadFactors(wallStructure.LoadFactors);
            }
            else
            {
                this.InternalEP = new EarthPressure(wallStructure, GlobalVar.Gravity);
                this.ExternalEP = new EarthPressure(wallStructure, true);
                this.ExternalEP_lvlpad = new EarthPressure(wallStructure, true);
                this.SurchargeEP = new EarthPressure(wallStructure, true);
                LoadFactors = new LoadFactors(wallStructure.LoadFactors);
            }
            // Calced 

            // Geometry
            this.Geometry = new Geometry(wallStructure.Geometry);

            // setting GeoPts
            GeoPts = new GeometryPoints();
            this.GeoPts.Copy(wallStructure.GeoPts);

            // IntSoil
            this.InternalSoil = new Soils(wallStructure.InternalSoil);

            // ExtSoil
            this.ExternalSoil = new Soils(wallStructure.ExternalSoil);

            // FndSoil
            this.FoundationSoil = new Soils(wallStructure.FoundationSoil);

            // Surcharge Soil
            this.SurchargeSoil = new Soils(wallStructure.SurchargeSoil);

            this.LevelingPadSoil = new Soils(wallStructure.LevelingPadSoil);


            this.InFillSoil = new Soils(wallStructure.InFillSoil);

            this.SoilWedgeSoil = new Soils(wallStructure.SoilWedgeSoil);

            this.ZeroSoil = new Soils();

            this.SelectFill = wallStructure.SelectFill;

            this.CrushStoneOverBlock = wallStructure.CrushStoneOverBlock;

            this.LevelingPad = wallStructure.LevelingPad;

            // WallBlock
            this.WallRows = new List<Row>();
            foreach (Row row in wallStructure.WallRows)
                this.WallRows.Add(new Row(row));


            // SoilBlock
            this.SoilBlocks = new List<SoilBlock>();
            foreach (SoilBlock block in wallStructure.SoilBlocks)
                SoilBlocks.Add(new SoilBlock(block));

            if (wallStructure.SoilBlocksLvlpad == null)
            {
                this.SoilBlocksLvlpad = new List<SoilBlock>();
            }
            else
            {
                this.SoilBlocksLvlpad = new List<SoilBlock>();
                foreach (SoilBlock block in wallStructure.SoilBlocksLvlpad)
                    SoilBlocksLvlpad.Add(new SoilBlock(block));
            }

            // Reinforcing Grid
            this.Reinforcing = new List<Reinforcing>();
            foreach (Reinforcing cur_Reinforcing in wallStructure.Reinforcing)
            {
                this.Reinforcing.Add(new Reinforcing(cur_Reinforcing));
            }

            this.HingeHeight = 0.0;

            this.CenterOfMass = new PointD(0.0, 0.0);
            CenterOfMassBlocks = new PointD(0.0, 0.0);
            CenterOfMassSoil = new PointD(0.0, 0.0);
            CenterOfMassSoilWedge = new PointD(0.0, 0.0);

            this.OFoS = new FactorsOfSafety();  // overtuning
            IFoS = new FactorsOfSafety(wallStructure.IFoS); // Update factor of safeties
            seisOFoS = new FactorsOfSafety();  // overtuning
            seisIFoS = new FactorsOfSafety(wallStructure.seisIFoS);

            this.Seismic = new Seismic(wallStructure.Seismic);

            // Copied
            ResultData = new Results();
            ResultData_LvlPd = new Results();
            TopDesignCheck = false;

            BlkVendor = wallStructure.BlkVendor;
            GrdVendor = wallStructure.GrdVendor;
            
        }

        /// <summary>
        /// Copies the data of the passed structure into this one
        /// </summary>
        /// <param name="source"></param>
        /// <param name="designMethod"></param>
        public virtual void Copy(WallStructure source, TDesignMethod designMethod)
        {
            if (source == null)
                return;

            Geometry.Copy(source.Geometry);
            GeoPts.Copy(source.GeoPts);

            // EarthStructure
            InternalSoil.Copy(source.InternalSoil);
            ExternalSoil.Copy(source.ExternalSoil);
            FoundationSoil.Copy(source.FoundationSoil);
            SurchargeSoil.Copy(source.SurchargeSoil);
            InFillSoil.Copy(source.InFillSoil);
            SoilWedgeSoil.Copy(source.SoilWedgeSoil);

            LevelingPadSoil.Copy(source.LevelingPadSoil);
            LevelingPad = source.LevelingPad;
            SelectFill = source.SelectFill;
            CrushStoneOverBlock = source.CrushStoneOverBlock;

            // Calced 
            CenterOfMass = source.CenterOfMass;
            CenterOfMassBlocks = source.CenterOfMassBlocks;
            CenterOfMassSoil = source.CenterOfMassSoil;
            CenterOfMassSoilWedge = source.CenterOfMassSoilWedge;
            IFoS.Copy(source.IFoS);
            seisIFoS.Copy(source.seisIFoS);

            Seismic.Copy(source.Seismic);
            WallRows = new List<Row>();
            for (int idxBlock = 0; idxBlock < source.WallRows.Count; idxBlock++)
                WallRows.Add(new Row(source.WallRows[idxBlock]));
            HingeHeight = source.HingeHeight;

            BlkVendor = source.BlkVendor;
            GrdVendor = source.GrdVendor;

        }

        /// <summary>
        /// Finalization...deconstructor
        /// </summary>
        ~WallStructure()
        {
#if DEBUG
            System.Diagnostics.Debug.Print(">>> Deleted WallStructure ");
#endif
        }

        /// <summary>
        /// Load from the repository
        /// </summary>
        /// <param name="items"></param>
        public WallStructure(cSaveItems items) : this()
        {
           LoadObjectData(items);
        }

        /// <summary>
        /// Loads the structure from the passed save items.  
        /// </summary>
        public virtual void LoadObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            this.Geometry = new Geometry(items.GetObjectItems("Geom"));

            InternalSoil = new Soils(items.GetObjectItems("IntSoil"));
            ExternalSoil = new Soils(items.GetObjectItems("ExtSoil"));
            FoundationSoil = new Soils(items.GetObjectItems("FndSoil"));
            SurchargeSoil = new Soils(items.GetObjectItems("SurchargeSoil"));
            LevelingPadSoil = new Soils(items.GetObjectItems("LevelingPadSoil"));
            InFillSoil = new Soils(items.GetObjectItems("InFillSoil"));
            SoilWedgeSoil = new Soils(items.GetObjectItems("SoilWedgeSoil"));

            this.LevelingPad = (LevelingPdTypes)items.GetValue("LevelingPad", 0);

            SelectFill = items.GetValue("SelectFill", false);
            CrushStoneOverBlock = items.GetValue("CrushStoneOverBlock", false);

            IFoS = new FactorsOfSafety(items.GetObjectItems("FactorsOfSafety"));
            seisIFoS = new FactorsOfSafety(items.GetObjectItems("SeisFactorsOfSafety"));

            OFoS = new FactorsOfSafety(items.GetObjectItems("OFoS"));
            seisOFoS = new FactorsOfSafety(items.GetObjectItems("seisOFoS"));

            this.Seismic = new Seismic(items.GetObjectItems("Seismic"));
            LoadFactors = new LoadFactorsStiffness(items.GetObjectItems("LoadFactors"));
            WallRows = new List<Row>();
            int rowCount = items.GetValue("WallBlocks", 0);
            for (int idxBlock = 0; idxBlock < rowCount; idxBlock++)
            {
                string label = "WallBlocks_" + idxBlock.ToString();
                WallRows.Add(new Row(items.GetObjectItems(label)));
            }

            SoilBlocks = new List<SoilBlock>();
            int numSB = items.GetValue("SoilBlocks", 0);
            for (int idxBlock = 0; idxBlock < numSB; idxBlock++)
            {
                string label = "SoilBlocks_" + idxBlock.ToString();
                SoilBlock block = new SoilBlock(items.GetObjectItems(label));
                SoilBlocks.Add(block);
            }

            this.Reinforcing = new List<Reinforcing>();
            int reinforcingCount = items.GetValue("Reinforcing", 0);
            for (int idxBlock = 0; idxBlock < reinforcingCount; idxBlock++)
            {
                string label = "Reinforcing_" + idxBlock.ToString();
                Reinforcing cur_Reinforcing = new Reinforcing(items.GetObjectItems(label));
                this.Reinforcing.Add(cur_Reinforcing);
            }
            BlkVendor = items.GetValue("BlkVendor", "");
            GrdVendor = items.GetValue("GridVendor", "");

        }

        /// <summary>
        /// Save the current state into the passed save structure
        /// </summary>
        public virtual void SaveObjectData(cSaveItems items)
        {
            if (items == null)
                return;
            this.Geometry.SaveObjectData(items.AddObject("Geom"));

            InternalSoil.SaveObjectData(items.AddObject("IntSoil"));
            ExternalSoil.SaveObjectData(items.AddObject("ExtSoil"));
            FoundationSoil.SaveObjectData(items.AddObject("FndSoil"));
            SurchargeSoil.SaveObjectData(items.AddObject("SurchargeSoil"));
            LevelingPadSoil.SaveObjectData(items.AddObject("LevelingPadSoil"));
            InFillSoil.SaveObjectData(items.AddObject("InFillSoil"));
            SoilWedgeSoil.SaveObjectData(items.AddObject("SoilWedgeSoil"));

            items.AddValue("LevelingPad", (int)this.LevelingPad);
            items.AddValue("SelectFill", SelectFill);
            items.AddValue("CrushStoneOverBlock", CrushStoneOverBlock);


            // Earth Pressure, FndPressure, ExtPressure are not saved  

            IFoS.SaveObjectData(items.AddObject("FactorsOfSafety"));
            seisIFoS.SaveObjectData(items.AddObject("SeisFactorsOfSafety"));
            OFoS.SaveObjectData(items.AddObject("OFoS"));
            seisOFoS.SaveObjectData(items.AddObject("seisOFoS"));
            this.Seismic.SaveObjectData(items.AddObject("Seismic"));
            LoadFactors.SaveObjectData(items.AddObject("LoadFactors"));

            items.AddValue("WallBlocks", this.WallRows.Count);
            String label;

            for (int idxBlock = 0; idxBlock < this.WallRows.Count; idxBlock++)
            {
                label = "WallBlocks_" + idxBlock.ToString();
                WallRows[idxBlock].SaveObjectData(items.AddObject(label));
            }

            items.AddValue("SoilBlocks", this.SoilBlocks.Count);
            for (int idxBlock = 0; idxBlock < this.SoilBlocks.Count; idxBlock++)
            {
                label = "SoilBlocks_" + idxBlock.ToString();
                SoilBlocks[idxBlock].SaveObjectData(items.AddObject(label));
            }

            items.AddValue("Reinforcing", this.Reinforcing.Count);
            for (int idxBlock = 0; idxBlock < this.Reinforcing.Count; idxBlock++)
            {
                label = "Reinforcing_" + idxBlock.ToString();
                this.Reinforcing[idxBlock].SaveObjectData(items.AddObject(label));
            }

            items.AddValue("BlkVendor", BlkVendor);
            items.AddValue("GridVendor", GrdVendor);

        }


        /// <summary>
        /// Mechanical height of the wall including the contribution of the backslope
        /// </summary>
        /// <returns>The mechanical height</returns>
        public virtual double GetMechanicalHt()
        {
            if (this.Geometry.SlopeAngle == 0.0)
                return this.Geometry.DesignHt;

            double tanSlope = Math.Tan(this.Geometry.SlopeAngle);
            if (this.Geometry.SlopeLength < 0.5 * this.Geometry.DesignHt)
                return this.Geometry.DesignHt + (GeoPts.SlopeOff.X - GeoPts.SlopeToe.X) * tanSlope;

            return this.Geometry.DesignHt + (tanSlope * 0.5 * this.Geometry.DesignHt - GeoPts.SlopeToe.X * tanSlope) / (1.0 - 0.5 * tanSlope);
        }


        /// <summary>
        /// Base shear resistance for the passed normal force
        /// </summary>
        /// <returns>The base shear, or -1 when there is none</returns>
        public virtual double GetBaseShear(double normal)
        {
            if (normal == 0.0)
                return -1.0;
            int bottomRow = WallRows.Count - 1;
            double baseShear;

            if (WallRows[WallRows.Count - 1].StoneSlope > 0.0)
            {
                // Assumed to be 1:1
                baseShear = normal * Math.Tan(WallRows[WallRows.Count - 1].StoneSlope) + WallRows[bottomRow].StoneIntercept_M;
            }
            else if (LevelingPad == LevelingPdTypes.lpGravel)
            {
                if (GlobalVar.BlockVendor.BlockType.StackMethod == TStackMethod.SRW)
                    baseShear = normal * 0.7 * Math.Tan(this.LevelingPadSoil.Phi);
                else
                    baseShear = normal * 0.8 * Math.Tan(this.LevelingPadSoil.Phi);
            }
            else
            {
                // Default RW 600 assumption
                baseShear = normal * 0.6;
            }

            if (baseShear != 0.0)
                return baseShear;
            return -1.0;
        }

    }
}
