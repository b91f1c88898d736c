/*
 * Holds the settings a database container reads: the file path and optional password, which
 * GetConnectionString joins into a connection string, plus the type-to-table mapping, save and
 * overwrite flags, and the reconnect period. It also holds regex rules that gate file queries.
 * CanExecuteFileQuery allows a file id when no rules are set or when every rule matches. Otherwise
 * it lets the break-rule callback decide.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GarreVex.Windows.DataAccessLayer
{
    public class DataBaseConfig
    {

        public bool OnlySaveChangedObjects { get; set; } = true;
        public bool RespectAccessRestriction { get; private set; } = true;
        public string DataBaseConnectionName { get; private set; } = "None";
        Func<String, bool> FileQueryRuleBreakRequest;
        List<string> FileQueryRegexRules;

        /// <summary>
        /// A value of -1 turns the periodic reconnect off. Any other value is the period in
        /// seconds, so 5 means a reconnect every 5 seconds.
        /// </summary>
        public DataBaseConfig(string filePath, string password, string dataBaseConnectionName, int reconnectDbAfterSeconds = -1)
        {
            FilePath = filePath;
            Password = password;
            DataBaseConnectionName = dataBaseConnectionName;
            // Only the exact value -1 clears this flag, so 0 or -5 still set it to true.
            ResartConnectionPeriodically = reconnectDbAfterSeconds != -1;
            ReconnectDataBaseAfterSeconds = reconnectDbAfterSeconds;
        }
        public string FilePath { get; set; }
        internal string Password { get; set; }
        public Dictionary<Type, string> TypeTableNameMapping { get; set; }
        public bool EmptyStringToNull { get; set; }
        public bool PreventOverwrite { get; set; }
        public bool ResartConnectionPeriodically { get; set; }
        public int ReconnectDataBaseAfterSeconds { get; set; }

        public string GetConnectionString()
        {
            // Example: FilePath "data.db" with Password "pw" gives "Filename=data.db;
            // Password=pw", and a null Password leaves the password part out.
            var connectionString = "Filename=" + FilePath;
            if (Password != null)
            {
                connectionString += "; Password=" + Password;
            }
            return connectionString;
        }
        public void OverwriteAccessRestrictionRespect(bool respectAccessRestriction)
        {
            RespectAccessRestriction = respectAccessRestriction;
        }


        /// <summary>
        /// Replaces any earlier rules and callback, and passing null rules switches the check off
        /// again.
        /// </summary>
        public void ConfigureFileQueryRules(List<string> RegexRules, Func<string, bool> breakRuleRequest)
        {
            FileQueryRegexRules = RegexRules;
            FileQueryRuleBreakRequest = breakRuleRequest;
        }
        internal bool CanExecuteFileQuery(string fileId)
        {
            if (FileQueryRegexRules == null)
                return true;
            var hasMismatch = false;
            foreach (var rule in FileQueryRegexRules)
            {
                if (!Regex.IsMatch(fileId, rule))
                {
                    hasMismatch = true;
                    break;
                }
            }
            // Example: with rules ^a and x$, the id "abc" fails the second rule, so the result is
            // whatever the callback returns for "abc"; a null callback counts as refusal. An empty
            // rule list finds no mismatch and allows every id.
            return !hasMismatch || FileQueryRuleBreakRequest?.Invoke(fileId) == true;
        }
    }
}
