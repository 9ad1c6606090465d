// Stand-in helper, not part of any Aspose library: runs the outside programs (LibreOffice,
// pdftoppm) that do the stand-ins' work, in folders of the stand-in's own.
using System;
using System.Diagnostics;
using System.IO;

namespace Aspose
{
    internal static class ChildProcess
    {
        /// <summary>
        /// Writes input into a new folder as inputName, runs program there with the arguments made
        /// for that folder and returns the bytes of outputName; the folder is deleted afterwards.
        /// The program runs in a session of its own, killed whole when the waiting thread is
        /// aborted, so an aborted conversion stops and leaves no output.
        /// </summary>
        public static byte[] Run(byte[] input, string inputName, string program, Func<string, string> arguments, string outputName)
        {
            string folder = Path.Combine(Path.GetTempPath(), "aspose-standin-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                File.WriteAllBytes(Path.Combine(folder, inputName), input);
                ProcessStartInfo start = new ProcessStartInfo("setsid", program + " " + arguments(folder));
                start.UseShellExecute = false;
                start.WorkingDirectory = folder;
                Process process = Process.Start(start);
                try
                {
                    process.WaitForExit();
                }
                finally
                {
                    if (!process.HasExited)
                    {
                        Process.Start("kill", "-KILL -- -" + process.Id).WaitForExit();
                    }
                }
                // A program that could not read the input makes no output, so this throws.
                return File.ReadAllBytes(Path.Combine(folder, outputName));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>
        /// Converts input (named by its extension, such as ".docx") with LibreOffice to target,
        /// which is an extension optionally followed by ":filter:options", with a fresh profile.
        /// </summary>
        public static byte[] LibreOffice(byte[] input, string extension, string target)
        {
            return Run(input, "source" + extension, "soffice",
                folder => "--headless -env:UserInstallation=file://" + folder + "/profile --convert-to '" + target + "' --outdir out source" + extension,
                "out/source." + target.Split(':')[0]);
        }

        /// <summary>
        /// The LibreOffice target for a PDF through the given export filter: JPEG quality, and
        /// comments exported as PDF notes or not.
        /// </summary>
        public static string PdfTarget(string filter, int jpegQuality, bool exportNotes)
        {
            return "pdf:" + filter + ":{\"ExportNotes\":{\"type\":\"boolean\",\"value\":\"" + exportNotes.ToString().ToLower()
                + "\"},\"Quality\":{\"type\":\"long\",\"value\":\"" + jpegQuality + "\"}}";
        }
    }
}
