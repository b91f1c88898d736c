using LiteDB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime;

namespace GarreVex.Windows.Classes
{
    static class CompatibilityExtensions
    {
        #region Collection extension for splice function
        /// <summary>
        /// Removes count items at start, inserts objects there, and returns the removed items. For
        /// example, [a,b,c,d].Splice(1,2,x) leaves [a,x,d] and returns [b,c].
        /// </summary>
        public static List<T> Splice<T>(this List<T> input, int start, int count, params T[] objects) {
            List<T> deletedRange = input.GetRange(start, count);

            input.RemoveRange(start, count);
            input.InsertRange(start, objects);

            return deletedRange;
        }
        #endregion

        #region String extension for javaSubstring function
        public static string JavaSubstring(this string s, int begin, int end) {
            // The end index is exclusive: "hello".JavaSubstring(1,3) is "el". Throws when end is
            // less than begin.
            return s.Substring(begin, end-begin);
        }
        #endregion
    }

    /**
     * Class representing one diff operation.
     */
    public class Diff
    {
        public Operation operation;
        public string text;
        /**
         * Constructor.  Initializes the diff with the provided values.
         * @param operation One of INSERT, DELETE or EQUAL.
         * @param text The text being applied.
         */
        public Diff(Operation operation, string text)
        {
            // Construct a diff with the specified operation and text.
            this.operation = operation;
            this.text = text;
        }

        /**
         * Display a human-readable version of this Diff.
         * @return text version.
         */
        public override string ToString()
        {
            // Newlines are shown as a pilcrow, so each diff prints on one line.
            string prettyText = this.text.Replace('\n', '\u00b6');
            return "Diff(" + this.operation + ",\"" + prettyText + "\")";
        }
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null)
            {
                return false;
            }

            // If parameter cannot be cast to Diff return false.
            Diff p = obj as Diff;
            // The cast to object makes this a plain reference null check, bypassing any ==
            // overload.
            if ((object)p == null)
            {
                return false;
            }

            // Return true if the fields match:
            return (p.operation == this.operation) && (p.text == this.text);
        }
        /**
        * Is this Diff equivalent to another Diff?
        * @param obj Another Diff to compare against.
        * @return true or false.
        */
        public bool Equals(Diff obj)
        {
            // If parameter is null return false.
            if ((object)obj == null)
            {
                // Null never equals a diff.
                return false;
            }

            // Return true if the fields match:
            return (obj.operation == this.operation) && (obj.text == this.text);
        }

        public override int GetHashCode()
        {
            // Both compared fields feed the hash, so equal diffs produce equal hashes.
            return text.GetHashCode() ^ operation.GetHashCode();
        }
    }
}
