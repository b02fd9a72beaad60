/*
 * ScriptBaseDirectory names an Assets directory whose RelativePaths has no parent segments. Its
 * ParseObject hands the input segments back untouched and takes none for itself.
 */
using System.Collections.Generic;
using JALNOREL.Common.Resources;


namespace Jalnorel.UI.Framework.Services
{
    public class ScriptBaseDirectory : DirectoryResource
    {
        public ScriptBaseDirectory()
            : base("Assets")
        {

        }

        protected ScriptBaseDirectory(string name) : base(name)
        {

        }

        public override IEnumerable<string> RelativePaths
        {
            get { return new string[] { }; }
        }

        public override IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            return relativePaths;
        }
    }
}
