/*
 * Copies every DLL found under the base directory's subfolders into a freshly emptied global
 * plugin bin folder, giving each DLL its own subfolder named after the file. It then loads each
 * copied assembly and registers it with the ASP.NET build manager so that compiled pages can
 * reference it. InitializePlugins does the copying and scanning, and Loader handles a single
 * assembly. The bin folder is rebuilt on every call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;
using System.Web.Compilation;
using JALNOREL.Common.Extension;
using JALNOREL.Common.Helper;
using JALNOREL.Common.Plugins;
using Jalnorel.UI.Framework.Services;

namespace Jalnorel.UI.Framework.Initialize
{
    public class PluginsInitialize
    {
        static void Loader(AssemblyName asmName)
        {
            try
            {
                Assembly assembly = Assembly.Load(asmName);
                BuildManager.AddReferencedAssembly(assembly);
            }
            catch (Exception ex)
            {
                // The exception is handed to FullExceptionMessage and not rethrown, so a plugin
                // that fails to load does not stop the others from loading.
                ex.FullExceptionMessage();
            }
        }

        public static void InitializePlugins()
        {
            var globalPlugins = new PluginPath(PluginService.PluginBinFolderName);

            var baseDir = new DirectoryInfo(PluginPath.BaseDirectory);
            var globalPluginsDir = new DirectoryInfo(globalPlugins.PhysicalPath);

            // The folder is deleted and then recreated, so copies left from an earlier run never
            // remain.
            DirectoryHelper.DeleteWithFiles(globalPlugins.PhysicalPath);
            Directory.CreateDirectory(globalPlugins.PhysicalPath);

            foreach (var dir in baseDir.GetDirectories())
            {
                foreach (var file in dir.GetFiles("*.dll", SearchOption.AllDirectories))
                {
                    try
                    {
                        string tempDir = Path.Combine(globalPlugins.PhysicalPath,
                                                      Path.GetFileNameWithoutExtension(file.Name));
                        // Copies are keyed by file name without its extension. If two plugin
                        // folders ship the same name, for example A/Common.dll and B/Common.dll,
                        // only the first one enumerated is copied.
                        if (Directory.Exists(tempDir))
                        {
                            continue;
                        }

                        var dirInfo = Directory.CreateDirectory(tempDir);
                        File.Copy(file.FullName, Path.Combine(dirInfo.FullName, file.Name), true);
                    }
                    catch (Exception)
                    {
                    }
                }
            }

            try
            {
                // The recursive search finds each copied DLL inside its own subfolder.
                foreach (var pluginDir in globalPluginsDir.GetFiles("*.dll", SearchOption.AllDirectories))
                {
                    try
                    {
                        // GetAssemblyName reads the assembly identity from the file. Loader then
                        // loads the assembly by that identity.
                        var assemblyName = AssemblyName.GetAssemblyName(pluginDir.FullName);
                        Loader(assemblyName);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            catch (ReflectionTypeLoadException ex)
            {

                var sb = new StringBuilder();

                foreach (var loaderException in ex.LoaderExceptions)
                {
                    sb.AppendLine(loaderException.Message);
                    if (loaderException is FileNotFoundException)
                    {
                        var exception = loaderException as FileNotFoundException;
                        if (!string.IsNullOrEmpty(exception.FusionLog))
                        {
                            sb.AppendLine("Fusion Log:");
                            sb.AppendLine(exception.FusionLog);
                        }
                    }
                    sb.AppendLine();
                }
                string errorMessage = sb.ToString();
            }
        }
    }

}
