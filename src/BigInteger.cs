/*
 * Wraps System.Numerics.BigInteger as an immutable money value. Ints and longs convert in
 * implicitly, and arithmetic and comparisons pass straight to the wrapped number. Strings
 * round-trip through ToString and Parse in invariant culture. MultiplyFloat scales by a float with
 * no floating-point error by first turning the float into an exact fraction. ToUnitDecimal formats
 * for display with K, M, B and T, then two-letter units.
 */
using System.Globalization;
using System.Text;
using Numeric = System.Numerics.BigInteger;

/// <summary>
/// The game's money value: an arbitrary-size integer that prints with a unit suffix.
/// </summary>
public struct BigInteger
{
    /// <summary>
    /// Index k is used when the magnitude is at least 1000^k. From k = 5 onward, Unit switches to
    /// two-letter codes.
    /// </summary>
    private static readonly string[] units = { "", "K", "M", "B", "T" };
    /// <summary>
    /// default(BigInteger) holds zero, because a default Numeric is zero.
    /// </summary>
    private readonly Numeric value;

    private BigInteger(Numeric _value)
    {
        value = _value;
    }

    public static implicit operator BigInteger(int value)
    {
        return new BigInteger(value);
    }

    public static implicit operator BigInteger(long value)
    {
        return new BigInteger(value);
    }

    /// <summary>
    /// A value beyond double's range becomes infinity.
    /// </summary>
    public static explicit operator double(BigInteger a)
    {
        return (double)a.value;
    }

    public static BigInteger operator +(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.value + b.value);
    }

    public static BigInteger operator -(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.value - b.value);
    }

    public static BigInteger operator *(BigInteger a, BigInteger b)
    {
        return new BigInteger(a.value * b.value);
    }

    public static BigInteger operator /(BigInteger a, BigInteger b)
    {
        // Division truncates toward zero, as Numeric does. A zero divisor throws
        // DivideByZeroException.
        return new BigInteger(a.value / b.value);
    }

    public static BigInteger operator -(BigInteger a)
    {
        return new BigInteger(-a.value);
    }

    public static bool operator <(BigInteger a, BigInteger b)
    {
        return a.value < b.value;
    }

    public static bool operator >(BigInteger a, BigInteger b)
    {
        return a.value > b.value;
    }

    public static bool operator <=(BigInteger a, BigInteger b)
    {
        return a.value <= b.value;
    }

    public static bool operator >=(BigInteger a, BigInteger b)
    {
        return a.value >= b.value;
    }

    public static bool operator ==(BigInteger a, BigInteger b)
    {
        return a.value == b.value;
    }

    public static bool operator !=(BigInteger a, BigInteger b)
    {
        return a.value != b.value;
    }

    public override bool Equals(object obj)
    {
        return obj is BigInteger other && other.value == value;
    }

    public override int GetHashCode()
    {
        return value.GetHashCode();
    }

    public override string ToString()
    {
        // Uses invariant culture so that Parse can read the result back; GameController stores
        // money and experience in this form.
        return value.ToString(CultureInfo.InvariantCulture);
    }

    public static BigInteger Parse(string s)
    {
        // NumberStyles.Integer allows surrounding whitespace and a leading sign, but no group
        // separators or decimal point. Other input throws FormatException.
        return new BigInteger(Numeric.Parse(s, NumberStyles.Integer, CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// value * f, truncated. f is taken at its shortest decimal form (0.2f is 2/10), so the
    /// result stays exact for big values.
    /// </summary>
    public BigInteger MultiplyFloat(float f)
    {
        // NaN and the infinities give zero instead of throwing.
        if (float.IsNaN(f) || float.IsInfinity(f))
        {
            return 0;
        }
        // "R" gives the shortest round-trip text, which may carry an exponent. For example,
        // 1.5E-05 splits into "1.5" and "-05".
        string[] parts = f.ToString("R", CultureInfo.InvariantCulture).Split('E');
        string digits = parts[0];
        Numeric numerator = Numeric.One;
        Numeric denominator = Numeric.One;
        int point = digits.IndexOf('.');
        if (point >= 0)
        {
            // The denominator is 10 to the number of decimal places. For "0.2": point = 1, length
            // 3, so the denominator is 10^1.
            denominator = Numeric.Pow(10, digits.Length - point - 1);
            digits = digits.Remove(point, 1);
        }
        if (parts.Length > 1)
        {
            // A negative exponent adds to the denominator. For 1.5E-05 the denominator is 10 *
            // 10^5 = 10^6 and the digits are "15", so the result is value * 15 / 10^6.
            int exponent = int.Parse(parts[1], CultureInfo.InvariantCulture);
            if (exponent > 0) numerator = Numeric.Pow(10, exponent);
            else denominator *= Numeric.Pow(10, -exponent);
        }
        // AllowLeadingSign keeps the sign of a negative f. Leading zeros such as "02" from 0.2
        // parse as 2.
        numerator *= Numeric.Parse(digits, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture);
        // Multiplying before the single division keeps the result exact. The division truncates
        // toward zero, so negative results round toward zero.
        return new BigInteger(value * numerator / denominator);
    }

    /// <summary>
    /// Below 1000 the plain integer; above it the value in its largest unit (K, M, B, T, aa, ab,
    /// ...) truncated to `decimals` decimals, e.g. 1234 gives "1K" or "1.2K".
    /// </summary>
    public string ToUnitDecimal(int decimals = 0)
    {
        // The magnitude is formatted and the minus sign is put back in front, so -1234 gives
        // "-1K".
        Numeric abs = Numeric.Abs(value);
        if (abs < 1000)
        {
            // Values between -999 and 999 ignore decimals entirely.
            return ToString();
        }
        int k = 0;
        Numeric divisor = Numeric.One;
        // Finds the largest power of 1000 not above the magnitude. 1234 gives divisor 1000 and k =
        // 1; 2,500,000 gives divisor 10^6 and k = 2.
        while (abs >= divisor * 1000)
        {
            divisor *= 1000;
            k++;
        }
        if (decimals < 0)
        {
            decimals = 0;
        }
        Numeric pow = Numeric.Pow(10, decimals);
        // Truncated fixed point. For 1234 with 1 decimal: 12340 / 1000 = 12, which prints "1" then
        // ".2", giving "1.2K".
        Numeric scaled = abs * pow / divisor;
        StringBuilder sb = new StringBuilder();
        if (value.Sign < 0)
        {
            sb.Append('-');
        }
        sb.Append((scaled / pow).ToString(CultureInfo.InvariantCulture));
        if (decimals > 0)
        {
            // PadLeft keeps the fraction's leading zeros. 1005 with 2 decimals gives scaled 100,
            // so 100 % 100 = 0 prints as "00", giving "1.00K".
            sb.Append('.').Append((scaled % pow).ToString(CultureInfo.InvariantCulture).PadLeft(decimals, '0'));
        }
        sb.Append(Unit(k));
        return sb.ToString();
    }

    private static string Unit(int k)
    {
        if (k < units.Length)
        {
            return units[k];
        }
        int n = k - units.Length;
        // Two letters count up from the first unit past the table. k = 5 gives "aa", k = 6 gives
        // "ab", k = 31 gives "ba".
        return new string(new[] { (char)('a' + n / 26 % 26), (char)('a' + n % 26) });
    }
}
