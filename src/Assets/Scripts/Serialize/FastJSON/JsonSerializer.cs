using System.IO;
using Newtonsoft.Json;

namespace Newtonsoft.Json
{
      /// <summary>
      /// Stream-based Serialize and Deserialize built on JsonConvert's string methods.
      /// </summary>
      public class JsonSerializer
      {
            public JsonSerializer()
            {

            }

            /// <summary>
            /// Serializes data to a stream writer
            /// </summary>
            /// <param name="writer">writer to write data to</param>
            /// <param name="obj">Data to write</param>
            public void Serialize(StreamWriter writer, object obj)
            {
                  // The whole object becomes one string before writing. The writer is neither
                  // flushed nor closed here.
                  writer.Write(JsonConvert.SerializeObject(obj));
            }

            /// <summary>
            /// deserializes a file of json data
            /// </summary>
            /// <param name="reader">Reader to use to read</param>
            /// <param name="type">type of object to read</param>
            /// <returns>object read from reader</returns>
            public object Deserialize(StreamReader reader, System.Type type)
            {
                  // Reads the remaining stream fully into memory before parsing.
                  return JsonConvert.DeserializeObject(reader.ReadToEnd(), type);
            }
      }
}
