/*
 * Runs the three file tools as child processes against small ASCII files and checks their console
 * text and the files they leave. Each test writes its inputs into the temporary folder with Write,
 * starts a tool with Run, and then compares the output and Read results. Success shows as "Done."
 * in the output. A refusal shows as the exact usage or error text, with the input files unchanged
 * and no output files written.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace tests
{
    /// <summary>
    /// Starts each program by its own name in a temporary folder, with standard input closed so
    /// that a final Console.ReadLine returns at once, and checks what it prints and leaves.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test case, so each case gets a fresh, empty folder,
        /// which Dispose deletes recursively.
        /// </summary>
        readonly string dir = Directory.CreateTempSubdirectory("binprograms").FullName;

        public void Dispose() => Directory.Delete(dir, true);

        string Run(string program, string arguments)
        {
            // The tool is looked up beside the test assembly. Because the working directory is the
            // temporary folder, bare file names in the arguments resolve there.
            var start = new ProcessStartInfo(Path.Combine(AppContext.BaseDirectory, program))
            {
                WorkingDirectory = dir,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            // Splitting on single spaces with empty entries removed turns "" into no arguments at
            // all, which the byteswap usage case depends on. File names therefore cannot contain
            // spaces.
            foreach (var argument in arguments.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                start.ArgumentList.Add(argument);

            using var process = Process.Start(start);
            // With input closed, the tool's final ReadLine gets end of stream and returns at once
            // instead of blocking the test.
            process.StandardInput.Close();
            // Output is drained before WaitForExit so that a full output pipe cannot leave both
            // processes waiting on each other.
            var output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        void Write(string name, string text) => File.WriteAllText(Path.Combine(dir, name), text);

        string Read(string name) => File.ReadAllText(Path.Combine(dir, name));

        /// <summary>
        /// Offset 8 with "abcd" overwrites bytes 8 and 9 and appends "cd", so the file goes from 10
        /// to 12 bytes and the tool warns of 2 bytes of growth. Offset 10 equals the length, so the
        /// whole patch is appended.
        /// </summary>
        [Theory]
        [InlineData(3, "ab", "012ab56789", null)]
        [InlineData(8, "abcd", "01234567abcd", "Warning: target file will grow by 2 byte(s) after patching.")]
        [InlineData(10, "ab", "0123456789ab", "Warning: target file will grow by 2 byte(s) after patching.")]
        public void Binpatch_writes_the_patch_from_the_offset(int offset, string patch, string expected, string warning)
        {
            Write("target.bin", "0123456789");
            Write("patch.bin", patch);

            var output = Run("binpatch", "target.bin " + offset + " patch.bin");

            Assert.Equal(expected, Read("target.bin"));
            Assert.Contains("Done.", output);
            if (warning == null) Assert.DoesNotContain("Warning", output);
            else Assert.Contains(warning, output);
        }

        /// <summary>
        /// Offset 11 is one past the 10-byte target and is refused, while 10 is accepted above. Two
        /// arguments produce the usage line.
        /// </summary>
        [Theory]
        [InlineData("target.bin 3", "Usage:   binpatch targetfile offset patchfile")]
        [InlineData("target.bin -1 patch.bin", "Error: offset cannot be negative.")]
        [InlineData("target.bin 11 patch.bin", "Error: offset is past end of target file.")]
        public void Binpatch_refuses_bad_arguments_and_leaves_the_target(string arguments, string error)
        {
            Write("target.bin", "0123456789");
            Write("patch.bin", "ab");

            var output = Run("binpatch", arguments);

            Assert.Contains(error, output);
            Assert.DoesNotContain("Done.", output);
            Assert.Equal("0123456789", Read("target.bin"));
        }

        /// <summary>
        /// A size equal to the file length still creates a second part, which is empty.
        /// </summary>
        [Theory]
        [InlineData(3, "012", "3456789")]
        [InlineData(10, "0123456789", "")]
        public void Binsplit_splits_the_file_at_the_size(int size, string first, string second)
        {
            Write("source.bin", "0123456789");

            var output = Run("binsplit", "source.bin " + size);

            Assert.Contains("Done.", output);
            Assert.Equal(first, Read("source.bin_1"));
            Assert.Equal(second, Read("source.bin_2"));
            Assert.Equal("0123456789", Read("source.bin"));
        }

        [Theory]
        [InlineData("source.bin", "Usage:   binsplit sourcefile firstpartitionsize")]
        [InlineData("source.bin -1", "Error: first partition size cannot be negative.")]
        [InlineData("source.bin 11", "Error: first partition cannot be larger than source file.")]
        public void Binsplit_refuses_bad_arguments_and_writes_no_parts(string arguments, string error)
        {
            Write("source.bin", "0123456789");

            var output = Run("binsplit", arguments);

            Assert.Contains(error, output);
            Assert.False(File.Exists(Path.Combine(dir, "source.bin_1")));
            Assert.False(File.Exists(Path.Combine(dir, "source.bin_2")));
        }

        /// <summary>
        /// Each adjacent pair is reversed, so "10" becomes "01". The test also requires the tool's
        /// temporary file to be gone afterwards.
        /// </summary>
        [Fact]
        public void Byteswap_swaps_every_pair_in_place()
        {
            Write("target.bin", "1032547698");

            var output = Run("byteswap", "target.bin");

            Assert.Contains("Done.", output);
            Assert.Equal("0123456789", Read("target.bin"));
            Assert.False(File.Exists(Path.Combine(dir, "target.bin_smtemp")));
        }

        /// <summary>
        /// A 3-byte file has an odd size and is refused.
        /// </summary>
        [Theory]
        [InlineData("", "0123", "Usage:   byteswap targetfile")]
        [InlineData("target.bin", "012", "Error: size of target file must be even.")]
        public void Byteswap_refuses_bad_arguments_and_leaves_the_file(string arguments, string content, string error)
        {
            Write("target.bin", content);

            var output = Run("byteswap", arguments);

            Assert.Contains(error, output);
            Assert.DoesNotContain("Done.", output);
            Assert.Equal(content, Read("target.bin"));
        }
    }
}
