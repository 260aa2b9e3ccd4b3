/*
 * Reads a whole JSON file and deserializes it with Newtonsoft.Json as a list of T. It throws a
 * plain Exception when the file does not exist, which is why both rule classes check File.Exists
 * before calling it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace IXRARIX.ProductLogic.Controllers
{
    class JsonRules
    {
        public static List<T> ReadNoteJSON<T>(string filepath)
        {
            List<T>  busRules;
            // read JSON directly from a file
            if (System.IO.File.Exists(filepath))
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(filepath))
                {
                    var jsonString = file.ReadToEnd();
                    busRules = JsonConvert.DeserializeObject<List<T>>(jsonString);
                }
            }
            else
            {
                throw new Exception("Rule look up file missing");
            }
            return busRules;
        }
    }
}
