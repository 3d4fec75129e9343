using System.Collections;
using System.Collections.Generic;

namespace BelleBex.Util {
    /// <summary>
    /// Additional extensions to MiniJSON
    /// </summary>
    public static class MiniJsonExtensions {

        public static string toJson(this Hashtable obj) {
            return MiniJSON.jsonEncode(obj);
        }

        public static string toJson(this Dictionary<string, string> obj) {
            return MiniJSON.jsonEncode(obj);
        }

        /// <summary>
        /// Returns null when the decoded JSON is not an array, so callers must check the result.
        /// </summary>
        public static ArrayList arrayListFromJson(this string json) {
            return MiniJSON.jsonDecode(json) as ArrayList;			
        }

        /// <summary>
        /// Returns null when the decoded JSON is not an object.
        /// </summary>
        public static Hashtable hashtableFromJson(this string json) {

            return MiniJSON.jsonDecode(json) as Hashtable;
        }

        /// <summary>
        /// Deep merge into thisObj: nested Hashtables merge key by key, any other source value
        /// replaces the destination. Keys only in thisObj stay untouched.
        /// </summary>
        public static void merge(this Hashtable thisObj, Hashtable sourceJson) {
            foreach (DictionaryEntry entry in sourceJson) {
                if (entry.Value is Hashtable) {
                    object destEntry = thisObj[entry.Key];
                    if (destEntry is Hashtable) {
                        // we have two Hashtables. Merge at key-level 
                        merge((Hashtable)destEntry, (Hashtable)entry.Value);
                    } else {
                        // the sourceJson object contains a Hastable at this key-level but not this, thisObj. This is a conflict.
                        // we choose the more detailed object as the "merge"
                        thisObj[entry.Key] = entry.Value;
                    }
                } else { 
                    // for non-hashtale values, simply overwrite.
                    thisObj[entry.Key] = entry.Value;
                }
            }
        }
    }
}
