/*
 * Runs Program.exe under mono on sample PDFs and compares its captured standard output with the
 * expected patient details, with one direct check of MainClass.ExecuteCommand.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Program
{
    public class MainClassTests
    {
        private static string Run(string pdfPath)
        {
            // The path is wrapped in double quotes so a name with a space, such as lab report.pdf,
            // reaches the program as one argument.
            var processStartInfo = new ProcessStartInfo("mono", "Program.exe \"" + pdfPath + "\"");
            processStartInfo.RedirectStandardOutput = true;
            // Standard output can only be redirected when UseShellExecute is false.
            processStartInfo.UseShellExecute = false;
            var process = Process.Start(processStartInfo);
            return process.StandardOutput.ReadToEnd();
        }

        [Theory]
        [InlineData("report.pdf")]
        [InlineData("lab report.pdf")]
        public void PrintsThePatientDetailsOfAReport(string fileName)
        {
            // A new random folder lets report.pdf be copied under each test name without meeting
            // an earlier copy.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            string pdfPath = Path.Combine(folder, fileName);
            File.Copy("report.pdf", pdfPath);

            Assert.Equal(
                "\nName: DOE, JANE\nLab: 12345\nGender: F\nAge: 42\nDOB: 01/02/1980\n" +
                "Date Collected: 12/01/2026 08:15\nDate Received: 12/01/2026 10:40\nDate Completed: 12/02/2026 16:05\n",
                Run(pdfPath));
        }

        [Theory]
        [InlineData("no-patient.pdf", "Patient information could not be found in the supplied PDF.\n")]
        [InlineData("name-only.pdf", "\nName: DOE, JANE\n")]
        public void LeavesOutWhatIsMissingFromAReport(string fileName, string expected)
        {
            Assert.Equal(expected, Run(Path.GetFullPath(fileName)));
        }

        [Fact]
        public void ExecuteCommandReturnsWhatTheCommandPrints()
        {
            Assert.Equal("lab report\n", MainClass.ExecuteCommand("echo lab report"));
        }
    }
}
