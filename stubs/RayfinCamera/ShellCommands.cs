// Stand-in for the Rayfin camera (an Android device): the commands its shell runs, each doing the real work on the camera folder.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

namespace RayfinCamera
{
    public class ShellCommands
    {
        private readonly CameraState state;

        public ShellCommands(CameraState state)
        {
            this.state = state;
        }

        public int Run(List<string> argv, byte[] input, Stream stdout, Stream stderr)
        {
            string name = Path.GetFileName(argv[0]);
            List<string> args = argv.Skip(name == "busybox" && argv.Count > 1 ? 2 : 1).ToList();
            name = name == "busybox" && argv.Count > 1 ? argv[1] : name;
            List<string> paths = args.Where(a => !a.StartsWith("-")).ToList();
            string flags = string.Concat(args.Where(a => a.StartsWith("-")));
            try
            {
                switch (name)
                {
                    case "echo":
                        return Echo(args, stdout);
                    case "sed":
                        return this.Sed(paths, input, stdout, stderr);
                    case "ls":
                        // ls lists / when given no path, prints bare names without dot entries and
                        // ignores flags such as -l, unlike ls on a device.
                        return this.ForEach(name, paths.Count > 0 ? paths : new List<string> { "/" }, stderr, true, (path, file) => Write(stdout, File.Exists(file)
                            ? path + "\n"
                            : string.Concat(Directory.GetFileSystemEntries(file).Select(Path.GetFileName).Where(n => !n.StartsWith(".")).OrderBy(n => n, StringComparer.Ordinal).Select(n => n + "\n"))));
                    case "cat":
                        stdout.Write(paths.Count == 0 ? input : new byte[0]);
                        return this.ForEach(name, paths, stderr, false, (path, file) => stdout.Write(File.ReadAllBytes(file)));
                    case "md5sum":
                        return this.ForEach(name, paths, stderr, false, (path, file) => Write(stdout, Convert.ToHexStringLower(MD5.HashData(File.ReadAllBytes(file))) + "  " + path + "\n"));
                    case "mkdir":
                        // mkdir creates missing parents and succeeds on an existing folder even
                        // without -p, where the device's mkdir would fail.
                        paths.ForEach(p => Directory.CreateDirectory(this.state.Map(p)));
                        return 0;
                    case "cp":
                        // cp copies only the first path to the last one, so extra sources and -r
                        // are ignored and a folder source gives an error.
                        return this.ForEach(name, paths.Take(1).ToList(), stderr, false, (path, file) => File.Copy(file, this.Target(file, paths.Last()), true));
                    case "chmod":
                        // chmod only checks that each path exists and changes no permissions.
                        return this.ForEach(name, paths.Skip(1).ToList(), stderr, true, (path, file) => { });
                    case "rm":
                        return this.ForEach(name, paths, flags.Contains('f') ? null : stderr, flags.Contains('r') || flags.Contains('R'), (path, file) =>
                        {
                            if (Directory.Exists(file))
                            {
                                Directory.Delete(file, true);
                            }
                            else
                            {
                                File.Delete(file);
                            }
                        });
                    case "grep":
                        return this.Grep(paths, input, stdout);
                    case "getprop":
                        return this.GetProp(paths, stdout);
                    case "setprop":
                        return this.SetProp(paths);
                    case "reboot":
                        this.state.RecordReboot(string.Join(" ", paths));
                        return 0;
                    case "sm":
                        return this.Storage(paths, stdout, stderr);
                    case "unzip":
                        return this.Unzip(args, stdout, stderr);
                    case "python3":
                        return this.Python(args, input, stdout);
                    default:
                        Write(stderr, "sh: " + argv[0] + ": not found\n");
                        return 127;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is Win32Exception)
            {
                Write(stderr, name + ": " + e.Message.Replace(this.state.Root, string.Empty) + "\n");
                return 1;
            }
        }

        private static void Write(Stream stream, string text)
        {
            stream.Write(Encoding.UTF8.GetBytes(text));
        }

        private static int Echo(List<string> args, Stream stdout)
        {
            int k = args.TakeWhile(a => Regex.IsMatch(a, "^-[ne]+$")).Count();
            string flags = string.Concat(args.Take(k));
            string text = Encoding.Latin1.GetString(Encoding.UTF8.GetBytes(string.Join(" ", args.Skip(k)) + (flags.Contains('n') ? string.Empty : "\n")));
            if (flags.Contains('e'))
            {
                text = Regex.Replace(text, @"\\(x[0-9a-fA-F]{1,2}|[ntr\\])", m => m.Value[1] switch
                {
                    'x' => ((char)Convert.ToByte(m.Value.Substring(2), 16)).ToString(),
                    'n' => "\n",
                    't' => "\t",
                    'r' => "\r",
                    _ => "\\",
                });
            }

            stdout.Write(Encoding.Latin1.GetBytes(text));
            return 0;
        }

        private int ForEach(string name, List<string> paths, Stream stderr, bool folders, Action<string, string> action)
        {
            int status = 0;
            foreach (string path in paths)
            {
                string file = this.state.Map(path);
                if (File.Exists(file) || (folders && Directory.Exists(file)))
                {
                    action(path, file);
                    continue;
                }

                status = stderr == null ? status : 1;
                stderr?.Write(Encoding.UTF8.GetBytes(name + ": " + path + (Directory.Exists(file) ? ": Is a directory\n" : ": No such file or directory\n")));
            }

            return status;
        }

        private string Target(string source, string destination)
        {
            string target = this.state.Map(destination);
            return Directory.Exists(target) ? Path.Combine(target, Path.GetFileName(source)) : target;
        }

        private int Sed(List<string> paths, byte[] input, Stream stdout, Stream stderr)
        {
            Match script = Regex.Match(paths.FirstOrDefault() ?? string.Empty, @"^(\d+)p$");
            if (!script.Success)
            {
                // Only an Np script is accepted, and it prints just line N with or without -n,
                // where sed prints every line plus line N again when -n is absent.
                Write(stderr, "sed: only -n Np is supported\n");
                return 1;
            }

            int number = int.Parse(script.Groups[1].Value);
            Action<string, string> print = (path, file) =>
            {
                string[] lines = Encoding.UTF8.GetString(path == null ? input : File.ReadAllBytes(file)).Split('\n');
                Write(stdout, number >= 1 && number <= lines.Length && (number < lines.Length || lines[^1].Length > 0) ? lines[number - 1] + "\n" : string.Empty);
            };
            if (paths.Count == 1)
            {
                print(null, null);
                return 0;
            }

            return this.ForEach("sed", paths.Skip(1).ToList(), stderr, false, print);
        }

        private int Grep(List<string> paths, byte[] input, Stream stdout)
        {
            string pattern = paths.FirstOrDefault() ?? string.Empty;
            string text = Encoding.UTF8.GetString(input);
            List<string> lines = (text.EndsWith('\n') ? text[..^1] : text).Split('\n')
                .Where(l => l.Contains(pattern) || Regex.IsMatch(l, pattern)).ToList();
            lines.ForEach(l => Write(stdout, l + "\n"));
            return lines.Count > 0 ? 0 : 1;
        }

        private List<string> Properties()
        {
            string file = this.state.Map("/system/build.prop");
            return File.Exists(file) ? File.ReadAllLines(file).ToList() : new List<string>();
        }

        private int GetProp(List<string> paths, Stream stdout)
        {
            List<string[]> properties = this.Properties().Where(l => !l.TrimStart().StartsWith("#") && l.Contains('='))
                .Select(l => l.Split('=', 2).Select(p => p.Trim()).ToArray()).ToList();
            if (paths.Count == 0)
            {
                properties.ForEach(p => Write(stdout, "[" + p[0] + "]: [" + p[1] + "]\n"));
                return 0;
            }

            Write(stdout, properties.LastOrDefault(p => p[0] == paths[0])?[1] + "\n");
            return 0;
        }

        private int SetProp(List<string> paths)
        {
            List<string> lines = this.Properties().Where(l => !l.Contains('=') || l.Split('=', 2)[0].Trim() != paths[0]).ToList();
            // setprop rewrites build.prop in the camera folder, where setprop on a device changes
            // the running property and leaves build.prop alone.
            lines.Add(paths[0] + "=" + paths[1]);
            string file = this.state.Map("/system/build.prop");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, lines);
            return 0;
        }

        private int Storage(List<string> paths, Stream stdout, Stream stderr)
        {
            string disk = this.state.Disk;
            string verb = paths.FirstOrDefault();
            if (verb == "list-disks" || verb == "list-volumes")
            {
                Write(stdout, verb == "list-disks"
                    ? (disk != "none" ? "disk:179,64\n" : string.Empty)
                    : "emulated mounted null\n"
                        + (disk is "public" or "mixed" ? "public:179,65 mounted " + this.state.VolumeId + "\n" : string.Empty)
                        + (disk is "private" or "mixed" ? "private:179,66 mounted null\n" : string.Empty));
                return 0;
            }

            if (verb != "partition" || paths.Count < 3 || !(paths[2] is "public" or "private" or "mixed") || disk == "none" || paths[1] != "disk:179,64")
            {
                Write(stderr, "Error: sm " + string.Join(" ", paths) + ": unknown command or disk\n");
                return 1;
            }

            string volume = Path.Combine(this.state.MediaFolder, this.state.VolumeId);
            if (Directory.Exists(volume))
            {
                Directory.Delete(volume, true);
            }

            if (paths[2] != "private")
            {
                Directory.CreateDirectory(volume);
            }

            this.state.Disk = paths[2];
            return 0;
        }

        private int Unzip(List<string> args, Stream stdout, Stream stderr)
        {
            int p = args.IndexOf("-p");
            if (p < 0 || p + 2 >= args.Count)
            {
                Write(stderr, "usage: unzip -p FILE.zip ENTRY\n");
                return 1;
            }

            return this.ForEach("unzip", new List<string> { args[p + 1] }, stderr, false, (path, file) =>
            {
                using (ZipArchive archive = ZipFile.OpenRead(file))
                {
                    ZipArchiveEntry entry = archive.GetEntry(args[p + 2]);
                    Write(stderr, entry == null ? "unzip: " + args[p + 2] + ": not found in " + path + "\n" : string.Empty);
                    entry?.Open().CopyTo(stdout);
                }
            });
        }

        private int Python(List<string> args, byte[] input, Stream stdout)
        {
            var start = new ProcessStartInfo("python3")
            {
                WorkingDirectory = this.state.Root,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            // python3 runs the host's interpreter in the camera folder with /-paths mapped into
            // it, and its standard error is appended after all standard output.
            args.ForEach(a => start.ArgumentList.Add(a.StartsWith("/") ? this.state.Map(a) : a));
            using (Process process = Process.Start(start))
            {
                var error = new MemoryStream();
                var reading = process.StandardError.BaseStream.CopyToAsync(error);
                process.StandardInput.BaseStream.Write(input);
                process.StandardInput.Close();
                process.StandardOutput.BaseStream.CopyTo(stdout);
                process.WaitForExit();
                reading.Wait();
                error.WriteTo(stdout);
                return process.ExitCode;
            }
        }
    }
}
