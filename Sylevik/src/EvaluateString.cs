using System;
using System.Data;
using System.Globalization;

/// <summary>
/// Evaluates a text expression as a number: plain numbers (decimals, negatives, exponents, Infinity),
/// arithmetic with brackets, and true and false as 1 and 0. Anything else throws, which is how Fact
/// tells text from numbers.
/// </summary>
public static class EvaluateString
{
	static readonly DataTable table = new DataTable();

	public static double Evaluate(string expression)
	{
		double number;
		if (double.TryParse(expression, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
		{
			return number;
		}
		// The runtime's expression evaluator does the arithmetic; unknown words throw.
		table.Locale = CultureInfo.InvariantCulture;
		return Convert.ToDouble(table.Compute(expression, string.Empty), CultureInfo.InvariantCulture);
	}
}
