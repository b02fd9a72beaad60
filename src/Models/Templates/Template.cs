/*
 * Template is the base for engine-rendered templates kept under a CMS root, which is found through
 * the MVC DependencyResolver. Its physical folder is that root joined with RelativePaths, and its
 * file name is TemplateName plus a FileExtension that subclasses supply. Body is read from that
 * file on first demand and then cached. EngineName falls back to Razor when it is unset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Resources;
using System.Web;
using System.Web.Mvc;
using Jalnorel.UI.Framework.Common.Runtime;


namespace Jalnorel.UI.Framework.Models.Templates
{
    public abstract class Template : DirectoryResource
    {
        public const string PathName = "Templates";

        private string _body;
        private string _engineName;

        protected Template()
        {
        }

        protected Template(string templateName)
            : base(templateName)
        {
        }

        public static string RootBasePhysicalPath
        {
            // Resolved on every read, so an IBaseDir service must be registered before any path is
            // built.
            get { return DependencyResolver.Current.GetService<IBaseDir>().CmsPhysicalPath; }
        }

        public override IEnumerable<string> RelativePaths
        {
            get
            {
                return new[] {PathName, TemplateName};
            }
        }

        protected abstract string TemplateName { get; set; }
        protected abstract string TemplateFolder { get; set; }
        public abstract string FileExtension { get; set; }

        public string EngineName
        {
            get
            {
                // A null or empty name means the Razor engine.
                if (string.IsNullOrEmpty(_engineName))
                    return "Razor";
                return _engineName;
            }
            set { _engineName = value; }
        }

        public virtual string PhysicalTemplateFileName
        {
            get { return Path.Combine(PhysicalPath, TemplateFileName); }
        }

        public virtual string TemplateFileName
        {
            get { return TemplateName + FileExtension; }
        }

        public virtual string TemplateFileVirutalPath
        {
            get
            {
                return HttpUtility.UrlDecode(UrlUtility.Combine(VirtualPath, TemplateFileName));
            }
        }

        public virtual string Body
        {
            get
            {
                // An empty cached body counts as unread, so an empty file is read again on each
                // access.
                if (string.IsNullOrEmpty(_body))
                {
                    try
                    {
                        // A failed read is swallowed, Body stays null, and the next read tries
                        // again.
                        _body = FileHelper.ReadAsString(PhysicalTemplateFileName);
                    }
                    catch (Exception)
                    {

                    }
                }


                return _body;
            }
            set { _body = value; }
        }

        public override string BasePhysicalPath
        {
            // For example, with RelativePaths Templates and Main, the folder is
            // root/Templates/Main.
            get { return Path.Combine(RootBasePhysicalPath, Path.Combine(RelativePaths.ToArray())); }
        }

        public override IEnumerable<string> ParseObject(IEnumerable<string> relativePaths)
        {
            var paths = relativePaths as IList<string> ?? relativePaths.ToList();
            // Trace: for the segments a, Templates, Main, Layouts, Home, Name becomes Home and a,
            // Templates is returned. Fewer than four segments give an empty result, and an empty
            // input throws from Last.
            Name = paths.Last();
            return paths.Take(paths.Count() - 3);
        }

        public override bool Exists()
        {
            // Checks for the template file itself, not its folder.
            return File.Exists(PhysicalTemplateFileName);
        }
    }
}
