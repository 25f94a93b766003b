/*
 * Reads a comma-separated file into one string array per non-blank line, trimming each line and
 * splitting it at every comma, then drops the first record as the header. An empty or all-blank
 * file leaves nothing to drop, so RemoveAt throws.
 */
using System;
using System.IO;
using System.Collections.Generic;

namespace jQueryTrainingWebService.Data
{
    public class ReadCSV
    {
        public static List<string[]> ReadFile(string inputFilePath)
        {
            var records = new List<string[]>();

            String line;
            foreach (string readline in File.ReadLines(inputFilePath))
            {
                line = readline.Trim();
                if (!string.IsNullOrEmpty(line))
                    records.Add(line.Split(','));
            }

            // First record is the header info!
            records.RemoveAt(0);

            return records;
        }
    }
}
