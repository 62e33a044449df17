/*
 * Extracts patient and lab details from a PDF named on the command line and prints them to the
 * console. Main rebuilds the arguments into one argument string, runs pdftotext.exe from the
 * program's own folder through ExecuteCommand, and reads the text it writes to standard output.
 * Each field is cut from that text by finding a label with IndexOf and taking either the span up
 * to a later label or a fixed number of characters after it. The name field gates the rest:
 * without it no other field is searched and a not-found message is printed.
 */
using System;
using System.IO;
using System.Reflection;
using System.Diagnostics;

namespace Program
{
    public class MainClass
    {
        private static void Main(string[] Args)
        {
            // Arguments are joined back with single spaces, and any argument holding a space is
            // wrapped in double quotes so it stays one argument for the tool; for example the two
            // arguments a.pdf and my file.pdf become a.pdf "my file.pdf".
            string pdfPath = string.Empty;
            int numArgs = 0;

            while (numArgs < Args.Length)
            {
                if (Args[numArgs].Contains(" "))
                {
                    pdfPath = pdfPath + "\"" + Args[numArgs] + "\"";
                }
                else
                {
                    pdfPath += Args[numArgs];
                }

                if (numArgs < Args.Length - 1)
                {
                    pdfPath += " ";
                }

                numArgs++;
            }

            // The tool is looked up beside the running assembly, not on the PATH or in the working
            // directory, and the backslash join assumes a Windows path.
            string app = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location
            );

            // The extra arguments follow the user's ones, so " -layout -" comes after the PDF
            // path; the trailing dash names the output, which this program reads back from
            // standard output.
            string output = ExecuteCommand(
                app + "\\pdftotext.exe", pdfPath + " -layout -"
            );

            // IndexOf gives -1 when a label is missing, and start stays -1. Then, or when end is -1
            // or lies before start, Substring throws and the catch leaves the field empty.
            int startName = output.IndexOf(" PATIENT: ");
            startName = startName < 0 ? -1 : startName + " PATIENT: ".Length;
            int endName = output.IndexOf(" DOCTOR: ");
            string name = string.Empty;
            try
            {
                // Only the first PATIENT and DOCTOR labels are used. With output " PATIENT: AB CD
                // DOCTOR: ...", startName is 0 + 10 = 10 and endName is 15, so Substring(10, 5)
                // gives "AB CD".
                name = output.Substring(startName, endName - startName).Trim();
            }
            catch { }

            // An empty name, including when the tool failed and output is empty, skips every other
            // field.
            if (! string.IsNullOrEmpty(name))
            {
                // Lab uses the same span rule as name, ending at the first " CLIENT #: " label.
                int startLab = output.IndexOf(" LAB #: ");
                startLab = startLab < 0 ? -1 : startLab + " LAB #: ".Length;
                int endLab = output.IndexOf(" CLIENT #: ");
                string lab = string.Empty;
                try
                {
                    lab = output.Substring(startLab, endLab - startLab).Trim();
                }
                catch { }

                int startSex = output.IndexOf(" SEX: ");
                startSex = startSex < 0 ? -1 : startSex + " SEX: ".Length;
                // Sex and age take a fixed window of 10 characters after the label rather than
                // looking for an end label, and Trim removes only surrounding whitespace. If the
                // label is missing, startSex is -1 and Substring(-1, 10) throws; if fewer than 10
                // characters follow the label, Substring also throws, so the field stays empty.
                int endSex = startSex + 10;
                string sex = string.Empty;
                try
                {
                    sex = output.Substring(startSex, endSex - startSex).Trim();
                }
                catch { }

                int startAge = output.IndexOf(" AGE: ");
                startAge = startAge < 0 ? -1 : startAge + " AGE: ".Length;
                int endAge = startAge + 10;
                string age = string.Empty;
                try
                {
                    age = output.Substring(startAge, endAge - startAge).Trim();
                }
                catch { }

                int startDob = output.IndexOf(" DOB: ");
                startDob = startDob < 0 ? -1 : startDob + " DOB: ".Length;
                // DOB and the three dates below use a 16-character window, with the same empty
                // result when the label is missing or too near the end of the text.
                int endDob = startDob + 16;
                string dob = string.Empty;
                try
                {
                    dob = output.Substring(startDob, endDob - startDob).Trim();
                }
                catch { }

                // The date labels have no leading space, so they also match at the very start of a
                // line.
                int startCollected = output.IndexOf("Date Collected: ");
                startCollected = startCollected < 0 ? -1 : startCollected + "Date Collected: ".Length;
                int endCollected = startCollected + 16;
                string dateCollected = string.Empty;
                try
                {
                    dateCollected = output.Substring(startCollected, endCollected - startCollected).Trim();
                }
                catch { }

                int startReceived = output.IndexOf("Date Received: ");
                startReceived = startReceived < 0 ? -1 : startReceived + "Date Received: ".Length;
                int endReceived = startReceived + 16;
                string dateReceived = string.Empty;
                try
                {
                    dateReceived = output.Substring(startReceived, endReceived - startReceived).Trim();
                }
                catch { }

                int startCompleted = output.IndexOf("Date Completed: ");
                startCompleted = startCompleted < 0 ? -1 : startCompleted + "Date Completed: ".Length;
                int endCompleted = startCompleted + 16;
                string dateCompleted = string.Empty;
                try
                {
                    dateCompleted = output.Substring(startCompleted, endCompleted - startCompleted).Trim();
                }
                catch { }

                // A blank line precedes the fields, and each field is printed only when it was
                // found and is non-empty, in a fixed order.
                System.Console.Write("\n");
                if (! string.IsNullOrEmpty(name))
                {
                    System.Console.Write(string.Format("Name: {0}\n", name));
                }
                if (! string.IsNullOrEmpty(lab))
                {
                    System.Console.Write(string.Format("Lab: {0}\n", lab));
                }
                if (! string.IsNullOrEmpty(sex))
                {
                    System.Console.Write(string.Format("Gender: {0}\n", sex));
                }
                if (! string.IsNullOrEmpty(age))
                {
                    System.Console.Write(string.Format("Age: {0}\n", age));
                }
                if (! string.IsNullOrEmpty(dob))
                {
                    System.Console.Write(string.Format("DOB: {0}\n", dob));
                }
                if (! string.IsNullOrEmpty(dateCollected))
                {
                    System.Console.Write(string.Format("Date Collected: {0}\n", dateCollected));
                }
                if (! string.IsNullOrEmpty(dateReceived))
                {
                    System.Console.Write(string.Format("Date Received: {0}\n", dateReceived));
                }
                if (! string.IsNullOrEmpty(dateCompleted))
                {
                    System.Console.Write(string.Format("Date Completed: {0}\n", dateCompleted));
                }
            }
            else
            {
                System.Console.Write("Patient information could not be found in the supplied PDF.\n");
            }
        }

        /// <summary>
        /// Runs a whole command line through cmd with /c and returns its standard output; any
        /// exception returns an empty string without a message.
        /// </summary>
        public static string ExecuteCommand(string command)
        {
            try
            {
                var processStartInfo = new ProcessStartInfo("cmd", "/c" + command);
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                // ReadToEnd blocks until the process closes its standard output, so the call waits
                // for the command to finish writing.
                return process.StandardOutput.ReadToEnd();
            }
            catch
            {
                return string.Empty;
            }
        }

        private static string ExecuteCommand(string fileName, string arguments)
        {
            try
            {
                // The file is started directly with no shell, so the arguments string is passed as
                // is and relies on the quoting Main applied.
                var processStartInfo = new ProcessStartInfo(fileName, arguments);
                processStartInfo.RedirectStandardOutput = true;
                processStartInfo.UseShellExecute = false;
                processStartInfo.CreateNoWindow = true;
                var process = new Process();
                process.StartInfo = processStartInfo;
                process.Start();
                // Only standard output is redirected, so the tool's own error messages go straight
                // to this console's error stream.
                return process.StandardOutput.ReadToEnd();
            }
            catch (Exception e)
            {
                // Any failure to start or read the process is shown, and yields an empty string,
                // which Main reports as no patient found.
                System.Console.Error.Write(string.Format("{0}\n", e.Message));
                return string.Empty;
            }
        }
    }
}
