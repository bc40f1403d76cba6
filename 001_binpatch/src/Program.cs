/*
 * Overwrites part of an existing file in place with the whole contents of a second file, starting
 * at a byte offset given on the command line. Main checks the arguments and offset, reports sizes
 * and any growth, then calls ApplyPatch, which seeks and writes.
 */
using System;
using System.IO;

namespace binpatch
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("binpatch by Alex Doran\n");

            if (args.Length != 3)
            {
                Console.WriteLine("" +
                    "Usage:   binpatch targetfile offset patchfile\n" +
                    "Modifies targetfile by inserting patchfile starting from offset.");
                return;
            }

            var targetFileName = args[0];
            // Int64.Parse throws on a non-numeric offset, and nothing here catches it.
            var targetOffset = Int64.Parse(args[1]);
            var patchFileName = args[2];

            var targetSize = new FileInfo(targetFileName).Length;
            Console.WriteLine("Target:  " + targetFileName + " \tsize: " + targetSize + " bytes");

            var patchSize = new FileInfo(patchFileName).Length;
            Console.WriteLine(" Patch:  " + patchFileName + " \tsize: " + patchSize + " bytes");

            Console.WriteLine("Offset:  " + targetOffset);
            Console.WriteLine();

            if (targetOffset < 0)
            {
                Console.WriteLine("Error: offset cannot be negative.");
                Console.ReadLine();
                return;
            }

            // An offset equal to the target size is accepted and appends the patch.
            if (targetSize < targetOffset)
            {
                Console.WriteLine("Error: offset is past end of target file.");
                Console.ReadLine();
                return;
            }

            // Example: target 100 bytes, offset 90, patch 20 bytes gives 10, so the file ends at
            // 110.
            long growSize = targetOffset + patchSize - targetSize;
            if (growSize > 0) Console.WriteLine("Warning: target file will grow by " + growSize + " byte(s) after patching.");

            ApplyPatch(targetFileName, targetOffset, patchFileName);

            Console.WriteLine("Done.");
            Console.ReadLine();
        }

        public static void ApplyPatch(string targetName, long offset, string patchName)
        {
            // FileMode.Open keeps existing bytes, so only the written range changes, and the file
            // extends if the write passes its end.
            using (Stream target = File.Open(targetName, FileMode.Open))
            {
                target.Position = offset;
                var patch = File.ReadAllBytes(patchName);
                target.Write(patch, 0, patch.Length);
            }
        }
    }
}
