/*
 * Swaps every adjacent pair of bytes in the file named on the command line and replaces that file
 * with the result. Main checks for exactly one argument and an even file size, then ByteSwap
 * writes the swapped pairs to a temporary file beside the target and moves it over the original.
 */
using System;
using System.IO;

namespace byteswap
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("byteswap by Jordan Example\n");
            Console.WriteLine("This program swaps bytes in pairs. One use of this is when patching CPS1 game ROMs, which are stored byteswapped.\n");
            Console.WriteLine("For example, a file containing 1032547698 would contain 0123456789 after being byteswapped.\n");
            
            if (args.Length != 1)
            {
                Console.WriteLine("Usage:   byteswap targetfile");
                return;
            }

            var targetName = args[0];
            var targetSize = new FileInfo(targetName).Length;

            Console.WriteLine("Target:  " + targetName + " \tsize: " + targetSize + " bytes");

            Console.WriteLine();

            // An odd size would leave a lone final byte with no partner, so the file is rejected
            // before anything is written; a 7-byte file gives 7 % 2 = 1.
            if (targetSize % 2 != 0)
            {
                Console.WriteLine("Error: size of target file must be even.");
                return;
            }

            ByteSwap(targetName);

            Console.WriteLine("Done.");
            Console.ReadLine();
        }

        public static void ByteSwap(string targetName)
        {
            // FileMode.Create below overwrites any leftover file with this name.
            var tempFileName = targetName + "_smtemp";

            using (var tempFile = File.Open(tempFileName, FileMode.Create))
            using (var target = File.Open(targetName, FileMode.Open))
            {
                var bytes = new byte[2];
                while (target.Read(bytes, 0, 2) > 0) // keep reading 2 bytes at a time, until EOF
                {
                    // write the bytes in reverse order
                    var temp = bytes[0]; bytes[0] = bytes[1]; bytes[1] = temp;
                    // For example, the pair 0x10, 0x32 is written as 0x32, 0x10.
                    tempFile.Write(bytes, 0, bytes.Length);
                }
            }
            // This runs after the using blocks have closed both streams, so neither file is still
            // open when it is deleted or moved.
            File.Delete(targetName);
            File.Move(tempFileName, targetName);
        }
    }
}
