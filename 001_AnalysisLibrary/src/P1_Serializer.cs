/*
 * Turns an object into a cSaveItems tree and writes it as a binary file, or reads such a file into
 * a tree and hands it to the object. Both methods report success as a bool.
 */
namespace AnalysisLibrary
{
    public class P1_Serializer
    {
        public P1_Serializer() { }
        public bool SerializeObject(string filename, P1_ObjectToSerialize objectToSerialize)
        {
            cSaveItems settings = new cSaveItems();
            objectToSerialize.SaveObjectData(settings);
            return settings.SaveBinaryFile(filename);
        }

        public bool DeSerializeObject(string filename, P1_ObjectToSerialize objectToSerialize)
        {
            if (objectToSerialize == null) return false;

            cSaveItems settings = new cSaveItems();
            if (!settings.LoadBinaryFile(filename)) return false;
            objectToSerialize.LoadObjectData(settings);
            return true;
        }
    }
}
