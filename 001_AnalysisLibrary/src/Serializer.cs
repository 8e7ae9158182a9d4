/*
 * Writes an ObjectToSerialize to a file as indented JSON and reads it back with System.Text.Json.
 * Public fields are included in both directions, so the two calls round-trip the same members.
 */
using System.IO;
using System.Text.Json;

namespace AnalysisLibrary
{
  public class Serializer
  {
        public Serializer()
        {
        }
        /// <summary>
        /// Serialize an object.
        /// </summary>
        public void SerializeObject(string filename, ObjectToSerialize objectToSerialize)
        {
            // IncludeFields adds public fields to the JSON, which the default options skip;
            // WriteIndented affects only layout.
            var options = new JsonSerializerOptions
            {
                WriteIndented = true,
                IncludeFields = true
            };

            var jsonString = JsonSerializer.Serialize(objectToSerialize, options);
            // Creates or overwrites the file. I/O and serialization errors are not caught here and
            // reach the caller.
            File.WriteAllText(filename, jsonString);
        }
        /// <summary>
        /// DeSerialize an object.
        /// </summary>
        public ObjectToSerialize DeSerializeObject(string filename, ref string txtCode)
        {
            // Any failure, such as a missing file or malformed JSON, is caught. The message goes
            // into txtCode and null is returned, so callers must check for null. On success
            // txtCode is left unchanged.
            ObjectToSerialize objectToSerialize = null;

            try
            {
                // open file and read all text
                var jsonString = File.ReadAllText(filename);

                objectToSerialize = JsonSerializer.Deserialize<ObjectToSerialize>(jsonString, new JsonSerializerOptions { IncludeFields = true });
            }
            catch (System.Exception excep)
            {
                txtCode = excep.Message;
            }

            return objectToSerialize;
    }
  }
}
