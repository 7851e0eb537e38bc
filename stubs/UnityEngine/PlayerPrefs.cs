// Stand-in for Unity's PlayerPrefs: the same keys and values, written on each change to the text
// file FilePath names (one "key<TAB>int|float<TAB>value" a line), so that saved progress survives
// a restart. Setting FilePath reads that file anew, as a new start of the program would.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string filePath;

        public static string FilePath
        {
            get { return filePath; }
            set
            {
                filePath = value;
                values.Clear();
                if (File.Exists(filePath))
                {
                    foreach (string[] entry in File.ReadAllLines(filePath).Select(line => line.Split('\t')))
                    {
                        values[entry[0]] = entry[1] == "int" ? (object)int.Parse(entry[2], CultureInfo.InvariantCulture) : float.Parse(entry[2], CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        public static bool HasKey(string key)
        {
            return values.ContainsKey(key);
        }

        public static int GetInt(string key)
        {
            return values.TryGetValue(key, out object value) && value is int number ? number : 0;
        }

        public static float GetFloat(string key)
        {
            return values.TryGetValue(key, out object value) && value is float number ? number : 0f;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
            Save();
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            values.Clear();
            Save();
        }

        private static void Save()
        {
            if (filePath != null)
            {
                File.WriteAllLines(filePath, values.Select(entry => entry.Key + "\t" + (entry.Value is int ? "int" : "float") + "\t" + ((System.IFormattable)entry.Value).ToString(null, CultureInfo.InvariantCulture)));
            }
        }
    }
}
