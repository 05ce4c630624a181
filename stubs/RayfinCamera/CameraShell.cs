// Stand-in for the Rayfin camera (an Android device): its small sh (quotes, $(...), |, > and >>, ;, &&, ||, a trailing &).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace RayfinCamera
{
    public class CameraShell
    {
        private readonly CameraState state;

        private readonly ShellCommands commands;

        private MemoryStream output;

        public CameraShell(CameraState state)
        {
            this.state = state;
            this.commands = new ShellCommands(state);
        }

        public byte[] Run(string line)
        {
            this.output = new MemoryStream();
            this.Execute(line, this.output);
            return this.output.ToArray();
        }

        private int Execute(string line, Stream stdout)
        {
            List<(string Text, bool Operator)> tokens = this.Tokenize(line);
            var pipeline = new List<(string Text, bool Operator)>();
            string connector = ";";
            int status = 0;
            for (int i = 0; i <= tokens.Count; i++)
            {
                if (i < tokens.Count && !(tokens[i].Operator && tokens[i].Text is ";" or "&&" or "||" or "&"))
                {
                    pipeline.Add(tokens[i]);
                    continue;
                }

                if (pipeline.Count > 0 && (connector == ";" || (connector == "&&") == (status == 0)))
                {
                    status = this.RunPipeline(pipeline, stdout);
                }

                // A trailing & runs its pipeline in the foreground and then acts like ;, whereas
                // sh would start it in the background.
                connector = i < tokens.Count && tokens[i].Text != "&" ? tokens[i].Text : ";";
                pipeline.Clear();
            }

            return status;
        }

        private int RunPipeline(List<(string Text, bool Operator)> tokens, Stream stdout)
        {
            byte[] input = new byte[0];
            var argv = new List<string>();
            string target = null;
            bool append = false;
            int status = 0;
            for (int i = 0; i <= tokens.Count; i++)
            {
                if (i < tokens.Count && tokens[i].Operator && tokens[i].Text is ">" or ">>")
                {
                    append = tokens[i].Text == ">>";
                    target = ++i < tokens.Count ? tokens[i].Text : string.Empty;
                }
                else if (i < tokens.Count && !(tokens[i].Operator && tokens[i].Text == "|"))
                {
                    argv.Add(tokens[i].Text);
                }
                else
                {
                    var result = new MemoryStream();
                    status = argv.Count > 0 ? this.commands.Run(argv, input, result, this.output) : 0;
                    input = result.ToArray();
                    if (target != null)
                    {
                        status = this.Redirect(target, append, input, status);
                        input = new byte[0];
                    }

                    argv = new List<string>();
                    target = null;
                }
            }

            stdout.Write(input);
            return status;
        }

        private int Redirect(string target, bool append, byte[] data, int status)
        {
            string file = this.state.Map(target);
            if (target.Length == 0 || !Directory.Exists(Path.GetDirectoryName(file)) || Directory.Exists(file))
            {
                this.output.Write(Encoding.UTF8.GetBytes("sh: can't create " + target + ": " + (Directory.Exists(file) ? "Is a directory" : "No such file or directory") + "\n"));
                return 1;
            }

            using (var stream = new FileStream(file, append ? FileMode.Append : FileMode.Create, FileAccess.Write))
            {
                stream.Write(data);
            }

            return status;
        }

        private List<(string Text, bool Operator)> Tokenize(string line)
        {
            var tokens = new List<(string Text, bool Operator)>();
            var word = new StringBuilder();
            bool inWord = false;
            bool quoted = false;
            void End()
            {
                if (inWord)
                {
                    tokens.Add((word.ToString(), false));
                }

                word.Clear();
                inWord = false;
            }

            for (int i = 0; i < line.Length;)
            {
                char c = line[i];
                if (c == '"')
                {
                    quoted = !quoted;
                    inWord = true;
                    i++;
                }
                else if (c == '\'' && !quoted)
                {
                    int end = line.IndexOf('\'', i + 1) is int close && close >= 0 ? close : line.Length;
                    word.Append(line, i + 1, end - i - 1);
                    inWord = true;
                    i = end + 1;
                }
                else if (c == '\\' && i + 1 < line.Length && (!quoted || "\"\\$`".Contains(line[i + 1])))
                {
                    word.Append(line[i + 1]);
                    inWord = true;
                    i += 2;
                }
                else if (c == '$' && i + 1 < line.Length && line[i + 1] == '(')
                {
                    foreach (char s in this.Substitute(line, ref i))
                    {
                        if (quoted || !char.IsWhiteSpace(s))
                        {
                            word.Append(s);
                            inWord = true;
                        }
                        else
                        {
                            End();
                        }
                    }
                }
                else if (!quoted && (char.IsWhiteSpace(c) || "|&;>".Contains(c)))
                {
                    End();
                    // 2>file is read as an argument 2 followed by a stdout redirect, and < is an
                    // ordinary character, since only | & ; > are operators here; sh would redirect
                    // standard error or input.
                    string op = c != ';' && i + 1 < line.Length && line[i + 1] == c ? line.Substring(i, 2) : c.ToString();
                    if (!char.IsWhiteSpace(c))
                    {
                        tokens.Add((op, true));
                    }

                    i += op.Length;
                }
                else
                {
                    // Only $(...) is expanded: $NAME variables and * globs stay literal text,
                    // unlike sh.
                    word.Append(c);
                    inWord = true;
                    i++;
                }
            }

            End();
            return tokens;
        }

        private string Substitute(string line, ref int i)
        {
            int depth = 0;
            char quote = '\0';
            int j = i + 1;
            for (; j < line.Length; j++)
            {
                char c = line[j];
                if (quote != '\0')
                {
                    quote = c == quote ? '\0' : quote;
                }
                else if (c == '\'' || c == '"')
                {
                    quote = c;
                }
                else if (c == '(')
                {
                    depth++;
                }
                else if (c == ')' && --depth == 0)
                {
                    break;
                }
            }

            string inner = line.Substring(i + 2, Math.Max(0, j - i - 2));
            i = j + 1;
            var captured = new MemoryStream();
            this.Execute(inner, captured);
            return Encoding.UTF8.GetString(captured.ToArray()).TrimEnd('\n');
        }
    }
}
