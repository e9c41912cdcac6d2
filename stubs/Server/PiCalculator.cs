// Stand-in for the original web site (the server side, which this project does not hold):
// the computation behind BiggestBoxService.CalculatePi.
using System.Numerics;

namespace Calneren.Server
{
    /// <summary>Computes π with Machin's formula: π/4 = 4·arctan(1/5) − arctan(1/239).</summary>
    public static class PiCalculator
    {
        /// <summary>Returns π truncated (not rounded) to <paramref name="digits"/> decimals, e.g. 10 gives "3.1415926535".</summary>
        public static string CalculatePi(int digits)
        {
            var scale = BigInteger.Pow(10, digits + 10);
            var pi = 4 * (4 * ArcTanInverse(5, scale) - ArcTanInverse(239, scale)) / BigInteger.Pow(10, 10);
            var text = pi.ToString();
            return digits == 0 ? text : text.Substring(0, 1) + "." + text.Substring(1);
        }

        /// <summary>Returns arctan(1/x) multiplied by scale.</summary>
        private static BigInteger ArcTanInverse(int x, BigInteger scale)
        {
            var term = scale / x;
            var sum = term;
            var squared = x * x;
            for (var n = 3; !term.IsZero; n += 2)
            {
                term /= squared;
                sum += (n % 4 == 1 ? term : -term) / n;
            }

            return sum;
        }
    }
}
