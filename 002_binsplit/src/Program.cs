/*
 * Splits a binary file at a byte offset given on the command line. Main checks the argument count
 * and that the offset is non-negative and within the file. Split then reads the whole file into
 * memory and writes the bytes before the offset to the source name plus "_1", and the rest to the
 * source name plus "_2".
 */
using System;
using System.IO;
using System.Linq;

namespace binsplit
{
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine("binsplit by Alex Turner");
            Console.WriteLine("This program splits a binary file into two binary files.");

            if (args.Length != 2)
            {
                Console.WriteLine("Usage:   binsplit sourcefile firstpartitionsize");
                Console.ReadLine();
                return;
            }

            string sourceFile = args[0];
            int size = int.Parse(args[1]);

            var info = new FileInfo(sourceFile);

            Console.WriteLine("              Target:  " + sourceFile + " \tsize: " + info.Length + " bytes");
            Console.WriteLine("First partition size:  " + size);
            Console.WriteLine();

            if (size < 0)
            {
                Console.WriteLine("Error: first partition size cannot be negative.");
                Console.ReadLine();
                return;
            }

            // An offset equal to the file length passes this check and leaves the second file
            // empty.
            if (info.Length < size)
            {
                Console.WriteLine("Error: first partition cannot be larger than source file.");
                Console.ReadLine();
                return;
            }

            Split(sourceFile, size);

            Console.WriteLine("Done.");
            Console.ReadLine();
        }

        public static void Split(string sourceName, int firstPartitionSize)
        {
            var bytes = File.ReadAllBytes(sourceName);
            string firstPartitionName = sourceName + "_1";
            string secondPartitionName = sourceName + "_2";

            // FileMode.Create replaces any existing file of the same name.
            using (Stream fileStream = File.Open(firstPartitionName, FileMode.Create))
            {
                fileStream.Write(bytes, 0, firstPartitionSize);
            }

            // For a 10-byte source and offset 4, the first file gets bytes 0 to 3 and the second
            // gets the remaining 6.
            int secondPartitionSize = bytes.Length - firstPartitionSize;

            using (Stream fileStream = File.Open(secondPartitionName, FileMode.Create))
            {
                fileStream.Write(bytes.Skip(firstPartitionSize).ToArray(), 0, secondPartitionSize);
            }
        }
    }
}
