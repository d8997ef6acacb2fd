/*
 * Picks a free name for a copied step by adding one to the highest numeric suffix already used
 * with the same base name.
 */
using System.Collections.Generic;
using System.Numerics;
using System.Text.RegularExpressions;

namespace FennoRen.Bpa.BpaApi
{
    public class StepNameGenerator
    {
        public string GenerateName(string existingStepName, IEnumerable<string> existingNames)
        {
            //find greatest duplicate index
            Regex r = new Regex("^" + Regex.Escape(existingStepName) + " (\\d+)$");

            // Starting from 0 yields suffix 1 when nothing matches; with 'Step 2' and 'Step 10'
            // present, 'Step' becomes 'Step 11'. Only names of the exact form base, space, digits
            // match, case-sensitively, and BigInteger keeps long digit runs from overflowing.
            BigInteger? maxIndex = 0;
            foreach (string name in existingNames)
            {
                foreach (Match match in r.Matches(name))
                {
                    BigInteger currentIndex = BigInteger.Parse(match.Groups[1].Value);
                    if (maxIndex != null && currentIndex <= (BigInteger)maxIndex)
                    {
                        continue;
                    }

                    maxIndex = currentIndex;
                }
            }

            //construct new name
            return $"{existingStepName} {maxIndex + 1}";
        }
    }
}
