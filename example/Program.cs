/*
 * Converts one source file to PDF from the command line through the service interface: it tries
 * the licence, sets the source, applies optional resolution and JPEG quality, then transforms with
 * the read-only and comment-removal flags. A failed licence is only reported and the run goes on;
 * a failed source or transform prints the service's error code and text and exits with 1.
 */
using System;
using WXFD2P;

namespace WXFD2P.Example
{
    /// <summary>
    /// Does a COM client's part: creates the service, initializes the licence, then converts one
    /// file. Ctrl+C while it converts calls Abort.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: WXFD2P.Example.exe SOURCE OUTPUT.pdf [--readonly] [--remove-comments] [--resolution DPI] [--quality 0-100]");
                return 2;
            }
            WXFD2PInterface service = new WXFD2PService();
            bool licensed = service.InitLicense();
            // The error is printed here because a later successful step could overwrite the
            // service's error state.
            Console.WriteLine("InitLicense: " + licensed + (licensed ? "" : " (" + service.GetErrorCode() + ": " + service.GetErrorDescription() + ")"));

            bool done = service.SetSourceFile(args[0]);
            if (done)
            {
                int at = Array.IndexOf(args, "--resolution");
                // An index of 0 or 1 would be the source or output path, so a path spelled like a
                // flag is not taken as the option.
                if (at >= 2)
                {
                    service.SetPDFResolution(int.Parse(args[at + 1]));
                }
                at = Array.IndexOf(args, "--quality");
                if (at >= 2)
                {
                    service.SetJPEGQuality(int.Parse(args[at + 1]));
                }
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Cancelling keeps the process alive, so Transform can return false after
                    // Abort and the error below is printed with exit code 1.
                    e.Cancel = true;
                    service.Abort();
                };
                done = service.Transform(args[1], Array.IndexOf(args, "--readonly") >= 2, Array.IndexOf(args, "--remove-comments") >= 2);
            }
            // done is false when either SetSourceFile or Transform failed; the reported error
            // comes from whichever failed.
            if (!done)
            {
                Console.Error.WriteLine("Error " + service.GetErrorCode() + ": " + service.GetErrorDescription());
                return 1;
            }
            Console.WriteLine("Wrote " + args[1]);
            return 0;
        }
    }
}
