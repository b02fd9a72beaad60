/*
 * Tests the template model. A Layout is resolved against the example site folder, its body is read
 * from disk, and its position IDs are parsed from calls in the markup. Themes, style files and
 * layouts share segment-based path parsing, which is tested directly. The plugin directory
 * managers under Modules/Plugins are tested with folders the test creates and removes. The site
 * root for layouts comes from a TestResolver given an IBaseDir that holds only the physical path.
 */
using System;
using System.IO;
using System.Linq;
using Jalnorel.UI.Framework.Common.Runtime;
using Jalnorel.UI.Framework.Models.Templates;
using Jalnorel.UI.Framework.Services;
using Xunit;

namespace Jalnorel.UI.Framework.Tests
{
    public class TemplateTests
    {
        [Fact]
        public void LayoutReadsItsFileUnderTheTemplateFolderAndParsesItsPositions()
        {
            var site = FindExampleSite();
            // Inside this block the example site is the physical root that layouts resolve
            // against, and the resolver is disposed when the block ends.
            using (new TestResolver(new SiteDir(site)))
            {
                var layout = new Layout("Home", "Default");
                var file = Path.Combine(site, "Templates", "Default", "Layouts", "Home.cshtml");

                Assert.Equal(file, layout.PhysicalTemplateFileName);
                Assert.Equal("~/Templates/Default/Layouts/Home.cshtml", layout.TemplateFileVirutalPath);
                Assert.True(layout.Exists());
                Assert.Equal(File.ReadAllText(file), layout.Body);
                // Positions come from the first argument of each Position call in the body.
                Assert.Equal(new[] { "header", "main", "side" }, layout.Positions.Select(p => p.ID));

                // Setting Body parses the positions again. A second call with the same ID, even
                // one with an extra argument, still gives one entry.
                layout.Body = "@Html.FrontHtml().Position(\"top\") @Html.FrontHtml().Position(\"top\", \"x\")";
                Assert.Equal(new[] { "top" }, layout.Positions.Select(p => p.ID));

                var missing = new Layout("Nothing", "Default");
                Assert.False(missing.Exists());
                // A layout whose file is missing gives a null body and no positions instead of
                // throwing.
                Assert.Null(missing.Body);
                Assert.Empty(missing.Positions);
            }
        }

        [Fact]
        public void ThemeStyleAndTemplatePathsAreParsedFromTheirSegments()
        {
            var root = AppDomain.CurrentDomain.BaseDirectory;
            // StyleFile splits the physical path into the file name, the theme folder before it,
            // and a virtual path rooted at ~/Themes.
            var style = new StyleFile(Path.Combine(root, "Themes", "Blue", "site.css"));
            Assert.Equal("site.css", style.Name);
            Assert.Equal("Blue", style.Theme.Name);
            Assert.Equal("~/Themes/Blue/site.css", style.VirtualPath);
            Assert.Equal(Path.Combine(root, "Themes", "Blue", "site.css"), style.PhysicalPath);

            // The last "Themes" (any case) marks the theme; what lies past the theme's folder is dropped.
            var theme = new Theme();
            // ParseObject returns the segments before the marker, here only x, and takes the theme
            // name from the segment after it.
            Assert.Equal(new[] { "x" }, theme.ParseObject(new[] { "x", "themes", "Red", "css" }));
            Assert.Equal("Red", theme.Name);
            var file = new ThemeFile();
            Assert.Equal(new[] { "x" }, file.ParseObject(new[] { "x", "Themes", "Red", "a.css" }));
            Assert.Equal("~/Themes/Red/a.css", file.VirtualPath);

            var layout = new Layout();
            // For a layout the marker is Templates and the name is the last segment. The Layouts
            // segment is not returned with the leading segments.
            Assert.Equal(new[] { "a" }, layout.ParseObject(new[] { "a", "Templates", "Layouts", "Home" }));
            Assert.Equal("Home", layout.Name);
        }

        [Fact]
        public void PluginDirectoriesAreListedWithoutHiddenOnesAndAMissingOneHasNone()
        {
            var modules = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules");
            // Modules may already exist, so the finally block deletes it only if this test created
            // it.
            var hadModules = Directory.Exists(modules);
            var plugins = Path.Combine(modules, "Plugins");
            Directory.CreateDirectory(Path.Combine(plugins, "Issue7Plugin", "Views", "Shared"));
            Directory.CreateDirectory(Path.Combine(plugins, "Issue7Plugin", ".cache"));
            // A dot-prefixed plugin folder, along with a dot-prefixed folder inside the plugin,
            // checks that hidden entries are skipped.
            Directory.CreateDirectory(Path.Combine(plugins, ".Issue7Hidden"));
            try
            {
                var names = new PluginDirectoryManager().GetDirectories().Select(d => d.Name).ToList();
                Assert.Contains("Issue7Plugin", names);
                Assert.DoesNotContain(".Issue7Hidden", names);

                var items = new PluginItemManager("Issue7Plugin");
                // At the plugin root only Views is listed, because .cache is hidden. Below Views,
                // paths are given as virtual paths under ~/Modules/Plugins.
                Assert.Equal(new[] { "Views" }, items.GetDirectories("").Select(d => d.Name));
                Assert.Equal(new[] { "~/Modules/Plugins/Issue7Plugin/Views/Shared" }, items.GetDirectories("Views").Select(d => d.VirtualPath));
                Assert.True(items.IsDirectoryExists("Views", "Shared"));
                Assert.False(items.IsDirectoryExists("Views", "Nothing"));

                // A plugin with no folder gives an empty list rather than an exception.
                Assert.Empty(new PluginItemManager("Issue7Missing").GetDirectories(""));
            }
            finally
            {
                Directory.Delete(Path.Combine(plugins, "Issue7Plugin"), true);
                Directory.Delete(Path.Combine(plugins, ".Issue7Hidden"), true);
                if (!hadModules) Directory.Delete(modules, true);
            }
        }

        /// <summary>
        /// example/site, found upwards from the test's output folder.
        /// </summary>
        private static string FindExampleSite()
        {
            // Walks up the parent folders from the output folder until example/site is found, and
            // throws once it has passed the root.
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var site = Path.Combine(dir.FullName, "example", "site");
                if (Directory.Exists(site)) return site;
            }
            throw new DirectoryNotFoundException("example/site");
        }

        private class SiteDir : IBaseDir
        {
            public SiteDir(string path)
            {
                CmsPhysicalPath = path;
            }

            public string CmsPhysicalPath { get; }
        }
    }
}
