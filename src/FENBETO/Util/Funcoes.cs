using System;
using System.Globalization;

namespace Util
{
	/// <summary>
	/// Conversions of database values and of dates into SQL text.
	/// </summary>
	public class Funcoes
	{
		/// <summary>
		/// Date text for a quoted SQL literal that selects the value a DateTime parameter stored:
		/// "yyyy-MM-dd" for a date at midnight (also what the ERP's date columns take), else
		/// "yyyy-MM-dd HH:mm:ss.fff".
		/// </summary>
		public string getDataSql(DateTime data)
		{
			if (data.TimeOfDay == TimeSpan.Zero)
				return getDataSqlN(data);
			return data.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// The day alone, "yyyy-MM-dd", for the local date columns (validity dates, periods).
		/// </summary>
		public string getDataSqlN(DateTime data)
		{
			return data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Text of a cell; "" for null or DBNull.
		/// </summary>
		public string getString(object valor)
		{
			if (valor == null || valor is DBNull)
				return "";
			return valor.ToString();
		}

		/// <summary>
		/// Decimal of a cell or of a number's text (current culture first, as ToString wrote it,
		/// then invariant); 0 for null, DBNull, blank or text that is no number.
		/// </summary>
		public decimal getDec(object valor)
		{
			if (valor == null || valor is DBNull)
				return 0;
			decimal numero;
			if (valor is string)
			{
				string texto = ((string)valor).Trim();
				NumberStyles estilo = NumberStyles.Number | NumberStyles.AllowExponent;
				if (decimal.TryParse(texto, estilo, CultureInfo.CurrentCulture, out numero)
					|| decimal.TryParse(texto, estilo, CultureInfo.InvariantCulture, out numero))
					return numero;
				return 0;
			}
			try
			{
				return Convert.ToDecimal(valor, CultureInfo.InvariantCulture);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		/// <summary>
		/// Integer of a cell, a decimal or a number's text, rounded to the nearest; 0 for null,
		/// DBNull, blank or text that is no number.
		/// </summary>
		public int getInt(object valor)
		{
			try
			{
				return Convert.ToInt32(getDec(valor));
			}
			catch (OverflowException)
			{
				return 0;
			}
		}

		/// <summary>
		/// DateTime of a cell or of a date's text (the SQL text of getDataSql, the current culture,
		/// then invariant); DateTime.MinValue for null, DBNull, blank or text that is no date.
		/// </summary>
		public DateTime convData(object valor)
		{
			if (valor is DateTime)
				return (DateTime)valor;
			DateTime data;
			string texto = getString(valor).Trim();
			string[] formatos = { "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF" };
			if (DateTime.TryParseExact(texto, formatos, CultureInfo.InvariantCulture, DateTimeStyles.None, out data)
				|| DateTime.TryParse(texto, CultureInfo.CurrentCulture, DateTimeStyles.None, out data)
				|| DateTime.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
				return data;
			return DateTime.MinValue;
		}
	}
}
