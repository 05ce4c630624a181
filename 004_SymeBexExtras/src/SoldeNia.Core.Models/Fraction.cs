/*
 * An immutable pair of integers. Two fractions are equal only when both numbers match, so 1/2 and
 * 2/4 differ.
 */
namespace SoldeNia.Core.Models
{
    /// <summary>
    /// A ratio such as a shutter speed of 1/250 s.
    /// </summary>
    public sealed class Fraction
    {
        public Fraction(int numerator, int denominator)
        {
            Numerator = numerator;
            Denominator = denominator;
        }

        public int Numerator { get; }

        public int Denominator { get; }

        public override bool Equals(object obj) => obj is Fraction other && other.Numerator == Numerator && other.Denominator == Denominator;

        /// <summary>
        /// Hashes the same pair that Equals compares, so equal fractions share a hash code.
        /// </summary>
        public override int GetHashCode() => (Numerator, Denominator).GetHashCode();

        public override string ToString() => Numerator + "/" + Denominator;
    }
}
