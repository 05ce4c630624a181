/*
 * Runs the updater as a separate process through UpdaterProcess.Run and checks its output and exit
 * code when arguments are absent, name no file, or point at a camera that does not answer. The
 * asserted exit codes are 1 for no arguments or a refused connection, and 2 for a missing package.
 */
using System.IO;
using Xunit;

namespace RayfinControl.Tests
{
    [Collection("adb")]
    public class UpdaterArgumentsTests
    {
        [Fact]
        public void NoArgumentsExitsWithOne()
        {
            // Run pairs this input with an empty prompt, so "x" is typed as soon as any output
            // appears, and standard input then closes.
            UpdaterProcess run = UpdaterProcess.Run("x");

            Assert.Contains("This utility will update Rayfin to version R7", run.Output);
            Assert.Contains("No arguments provided", run.Output);
            Assert.Equal(1, run.ExitCode);
        }

        [Fact]
        public void MissingPackageExitsWithTwo()
        {
            UpdaterProcess run = UpdaterProcess.Run(string.Empty, Path.Combine(Path.GetTempPath(), "no-such-package.rayfin"), "127.0.0.3");

            Assert.Contains("Invalid file: Does not exist", run.Output);
            Assert.Equal(2, run.ExitCode);
        }

        [Fact]
        public void RomForAnUnreachableCameraIsReadThenRefused()
        {
            string rom = Path.Combine(Directory.CreateTempSubdirectory().FullName, "rom.rayfin");
            CameraStandIn.MakeZip(rom, ("META-INF/firmware.txt", "{\n\"description\": \"R7\",\n\"deviceType\": \"rayfin-android-4.1.2\"\n}\n"));

            UpdaterProcess run = UpdaterProcess.Run("Y\n", rom, "127.0.0.3");

            Assert.Contains("Rom detected \"R7\" for device type rayfin-android-4.1.2", run.Output);
            Assert.Contains("Unable to connect to Rayfin camera at 127.0.0.3", run.Output);
            Assert.Equal(1, run.ExitCode);
        }

        [Fact]
        public void AppFirmwareAndFolderForAnUnreachableCameraEachFail()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            string apk = Path.Combine(folder, "Rayfin.apk");
            CameraStandIn.MakeZip(apk, ("lib/arm64-v8a/libcamera.so", "native"));
            File.WriteAllText(Path.Combine(folder, "teensy.deb"), ":00000001FF\n");

            UpdaterProcess run = UpdaterProcess.Run(string.Empty, apk, Path.Combine(folder, "teensy.deb"), Directory.CreateDirectory(Path.Combine(folder, "RayfinTools")).FullName, "127.0.0.3");

            // Splitting on the message and subtracting one counts its occurrences: three means one
            // failure each for the app, the firmware file and the folder.
            Assert.Equal(3, run.Output.Split("Failed to update: Can't connect to the R7 at the following address -> 127.0.0.3").Length - 1);
        }
    }
}
