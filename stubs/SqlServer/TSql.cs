// Stand-in for SQL Server and the Progress ERP database: rewrites, for SQLite, only the T-SQL
// and ERP forms that the FENBETO code sends:
//   pub.[ld-x]                   -> [ld-x]   (the ERP owner; SQLite reads [names] itself)
//   DELETE t                     -> DELETE FROM t
//   SELECT TOP n ...             -> SELECT ... LIMIT n
//   GETDATE()                    -> the local time as date text
//   isnull(a, b)                 -> ifnull(a, b)
//   CONVERT(varchar, x)          -> CAST(x AS TEXT)
//   MONTH(x), YEAR(x)            -> CAST(strftime('%m' / '%Y', x) AS INTEGER)
//   'a' + b, CONVERT(..) + b     -> ||   (+ beside a string literal or a CONVERT)
//   5order                       -> 5 order   (a keyword right after a number)
//   '2024-5-01', '5/01/2024'     -> '2024-05-01'   (date literals, read month first)
//   @Name                        -> @name    (parameters in any letter case)
// SQLite's identifiers are case-insensitive already, as the code expects.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	internal static class TSql
	{
		private enum Tipo { Espaco, Texto, Nome, Palavra, Numero, Parametro, Sinal }

		private struct Token
		{
			public Tipo Tipo;
			public string Texto;
		}

		private static readonly Regex Data = new Regex(@"^(\d{4}-\d{1,2}-\d{1,2}|\d{1,2}/\d{1,2}/\d{4})( \d{1,2}:\d{2}(:\d{2}(\.\d{1,7})?)?)?$");

		/// <summary>
		/// How dates are stored: "yyyy-MM-dd" at midnight, else with the time of day (and the
		/// milliseconds when there are any), so that text order is time order.
		/// </summary>
		internal static string TextoData(DateTime d)
		{
			string formato = d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff";
			return d.ToString(formato, CultureInfo.InvariantCulture);
		}

		internal static string Reescrever(string sql, out List<string> parametros)
		{
			List<Token> tk = Tokens(sql ?? "");
			StringBuilder saida = new StringBuilder();
			Stack<string> fechos = new Stack<string>();
			parametros = new List<string>();
			string limite = null, ultima = "";
			Tipo tipoAnterior = Tipo.Espaco;
			bool textoAnterior = false;

			for (int i = 0; i < tk.Count; i++)
			{
				Token t = tk[i];
				if (t.Tipo == Tipo.Espaco)
				{
					saida.Append(t.Texto);
					tipoAnterior = Tipo.Espaco;
					continue;
				}
				string u = t.Texto.ToUpperInvariant(), saidaToken = t.Texto;
				int j = Proximo(tk, i);
				string prox = j < 0 ? "" : tk[j].Texto.ToUpperInvariant();
				bool texto = false;

				if (t.Tipo == Tipo.Palavra && u == "PUB" && prox == ".")
				{
					i = j;
					continue;
				}
				if (t.Tipo == Tipo.Palavra && u == "TOP" && ultima == "SELECT" && j >= 0 && tk[j].Tipo == Tipo.Numero)
				{
					limite = tk[j].Texto;
					i = j;
					continue;
				}
				if (t.Tipo == Tipo.Palavra && prox == "(" && u == "GETDATE")
				{
					saidaToken = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";
					i = Proximo(tk, j);
				}
				else if (t.Tipo == Tipo.Palavra && prox == "(" && (u == "ISNULL" || u == "MONTH" || u == "YEAR" || u == "CONVERT"))
				{
					i = j;
					if (u == "ISNULL")
					{
						saidaToken = "ifnull(";
						fechos.Push(")");
					}
					else if (u == "CONVERT")
					{
						saidaToken = "CAST(";
						fechos.Push(" AS TEXT)");
						int nivel = 0;
						while (++i < tk.Count && !(nivel == 0 && tk[i].Texto == ","))
							nivel += tk[i].Texto == "(" ? 1 : tk[i].Texto == ")" ? -1 : 0;
					}
					else
					{
						saidaToken = "CAST(strftime('" + (u == "MONTH" ? "%m" : "%Y") + "',";
						fechos.Push(") AS INTEGER)");
					}
				}
				else if (t.Texto == "(")
					fechos.Push(")");
				else if (t.Texto == ")")
				{
					saidaToken = fechos.Count > 0 ? fechos.Pop() : ")";
					texto = saidaToken == " AS TEXT)";
				}
				else if (t.Texto == "+" && (textoAnterior || (j >= 0 && (tk[j].Tipo == Tipo.Texto || prox == "CONVERT"))))
					saidaToken = "||";
				else if (t.Tipo == Tipo.Texto)
				{
					saidaToken = LiteralData(t.Texto);
					texto = true;
				}
				else if (t.Tipo == Tipo.Parametro)
				{
					saidaToken = u.ToLowerInvariant();
					parametros.Add(saidaToken);
				}
				else if (t.Tipo == Tipo.Palavra && u == "DELETE" && prox != "FROM")
					saidaToken = t.Texto + " FROM";

				if (PalavraOuValor(t.Tipo) && PalavraOuValor(tipoAnterior))
					saida.Append(' ');
				saida.Append(saidaToken);
				tipoAnterior = t.Tipo;
				textoAnterior = texto;
				ultima = u;
			}
			if (limite != null)
				saida.Append(" LIMIT " + limite);
			return saida.ToString();
		}

		private static bool PalavraOuValor(Tipo tipo)
		{
			return tipo != Tipo.Espaco && tipo != Tipo.Sinal;
		}

		private static int Proximo(List<Token> tk, int i)
		{
			for (int j = i + 1; j < tk.Count; j++)
				if (tk[j].Tipo != Tipo.Espaco)
					return j;
			return -1;
		}

		private static string LiteralData(string literal)
		{
			string valor = literal.Substring(1, literal.Length - 2);
			DateTime data;
			if (Data.IsMatch(valor) && DateTime.TryParse(valor, CultureInfo.InvariantCulture, DateTimeStyles.None, out data))
				return "'" + TextoData(data) + "'";
			return literal;
		}

		private static List<Token> Tokens(string sql)
		{
			List<Token> lista = new List<Token>();
			int i = 0;
			while (i < sql.Length)
			{
				char c = sql[i];
				int inicio = i;
				Tipo tipo;
				if (char.IsWhiteSpace(c) || (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-'))
				{
					tipo = Tipo.Espaco;
					if (c == '-')
						while (i < sql.Length && sql[i] != '\n') i++;
					while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
				}
				else if (c == '\'')
				{
					tipo = Tipo.Texto;
					for (i++; i < sql.Length; i++)
						if (sql[i] == '\'' && !(i + 1 < sql.Length && sql[i + 1] == '\'' && ++i > 0))
							break;
					i = Math.Min(i + 1, sql.Length);
				}
				else if (c == '[')
				{
					tipo = Tipo.Nome;
					i = sql.IndexOf(']', i);
					i = i < 0 ? sql.Length : i + 1;
				}
				else if (char.IsDigit(c))
				{
					tipo = Tipo.Numero;
					while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
				}
				else if (char.IsLetter(c) || c == '_' || c == '@')
				{
					tipo = c == '@' ? Tipo.Parametro : Tipo.Palavra;
					for (i++; i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_'); i++) { }
				}
				else
				{
					tipo = Tipo.Sinal;
					i++;
				}
				lista.Add(new Token { Tipo = tipo, Texto = sql.Substring(inicio, i - inicio) });
			}
			return lista;
		}
	}
}
