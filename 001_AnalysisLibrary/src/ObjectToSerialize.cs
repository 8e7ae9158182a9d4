/*
 * Rebuilds a project container from a SerializationInfo: preferences, project info, then sections
 * stored as Section_0, Section_1 and onward, counted by NumOfSections. Each part is read in its
 * own try block whose catch discards the exception, so a part that fails stays null and later
 * parts are still tried. GetObjectData writes nothing.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AnalysisLibrary
{
    public class ObjectToSerialize
    {
        public Preferences Preferences { get; set; }

        public ProjectInfo Project { get; set; }

        public List<Section> Sections { get; set; }

        public List<WallBlocks> Block { get; set; }

        public List<ConnectionRec> ConnRec { get; set; }
        public ObjectToSerialize()
        {
        }
        public ObjectToSerialize(SerializationInfo info, StreamingContext ctxt)
        {
            try
            {
                Preferences = (Preferences)info.GetValue("Preference", typeof(Preferences));
            }
            catch (System.Exception)
            {
            }
            try
            {
                Project = (ProjectInfo)info.GetValue("Project", typeof(ProjectInfo));
            }
            catch (System.Exception)
            {
            }
            try
            {
                // Sections is created before the count is read, so a missing count leaves an empty
                // list rather than null. A failure at any index stops the loop but keeps the
                // sections already read.
                Sections = new List<Section>();
                int iCount = info.GetInt32("NumOfSections");
                for (int k = 0; k < iCount; k++)
                {
                    string strName = "Section_" + k.ToString();
                    var mySection = (Section)info.GetValue(strName, typeof(Section));
                    Sections.Add(mySection);
                }

            }
            catch (System.Exception)
            {
            }
        }
        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        { }

    }
}
