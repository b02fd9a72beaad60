/*
 * Layout is a template kept under a Layouts folder, and its template engine scans the layout's
 * body for named positions. The engine is looked up from EngineName both for the default file
 * extension and for the position parser, so changing EngineName affects both. Setting Body to a
 * new value reparses the positions at once. Reading Positions parses the current Body lazily when
 * nothing has been found yet. LayoutPosition is the serializable record that each found position
 * ID becomes.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using JALNOREL.Common.Helper;
using Jalnorel.UI.Framework.View;


namespace Jalnorel.UI.Framework.Models.Templates
{
    public class Layout : Template
    {
        private string _fileExtension = string.Empty;
        private List<string> _plugins = new List<string>();
        private List<LayoutPosition> _positions = new List<LayoutPosition>();

        public Layout()
        {

        }
        public Layout(string templateName, string templateFolder) :
            base("Layouts")
        {
            TemplateName = templateName;
            TemplateFolder = templateFolder;
        }

        protected sealed override string TemplateName { get; set; }
        protected sealed override string TemplateFolder { get; set; }

        public override string TemplateFileVirutalPath
        {
            get
            {
                return HttpUtility.UrlDecode(UrlUtility.Combine(VirtualPath, TemplateFileName));
            }
        }

        /// <summary>
        /// Unlike the base template, the folder segment here is TemplateFolder rather than
        /// TemplateName, so BasePhysicalPath becomes root/Templates/TemplateFolder.
        /// </summary>
        public override IEnumerable<string> RelativePaths
        {
            get
            {
                return new[] { PathName, TemplateFolder };
            }
        }

        public override string FileExtension
        {
            get
            {
                // An empty or unset extension falls back to the engine's layout extension, so
                // TemplateFileName depends on EngineName until an extension is set.
                if (string.IsNullOrEmpty(_fileExtension))
                    return TemplateEngines.GetEngineByName(EngineName).GetFileExtensionForLayout();
                return _fileExtension;
            }
            set { _fileExtension = value; }
        }

        public List<string> Plugins
        {
            get { return _plugins; }
            set { _plugins = value; }
        }
        public override string Body
        {
            get { return base.Body; }
            set
            {
                // Assigning the same text again skips reparsing.
                if (base.Body != value)
                {
                    base.Body = value;
                    Parse(value);
                }
            }
        }


        public List<LayoutPosition> Positions
        {
            get
            {
                // An empty list triggers a parse on every read, so a layout with no positions
                // reads Body again each time.
                if (!_positions.Any())
                    Parse(Body);

                return _positions;
            }
        }

        private void Parse(string body)
        {
            // For a null or empty body the existing list is left unchanged.
            if (!string.IsNullOrEmpty(body))
            {
                var positions = TemplateEngines.GetEngineByName(EngineName).GetLayoutPositionParser().Parse(body);
                _positions = new List<LayoutPosition>();
                foreach (var position in positions)
                {
                    _positions.Add(new LayoutPosition
                    {
                        ID = position
                    });
                }
            }
        }
    }

    [DataContract]
    public class LayoutPosition
    {
        [DataMember(Order = 1)]
        public string ID { get; set; }
    }
}
