using System;

namespace EbnfVisualizer
{
	#region EbnfExceptions
	/// <summary>
	/// Basis-EBNF-Exception für Exceptionbehandlung
	/// </summary>
	public class EbnfException : Exception
	{
		/// <summary>
		/// Instantiiert eine neue EBNF-Exception
		/// </summary>
		/// <param name="message">Ausnahme-Meldung</param>
		/// <param name="position">Positon in der EBNF-Eingabe</param>
		public  EbnfException(string message, int position) : base(message)	{Position = position;}

		/// <summary>
		/// Instantiiert eine neue EBNF-Exception
		/// </summary>
		/// <param name="message">Ausnahme-Meldung</param>
		/// <param name="position">Positon in der EBNF-Eingabe</param>
		/// <param name="innerException">interne Ausnahme</param>
		public  EbnfException(string message, int position, Exception innerException) : base(message, innerException) {Position = position;}

		/// <summary>
		/// Position der EBNF-Engabe, von der diese Exception stammt
		/// </summary>
		public int Position {get; private set;}
	};

	/// <summary>
	/// (Derived-)EBNF-Exception für lexikalische Ausnahmen
	/// </summary>
	public class LexicalException : EbnfException
	{
		/// <summary>
		/// Instantiiert eine neue (lexikalische) EBNF-Exception
		/// </summary>
		/// <param name="message">Ausnahme-Meldung</param>
		/// <param name="position">Positon in der EBNF-Eingabe</param>
		public LexicalException(string message, int position) : base(message, position) {}
	};

	/// <summary>
	/// (Derived-)EBNF-Exception für syntaktische Ausnahmen
	/// </summary>
	public class SyntaxException : EbnfException
	{
		/// <summary>
		/// Instantiiert eine neue (syntaktische) EBNF-Exception
		/// </summary>
		/// <param name="message">Ausnahme-Meldung</param>
		/// <param name="position">Positon in der EBNF-Eingabe</param>
		public SyntaxException(string message, int position) : base(message, position) {}
	};
	#endregion
}
